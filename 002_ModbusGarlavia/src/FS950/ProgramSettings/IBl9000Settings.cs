/*
 * Defines the settings for one BL9000 channel: level calibration and adjustment, bubbler rate,
 * purge enable and rate, sediment and sensor offset. Clear is the one operation.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public interface IBl9000Settings
    {
        float LevelCalibration { get; set; }
        float LevelAdjust { get; set; }
        BubblerRateType BubblerRate { get; set; }
        bool IsPurgeEnabled { get; set; }
        byte PurgeRate { get; set; }
        float Sediment { get; set; }
        float SensorOffset { get; set; }

        void Clear();
    }
}
