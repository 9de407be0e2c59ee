using Modbus.Garlavia.FS950.Enumerations;
using System;

// ReSharper disable CheckNamespace
namespace Modbus.Garlavia.FS950.AlarmLog
{
	/// <summary>
	/// This interface is to define all properties that shall be implemented by a class.
	/// </summary>
	public interface IAlarmLogRecord
	{
		/// <summary>
		/// Gets the object that contains current AlarmLogRecord's Alarm configuration.
		/// </summary>
		/// <returns>The object that contains alarm configration.</returns>
		object			GetAlarmConfiguration();

		/// <summary>
		/// Gets the object that contains current AlarmLogRecord's Channel information.
		/// </summary>
		/// <returns>The object that contains channel information.</returns>
		IChannelInformation GetChannelInfo();

		/// <summary>
		/// Returns the text for this record's alarm.
		/// </summary>
		string GetAlarmText();

		/// <summary>
		/// Counted in seconds from the Y2K epoch, so 86400 is one day after it. A UInt32 covers
		/// about 136 years. RecordTime holds the same instant as a DateTime.
		/// </summary>
		UInt32				SecondsSinceY2K		{ get; }
		DateTime			RecordTime			{ get; }

		AlarmType			AlarmType			{ get; }
		/// <summary>
		/// Read together with AlarmType, which says whether this indexes a system alarm or a
		/// channel alarm.
		/// </summary>
		Byte				AlarmIndex			{ get; }

		AlarmStatusType		AlarmStatus			{ get; }
		Single				AlarmDataValue		{ get; }

		/// <summary>
		/// A Byte, so it ranges from 0 to 255.
		/// </summary>
		Byte				AlarmStringIndex	{ get; set; }

		/// <summary>
		/// Gets the CRC for this log record.
		/// </summary>
		UInt16				Crc					{ get; }
	}
}
