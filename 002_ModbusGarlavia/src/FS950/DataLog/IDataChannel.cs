using Modbus.Garlavia.FS950.Enumerations;
using System;
using System.Collections.Generic;

namespace Modbus.Garlavia.FS950.DataLog
{
	/// <summary>
	/// This interface is to define all properties and methods that shall be implemented by a class.
	/// </summary>
	public interface IDataChannel
	{
		/// <summary>
		/// This method is to add more data records to current DataChannel object.
		/// </summary>
		/// <!-- <param name="dataRecord">The data record to be added to current DataChannel.</param> -->
		void AddDataRecord(IDataRecord dataRecord);

		/// <summary>
		/// This method is to clear all data records from current DataChannel object.
		/// </summary>
		void Clear();

		/// <summary>
		/// This method is to remove a data record by specifying the data recorded time.
		/// </summary>
		/// <!-- <param name="recordTime">The specified data recorded time.</param> -->
		IDataRecord RemoveDataRecord(DateTime recordTime);

		/// <summary>
		/// This method is to search for and return a list of data records that match a certain time span criteria.
		/// </summary>
		/// <!-- <param name="startTime">The start time of the search time span.</param> -->
		/// <!-- <param name="timeSpan">The time span to search for records.</param> -->
		/// <returns>The collection of IDataRecord objects that match the search time span criteria.</returns>
		IList<IDataRecord> GetDataWithinTimespan(DateTime startTime, TimeSpan timeSpan);
		/// <summary>
		/// Gets a value that indicates whether the data logging is started on current channel.
		/// </summary>
		bool							IsLogged				{ get; }
		/// <summary>
		/// Gets a collection of IDataRecord objects on current data channel.
		/// </summary>
		IList<IDataRecord>				DataRecords				{ get; }
		/// <summary>
		/// Gets the zero-based index of current data channel among all available channels.
		/// </summary>
		Int32							ChannelIndex			{ get; }
		/// <summary>
		/// Gets the data logging start time on current channel.
		/// </summary>
		DateTime						StartTime				{ get; }
		/// <summary>
		/// Gets the data logging end time on current channel.
		/// </summary>
		DateTime						EndTime					{ get; }
		/// <summary>
		/// Gets the smallest time interval of the log records on current channel.
		/// </summary>
		LoggingIntervalType				SmallestInterval		{ get; }
		/// <summary>
		/// Gets the total number of data records with duplicate recorded time on current channel.
		/// </summary>
		Int32 							DuplicateRecordCount	{ get; }

		/// <summary>
		/// Returns an index into DataRecords, chosen by the rule in searchType. Callers should
		/// check the result before using it as an index.
		/// </summary>
		int GetIndexOfClosestDataRecord(DateTime time, SearchMethodType searchType);
	}
}
