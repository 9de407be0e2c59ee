/*
 * Declares a whole data log: the header and bookkeeping fields of a log file, a list of channels
 * that hold the records, and queries across channels. Those queries cover record count, start and
 * end times, data inside a time window and a common logging interval. Logs load from and save to a
 * file or stream, and a save can target either the current format or an explicit format version
 * byte.
 */
using Modbus.Garlavia.AS950.Enumerations;
using System;
using System.Collections.Generic;
using System.IO;

namespace Modbus.Garlavia.AS950.DataLog
{
	/// <summary>
	/// Defines the interface (i.e., the contract) for AS950 Data Logs.
	/// </summary>
	public interface IDataLog
	{
		// Methods

		void Clear();
		int GetDataRecordCount();
		DateTime GetDataStartTime();
		DateTime GetDataEndTime();
		IList<IDataRecord> GetData();
		IList<IDataRecord> GetData(DateTime startTime, TimeSpan timeSpan);
        LoggingIntervalType GetCommonLoggingInterval();
		/// <summary>
		/// Both overloads return whether a time was found and pass it back through foundTime; the
		/// second overload narrows the search to the channel at channelIndex.
		/// </summary>
		bool GetTimeOfNextDataRecord(DateTime searchTime, out DateTime foundTime);
		bool GetTimeOfNextDataRecord(int channelIndex, DateTime searchTime, out DateTime foundTime);

		void LoadFromFile(string fileName);
		void LoadFromStream(Stream stream);

		void SaveToFile(string fileName);
		void SaveToStream(Stream stream);
		/// <summary>
		/// These overloads take an explicit format byte, so a caller can write a format other than
		/// CurrentFileFormatVersion.
		/// </summary>
		void SaveToFile(string fileName, byte fileFormatVersion);
		void SaveToStream(Stream stream, byte fileFormatVersion);

		// Properties

		byte CurrentFileFormatVersion
		{
			get;
		}

		int BadAtsRecordCount
		{
			get;
		}

		int BadRtsRecordCount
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

		byte FileFormatVersion
		{
			get;
		}

		uint FileSize
		{
			get;
		}

		ushort LogInfoFullCrc
		{
			get;
		}

		ushort HeaderCrc
		{
			get;
		}

		DateTime LastUpdateTime
		{
			get;
		}

		uint StartAddress
		{
			get;
		}
        
		uint OldLengthRs232
		{
			get;
		}

		uint LengthRs232
		{
			get;
		}

		uint NewRecordLengthRs232
		{
			get;
		}

		uint OldLengthUsb
		{
			get;
		}

		uint LengthUsb
		{
			get;
		}

		uint NewRecordLengthUsb
		{
			get;
		}

		ushort CopyFlag
		{
			get;
		}
        
		byte BackgroundEraseFlag
		{
			get;
		}

		ushort LogInfoCrc
		{
			get;
		}

		IList<IDataChannel> DataChannels
		{
			get;
		}
	}
}
