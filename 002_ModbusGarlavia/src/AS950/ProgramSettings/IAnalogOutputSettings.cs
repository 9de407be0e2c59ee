/*
 * Declares one analog output's settings: a fixed index, an enable flag, source and loop options,
 * user loop and process ranges, an error loop value, and Clear.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface IAnalogOutputSettings
    {
        /// <summary>
        /// Read-only, so an output's index cannot be reassigned through this interface.
        /// </summary>
        byte AnalogOutputIndex { get; }
        bool IsEnabled { get; set; }

        LogChannelSourceType LogChannelSource { get; set; }
        LoopScaleType LoopScale { get; set; }
        LoopPowerType LoopPower { get; set; }

        float UserLowLoopValue { get; set; }
        float UserHighLoopValue { get; set; }

        float LowProcessValue { get; set; }
        float HighProcessValue { get; set; }

        float ErrorLoopValue { get; set; }

        void Clear();
    }
}
