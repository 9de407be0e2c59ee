/*
 * Declares a per-channel store of data records with add, remove-by-time, time-window and
 * nearest-record queries, plus start and end times, smallest interval and a duplicate count.
 * SearchMethodType chooses whether a nearest-record lookup may land before the requested time,
 * exactly on it, or after it.
 */
using Modbus.Garlavia.AS950.Enumerations;
using System;
using System.Collections.Generic;

namespace Modbus.Garlavia.AS950.DataLog
{
	public enum SearchMethodType
	{
		EqualOrLess,
		Equal,
		EqualOrGreater,
	}

	/// <summary>
	/// Defines the interface (i.e., the contract) for AS950 Data Log channels.
	/// </summary>
	public interface IDataChannel
	{
		// Methods

		void Clear();
		void AddDataRecord(IDataRecord dataRecord);
		IDataRecord RemoveDataRecord(DateTime recordTime);

		IList<IDataRecord> GetDataWithinTimespan(DateTime startTime, TimeSpan timeSpan);
		int GetIndexOfClosestDataRecord(DateTime time, SearchMethodType searchType);
		
		// Properties

		int ChannelIndex
		{
			get;
		}

		bool IsLogged
		{
			get;
		}

		IList<IDataRecord> DataRecords
		{
			get;
		}

		DateTime StartTime
		{
			get;
		}

		DateTime EndTime
		{
			get;
		}

		LoggingIntervalType SmallestInterval
		{
			get;
		}

		int DuplicateRecordCount
		{
			get;
		}
	}
}
