/*
 * Defines the settings for one pH sensor channel: a fixed channel source, an AC frequency type and
 * a power mode.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IpHSensorSettings
    {
        ChannelSourceType ChannelSource { get; }
        pHAcFrequencyType AcFrequency { get; set; }
        pHPowerModeType PowerMode { get; set; }

        void Clear();
    }
}
