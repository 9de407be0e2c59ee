using System;
using Modbus.Garlavia.FS950.DataLog;
using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Garlavia.FS950.ExtensionMethods;
using Modbus.Garlavia.FS950.ProgramSettings;

namespace Modbus.Garlavia.FS950.SiteFile
{
    public class LoggedChannelInformation : ILoggedChannelInformation, IChannelInformation
    {
        internal LoggedChannelInformation(IDataChannel dataChannel, IProgramSettings programSettings)
        {
            if (dataChannel == null)
            {
                throw new ArgumentNullException("dataChannel");
            }
            if (programSettings == null)
            {
                throw new ArgumentNullException("programSettings");
            }

            DataChannel = dataChannel;
            int index = DataChannel.ChannelIndex;
            // ChannelIndex must lie within LogChannels, otherwise the lookup throws.
            ILogChannel logChannelSettings = programSettings.LogChannels[index];

            // The original parameter is kept alongside the resolved one so callers can still tell
            // an analog input channel apart.
            ChannelSource = logChannelSettings.LogChannelSource;
            ChannelSensor = logChannelSettings.LogChannelSensor;
            ChannelParameterOriginal = logChannelSettings.LogChannelParameter;

            // An on-board analog input is replaced by the quantity that input is set to measure,
            // whatever the source, so the units below follow the measured quantity rather than the
            // input.
            if (ChannelSource != ChannelSourceType.IoPort)
            {
                ChannelParameter = logChannelSettings.LogChannelParameter;
                if (logChannelSettings.LogChannelParameter == ChannelType.AnalogInputOnBoard)
                {
                    // Use the actual parameter type the analog in is configured to.
                    ChannelParameter = programSettings.InternalAnalogInputSettings.ParameterType;
                }
            }
            else if (logChannelSettings.LogChannelParameter == ChannelType.AnalogInputOnBoard)
            {
                // The parameter is an analog input, use the parameter type of the specified AI
                ChannelParameter = programSettings.InternalAnalogInputSettings.ParameterType;
            }
            else
            {
                // Determine the analog index from the channel type of the source
                int analogIndex = (byte)logChannelSettings.LogChannelParameter - 23;
                // Channel types from 23 upward map onto the I/O port analog inputs, so the type
                // value minus 23 indexes Io9000AnalogInputSettings; for example a value of 25
                // selects input 2.
                ChannelParameter = programSettings.Io9000AnalogInputSettings[analogIndex].ParameterType;
            }

            ChannelPrimaryInterval = logChannelSettings.LogChannelPrimaryInterval;
            ChannelSecondaryInterval = logChannelSettings.LogChannelSecondaryInterval;
            // Units are derived after ChannelParameter is resolved, so they describe the measured
            // quantity.
            BaseUnit = ChannelParameter.GetBaseUnit();
            // The user unit depends on program settings, while the base unit depends only on the
            // parameter.
            UserUnit = ChannelParameter.GetUserUnit(programSettings);
        }

        /// <summary>Gets the channel source type.</summary>
        public ChannelSourceType ChannelSource { get; private set; }
        /// <summary>Gets the channel sensor type.</summary>
        public SensorType ChannelSensor { get; private set; }
        /// <summary>Gets the original channel parameter type (one of the special AI cases).</summary>
        public ChannelType ChannelParameterOriginal { get; private set; }
        /// <summary>Gets the actual channel parameter type.</summary>
        public ChannelType ChannelParameter { get; private set; }
        /// <summary>Gets the primary interval for the channel log.</summary>
        public LoggingIntervalType ChannelPrimaryInterval { get; private set; }
        /// <summary>Gets the secondary interval for the channel log.</summary>
        public LoggingIntervalType ChannelSecondaryInterval { get; private set; }
        /// <summary>Gets the base unit for channel log.</summary>
        public UnitType BaseUnit { get; private set; }
        /// <summary>Gets or sets the user unit for the channel log.</summary>
        public UnitType UserUnit { get; set; }
        /// <summary>Gets the data channel object.</summary>
        public IDataChannel DataChannel { get; private set; }
    }
}
