using Modbus.Garlavia.AS950.Enumerations;
using System;

namespace Modbus.Garlavia.AS950.AlarmLog
{
    /// <summary>
	/// Defines the interface (i.e., the contract) for AS950 Alarm Log records.
	/// </summary>
	public interface IAlarmLogRecord
	{
        // Methods

        object GetAlarmConfiguration();
        IChannelInformation GetChannelInfo();
        string GetAlarmText();

		// Properties

		uint SecondsSinceY2K
		{
			get;
		}

		DateTime RecordTime
		{
			get;
		}

		AlarmType AlarmType
		{
			get;
		}

		byte AlarmIndex
		{
			get;
		}

		AlarmStatusType AlarmStatus
		{
			get;
		}
        
		float AlarmDataValue
		{
			get;
		}

		/// <summary>
		/// Index into the owning log's AlarmStrings, kept writable so it can be remapped when
		/// strings are rebuilt.
		/// </summary>
		byte AlarmStringIndex
		{
			get;
			set;
		}

		ushort Crc
        {
            get;
        }
    }
}
