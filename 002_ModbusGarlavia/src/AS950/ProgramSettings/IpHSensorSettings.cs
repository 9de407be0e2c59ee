/*
 * Declares a pH sensor channel's AC frequency and power mode, with a fixed ChannelSource.
 */
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public interface IpHSensorSettings
    {
        ChannelSourceType ChannelSource { get; }

        pHAcFrequencyType AcFrequency { get; set; }
        pHPowerModeType PowerMode { get; set; }

        void Clear();
    }
}
