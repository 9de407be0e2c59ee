/*
 * Holds a port's chosen units for level, velocity and flow, and sets them to inches, feet per
 * second and gallons per minute on construction or Clear.
 */
namespace Modbus.Garlavia.NBL.RPTemplate
{
	public class PortUnitPreferences
	{
		public TNBLUnits.eNBLUnitID LevelUnitId { get; set; }

		public TNBLUnits.eNBLUnitID VelocityUnitId { get; set; }

		public TNBLUnits.eNBLUnitID FlowUnitId { get; set; }

		public PortUnitPreferences()
		{
			this.Clear();
		}

		public void Clear()
		{
			this.LevelUnitId = TNBLUnits.eNBLUnitID.Inches;
			this.VelocityUnitId = TNBLUnits.eNBLUnitID.FeetPerSecond;
			this.FlowUnitId = TNBLUnits.eNBLUnitID.GallonsPerMinute;
		}
	}

}
