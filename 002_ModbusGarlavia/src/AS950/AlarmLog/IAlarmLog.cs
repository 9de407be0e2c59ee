/*
 * Declares an alarm log that can be cleared, loaded from or saved to a file or stream, and raises
 * OnDataChanged. It exposes header fields, body and header CRCs, a list of alarm strings and a
 * list of records. The save overloads that take a version byte choose the written format, and
 * Version is the only settable property.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Modbus.Garlavia.AS950.AlarmLog
{
	/// <summary>
	/// Defines the interface (i.e., the contract) for AS950 Alarm Logs.
	/// </summary>
	public interface IAlarmLog
	{
		// Events

		event EventHandler<DataChangedEventArgs> OnDataChanged;
        
		// Methods

		void Clear();
        
		void LoadFromFile(string fileName);
		void LoadFromStream(Stream stream);

		void SaveToFile(string fileName);
		void SaveToStream(Stream stream);

		void SaveToFile(string fileName, byte version);
		void SaveToStream(Stream stream, byte version);
        
		// Properties

		byte CurrentVersion
		{
			get;
		}

		byte FileNumber
		{
			get;
		}

		ManufacturerIdType ManufacturerId
		{
			get;
		}

		InstrumentIdType InstrumentId
		{
			get;
		}

		byte Version
		{
			get;
			set;
		}
        
		ushort BodyCrc
		{
			get;
		}

		ushort HeaderCrc
		{
			get;
		}

		IList<string> AlarmStrings
		{
			get;
		}

		IList<IAlarmLogRecord> AlarmRecords
		{
			get;
		}
	}
}
