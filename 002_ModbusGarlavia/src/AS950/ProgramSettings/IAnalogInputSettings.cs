using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    /// <summary>
    /// Analog input settings interface.
    /// </summary>
    public interface IAnalogInputSettings
    {
        /// <summary>
        /// Gets the analog input index.
        /// </summary>
        byte AnalogInputIndex { get; }

        /// <summary>
        /// Gets or sets whether this input is enabled.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the parameter type.
        /// </summary>
        ChannelType ParameterType { get; set; }

        /// <summary>
        /// Gets or sets the loop scale.
        /// </summary>
        LoopScaleType LoopScale { get; set; }

        /// <summary>
        /// Gets or sets the low end ADC count for this input.
        /// </summary>
        ushort LowEndCalibrationAdcCounts { get; set; }

        /// <summary>
        /// Gets or sets the high end ADC count for this input.
        /// </summary>
        ushort HighEndCalibrationAdcCounts { get; set; }

        /// <summary>
        /// Gets or sets the low process value.
        /// </summary>
        float LowProcessValue { get; set; }

        /// <summary>
        /// Gets or sets the high process value.
        /// </summary>
        float HighProcessValue { get; set; }

        /// <summary>
        /// Clears the settings.
        /// </summary>
        void Clear();
    }
}
