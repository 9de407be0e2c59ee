using System;
using System.Linq;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    /// <summary>
    /// The <see cref="StartStopIntervalTime"/> class implements the Start Stop Interval Time of the 
    /// FS950's Automatic Clean Setup. A Start Stop Interval Time is the container for the 
    /// FS950's Automatic Clean Setup settings as they when saving to and loading from an XML file.
    /// </summary>
    public class StartStopIntervalTime
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Create a default instance of <see cref="StartStopIntervalTime"/>.
        /// </summary>
        public StartStopIntervalTime()
        {
            // Defaults are midnight on Sunday.
            Hour = 0;
            Minute = 0;
            DayOfWeek = Enumerations.DayOfWeekType.Sunday;
        }

        /// <summary>
        /// Create an instance of <see cref="StartStopIntervalTime"/>.
        /// </summary>
        /// <param name="hour">
        /// The start hour.
        /// </param>
        /// <param name="minute">
        /// The start minute.
        /// </param>
        /// <param name="dayOfWeek">
        /// The day.
        /// </param>
        public StartStopIntervalTime(byte hour, byte minute, Enumerations.DayOfWeekType dayOfWeek)
        {
            // Values are stored as given; hour and minute are not range-checked, so any byte value
            // is accepted.
            Hour = hour;
            Minute = minute;
            DayOfWeek = dayOfWeek;
        }

        /// <summary>
        /// Create an copy of a <see cref="StartStopIntervalTime"/>.
        /// </summary>
        /// <param name="source">
        /// Source to copy from.
        /// </param>
        public StartStopIntervalTime(StartStopIntervalTime source)
        {
            // Copies field values into a new instance; source must not be null.
            Hour = source.Hour;
            Minute = source.Minute;
            DayOfWeek = source.DayOfWeek;
        }

        #endregion CONSTRUCTOR

        #region PROPERTIES

        /// <summary>
        /// The hour.
        /// </summary>
        public byte Hour
        {
            get;
            set;
        }

        /// <summary>
        /// The minute.
        /// </summary>
        public byte Minute
        {
            get;
            set;
        }

        /// <summary>
        /// The day of the week.
        /// </summary>
        public Enumerations.DayOfWeekType DayOfWeek
        {
            get;
            set;
        }

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Copy the content of a source.
        /// </summary>
        /// <param name="source">
        /// Source of data.
        /// </param>
        public void CopyFrom(StartStopIntervalTime source)
        {
            // Overwrites this instance in place so existing references see the new values; source
            // must not be null.
            Hour = source.Hour;
            Minute = source.Minute;
            DayOfWeek = source.DayOfWeek;
        }

        #endregion METHODS
    }
}
