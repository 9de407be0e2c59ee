/*
 * Declares the per-channel settings of a US9000 source: sensor type, level corrections and
 * filtering, hold count, sample rate, distance limits, gain profile and transmit power.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface IUs9000Settings
    {
        ChannelSourceType ChannelSource { get; }

        Us9000SensorType SensorType { get; set; }
        float SedimentHeight { get; set; }
        float LevelOffset { get; set; }
        MedianFilterSizeType LevelMedianFilter { get; set; }

        /// <summary>
        /// Size, upper and lower bounds are each a byte, 0 to 255.
        /// </summary>
        byte InputRejectionFilterSize { get; set; }
        byte InputRejectionFilterUpper { get; set; }
        byte InputRejectionFilterLower { get; set; }

        byte NumberOfHolds { get; set; }
        float ZeroLevelDistance { get; set; }

        byte SampleRate { get; set; }

        /// <summary>
        /// Minimum and maximum distances are separate floats, each settable on its own.
        /// </summary>
        float MinimumDistance { get; set; }
        float MaximumDistance { get; set; }

        Us9000GainProfileType GainProfile { get; set; }
        byte TransmitPower { get; set; }

        void Clear();
    }
}
