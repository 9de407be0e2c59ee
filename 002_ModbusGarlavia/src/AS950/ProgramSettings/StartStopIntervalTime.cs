/*
 * Holds a weekday plus an hour and minute, with Sunday 00:00 as the default. Values are stored
 * exactly as given, with no range check.
 */
using System;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
	public class StartStopIntervalTime
	{
		#region Constructors

		public StartStopIntervalTime()
		{
			this.Hour = 0;
			this.Minute = 0;
			this.DayOfWeek = Enumerations.DayOfWeekType.Sunday;
		}

		public StartStopIntervalTime(byte hour, byte minute, Enumerations.DayOfWeekType dayOfWeek)
		{
			this.Hour = hour;
			this.Minute = minute;
			this.DayOfWeek = dayOfWeek;
		}

		/// <summary>
		/// Copies all three values, so later changes to either object do not affect the other. A
		/// null source throws a NullReferenceException, and CopyFrom behaves the same way.
		/// </summary>
		public StartStopIntervalTime(StartStopIntervalTime source)
		{
			this.Hour = source.Hour;
			this.Minute = source.Minute;
			this.DayOfWeek = source.DayOfWeek;
		}

		#endregion

		#region Public Properties

		public byte Hour { get; set; }
		public byte Minute { get; set; }
		public Enumerations.DayOfWeekType DayOfWeek { get; set; }

		#endregion

		/// <summary>
		/// Copy the data from the source.
		/// </summary>
		/// <param name="source"></param>
		public void CopyFrom(StartStopIntervalTime source)
		{
			this.Hour = source.Hour;
			this.Minute = source.Minute;
			this.DayOfWeek = source.DayOfWeek;
		}
	} //END: StartStopIntervalTime
} //END: Modbus.Garlavia.AS950.ProgramSettings
