/*
 * Holds the units chosen for a port's level, velocity and flow values; through Clear, the
 * constructor sets them to inches, feet per second and gallons per minute.
 */
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class PortUnitPreferences
    {
        public UnitType LevelUnitId { get; set; }
        public UnitType VelocityUnitId { get; set; }
        public UnitType FlowUnitId { get; set; }

        public PortUnitPreferences()
        {
            Clear();
        }

        public void Clear()
        {
            LevelUnitId = UnitType.Inches;
            VelocityUnitId = UnitType.FeetPerSecond;
            FlowUnitId = UnitType.GallonsPerMinute;
        }
    }
}
