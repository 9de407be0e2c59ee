using System;

// ReSharper disable CheckNamespace
namespace Modbus.Garlavia.FS950.DataLog
{
	/// <summary>
	/// This interface is to define all properties that shall be implemented by a class.
	/// </summary>
	public interface IDataRecord
	{
		/// <summary>
		/// Gets or Sets the number of seconds since Jan 1,2000 00:00:00 that the data records are recorded.
		/// </summary>
		UInt32	SecondsSinceY2K		{ get; set; }
		/// <summary>
		/// Gets or Sets the time when the data record is recorded.
		/// </summary>
		DateTime RecordTime			{ get; set; }
		/// <summary>
		/// Specifies which channel the data belongs.
		/// </summary>
		SByte	LogChannelIndex		{ get; set; }
		/// <summary>
		/// Gets or Sets the DataType value of the data record.
		/// </summary>
		DataType RecordDataType		{ get; set; }
		/// <summary>
		/// Gets or Sets the value of the data record.
		/// </summary>
		Single	DataValue			{ get; set; }
	}
}
