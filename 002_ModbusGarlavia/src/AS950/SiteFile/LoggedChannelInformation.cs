/*
 * Captures the log channel settings for one logged data channel, found at that channel's index in
 * the program settings. I/O port channels resolve to the parameter type of their analog input, and
 * base and user units derive from the resolved parameter. All properties are fixed at construction
 * except UserUnit, which has a public setter.
 */
using System;
using Modbus.Garlavia.AS950.DataLog;
using Modbus.Garlavia.AS950.Enumerations;
using Modbus.Garlavia.AS950.ExtensionMethods;
using Modbus.Garlavia.AS950.ProgramSettings;

namespace Modbus.Garlavia.AS950.SiteFile
{
    public class LoggedChannelInformation : ILoggedChannelInformation
    {

        internal LoggedChannelInformation(IDataChannel dataChannel, IProgramSettings programSettings)
        {
            if (dataChannel == null) throw new ArgumentNullException("dataChannel");
            if (programSettings == null) throw new ArgumentNullException("programSettings");

            DataChannel = dataChannel;

            int logChannelIndex = DataChannel.ChannelIndex;

            // ChannelIndex indexes LogChannels directly, with no range check here.
            ILogChannel logChannel = programSettings.LogChannels[logChannelIndex];

            ChannelSource = logChannel.LogChannelSource;
            ChannelSensor = logChannel.LogChannelSensor;
            ChannelParameterOriginal = logChannel.LogChannelParameter;

            // For IoPort sources, the logged parameter names an analog input, so the measured
            // parameter is read from that input's settings; ChannelParameterOriginal keeps the
            // unresolved value.
            if (ChannelSource != ChannelSourceType.IoPort)
            {
                ChannelParameter = logChannel.LogChannelParameter;
            }
            else
            {
                //Channel parameter (on analog candidates)
                int portIndex = (byte)logChannel.LogChannelParameter - (byte)ChannelType.AnalogInputA;
                // The index is the parameter's byte value minus AnalogInputA's: AnalogInputA gives
                // 0, and a value one above it gives 1.
                ChannelParameter = programSettings.AnalogInputSettings[portIndex].ParameterType;
            }

            ChannelPrimaryInterval = logChannel.LogChannelPrimaryInterval;
            ChannelSecondaryInterval = logChannel.LogChannelSecondaryInterval;

            // Units derive from the resolved parameter, so an IoPort channel takes the units of
            // its analog input's parameter type.
            BaseUnit = ChannelParameter.GetBaseUnit();
            UserUnit = ChannelParameter.GetUserUnit(programSettings);
        }

        public ChannelSourceType ChannelSource { get; private set; }

        public SensorType ChannelSensor { get; private set; }

        public ChannelType ChannelParameterOriginal { get; private set; }

        public ChannelType ChannelParameter { get; private set; }

        public LoggingIntervalType ChannelPrimaryInterval { get; private set; }

        public LoggingIntervalType ChannelSecondaryInterval { get; private set; }

        public UnitType BaseUnit { get; private set; }

        public UnitType UserUnit { get; set; }

        public IDataChannel DataChannel { get; private set; }
    }
}
