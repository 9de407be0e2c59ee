/*
 * Defines the settings for one analog output: whether it is enabled, which logged channel drives
 * it, the loop scale and power type, a loop range and a process range, and the loop value used on
 * error.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IAnalogOutputSettings
    {
        /// <summary>
        /// This has only a getter, so a caller holding the interface cannot move a settings object
        /// to a different output.
        /// </summary>
        byte AnalogOutputIndex { get; }
        bool IsEnabled { get; set; }
        LogChannelSourceType LogChannelSource { get; set; }
        LoopScaleType LoopScale { get; set; }
        LoopPowerType LoopPower { get; set; }
        /// <summary>
        /// These are two low/high pairs, a user loop range and a process value range, and nothing
        /// here requires low to be below high.
        /// </summary>
        float UserLowLoopValue { get; set; }
        float UserHighLoopValue { get; set; }
        float LowProcessValue { get; set; }
        float HighProcessValue { get; set; }
        float ErrorLoopValue { get; set; }
        void Clear();
    }
}
