using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Garlavia.FS950.ExtensionMethods;
using Modbus.Garlavia.FS950.ProgramSettings;

namespace Modbus.Garlavia.FS950
{
    /// <summary>
    /// Represents a log channel on the instrument
    /// </summary>
    public class ChannelInformation : IChannelInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelInformation" /> class.
        /// </summary>
        /// <param name="programSettings">The program settings.</param>
        /// <param name="logChannelIndex">Index of the log channel.</param>
        /// <exception cref="System.ArgumentNullException">programSettings</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">logChannelIndex</exception>
        internal ChannelInformation(IProgramSettings programSettings, int logChannelIndex)
        {
            if (programSettings == null)
                throw new System.ArgumentNullException("programSettings");
            // The index must fall within the configured log channels.
            if (logChannelIndex < 0 || logChannelIndex >= programSettings.LogChannels.Length)
                throw new System.ArgumentOutOfRangeException("logChannelIndex");

            ILogChannel logChannel = programSettings.LogChannels[logChannelIndex];

            ChannelSource = logChannel.LogChannelSource;
            ChannelSensor = logChannel.LogChannelSensor;
            ChannelParameterOriginal = logChannel.LogChannelParameter;

            // For non IO-port sources the parameter is taken as stored, except onboard analog
            // input, which uses the parameter type set for the internal input.
            if (ChannelSource != ChannelSourceType.IoPort)
            {
                ChannelParameter = logChannel.LogChannelParameter;
                if (logChannel.LogChannelParameter ==
                    ChannelType.AnalogInputOnBoard)
                {
                    ChannelParameter =
                        programSettings.InternalAnalogInputSettings.ParameterType;
                }
            }
            else
            {
                if (logChannel.LogChannelParameter == ChannelType.AnalogInputOnBoard)
                {
                    ChannelParameter =
                        programSettings.InternalAnalogInputSettings.ParameterType;
                }
                else
                {
                    // For IO-port channels the parameter's offset from AnalogInputA (23) selects
                    // the IO analog input entry; a value below it gives a negative index.
                    int channelIndex = (byte)logChannel.LogChannelParameter - (byte)ChannelType.AnalogInputA;
                    ChannelParameter =
                        programSettings.Io9000AnalogInputSettings[channelIndex].ParameterType;
                }
            }

            ChannelPrimaryInterval = logChannel.LogChannelPrimaryInterval;
            ChannelSecondaryInterval = logChannel.LogChannelSecondaryInterval;
            // Units come from the resolved parameter, not the original one, so an analog input
            // reports the units of its configured type.
            BaseUnit = ChannelTypeExtensions.GetBaseUnit(ChannelParameter);
            UserUnit = ChannelTypeExtensions.GetUserUnit(ChannelParameter, programSettings);
        }

        /// <summary>
        /// The parameter type of the measurement
        /// </summary>
        public ChannelType ChannelParameter { get; private set; }

        /// <summary>
        /// The original channel type
        /// </summary>
        public ChannelType ChannelParameterOriginal { get; private set; }

        /// <summary>
        /// The primary interval the channel is logging at
        /// </summary>
        public LoggingIntervalType ChannelPrimaryInterval { get; private set; }

        /// <summary>
        /// The secondary interval the channel is logging at
        /// </summary>
        public LoggingIntervalType ChannelSecondaryInterval { get; private set; }

        /// <summary>
        /// The source this log channel is logging
        /// </summary>
        public ChannelSourceType ChannelSource { get; private set; }

        /// <summary>
        /// The type of sensor used to take measurements
        /// </summary>
        public SensorType ChannelSensor { get; private set; }

        /// <summary>
        /// The unit type of the measurement by default.
        /// </summary>
        public UnitType BaseUnit { get; private set; }

        /// <summary>
        /// The user unit of of the measurement from settings.
        /// </summary>
        public UnitType UserUnit { get; private set; }
    }
}
