/*
 * Defines the settings for one US9000 channel: sensor type, sediment height and level offset, the
 * median filter, a byte-sized input rejection filter (size, upper, lower), hold count, zero level
 * distance, sample rate, a distance window, gain profile and transmit power.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IUs9000Settings
    {
        ChannelSourceType ChannelSource { get; }
        Us9000SensorType SensorType { get; set; }
        float SedimentHeight { get; set; }
        float LevelOffset { get; set; }
        MedianFilterSizeType LevelMedianFilter { get; set; }
        /// <summary>
        /// The rejection filter size, upper and lower values are bytes, so each is limited to 0 to
        /// 255.
        /// </summary>
        byte InputRejectionFilterSize { get; set; }
        byte InputRejectionFilterUpper { get; set; }
        byte InputRejectionFilterLower { get; set; }
        byte NumberOfHolds { get; set; }
        float ZeroLevelDistance { get; set; }
        byte SampleRate { get; set; }
        /// <summary>
        /// MinimumDistance and MaximumDistance form a window. Their ordering is not enforced here.
        /// </summary>
        float MinimumDistance { get; set; }
        float MaximumDistance { get; set; }
        Us9000GainProfileType GainProfile { get; set; }
        byte TransmitPower { get; set; }

        void Clear();
    }
}
