using Modbus.Garlavia.FS950.Enumerations;
using System;
using System.Collections.Generic;
using System.IO;

// ReSharper disable CheckNamespace
namespace Modbus.Garlavia.FS950.DataLog
{
	/// <summary>
	/// This interface is to define all properties and methods that shall be implemented by a class.
	/// </summary>
	public interface IDataLog
	{
		/// <summary>
		/// This method is to clear all data logging data stored in MELMEDOR.
		/// </summary>
		void Clear();
		/// <summary>
		/// This method is to load data logging data for all data channels from a file.
		/// </summary>
		/// <param name="fileName">The file that saves all data logging data.</param>
		void LoadFromFile(String fileName); 
		/// <summary>
		/// This method is to load data logging data for all data channels from a stream.
		/// </summary>
		/// <param name="stream">The stream that contains all data logging data.</param>
		void LoadFromStream(Stream stream); 
		/// <summary>
		/// This method is to save all data logging data to a file in current version's file format. 
		/// </summary>
		/// <param name="fileName">The file that is to save the data logging data.</param>
		void SaveToFile(String fileName);
		/// <summary>
		/// This method is to save all data logging data to a stream in current version's file format.
		/// </summary>
		/// <param name="stream">The stream that is to save the data logging data.</param>
		void SaveToStream(Stream stream);
		/// <summary>
		/// This method is to save all data logging data to a file in a specific version's file format.
		/// </summary>
		/// <param name="fileName">The file that is to save the data logging data.</param>
		/// <param name="fileFormatVersion">The specific data log file's file format version.</param>
		void SaveToFile(String fileName, Byte fileFormatVersion);
		/// <summary>
		/// This method is to save all data logging data to a stream in a specific version's file format.
		/// </summary>
		/// <param name="stream">The stream that is to save the data logging data.</param>
		/// <param name="fileFormatVersion">The specific data log file's file format version.</param>
		void SaveToStream(Stream stream, Byte fileFormatVersion);
		/// <summary>
		/// This method is to get the total number of data records on all data channel.
		/// </summary>
		/// <returns>The total number of data records.</returns>
		Int32 GetDataRecordCount();

		/// <summary>
		/// This method is to get the data logging's start time.
		/// </summary>
		/// <returns>The data logging start time.</returns>
		DateTime GetDataStartTime();

		/// <summary>
		/// This method is to get the data logging's end time.
		/// </summary>
		/// <returns>The data logging end time.</returns>
		DateTime GetDataEndTime();

		/// <summary>
		/// This method is to search for and return the collection of all data records on all data channels.
		/// </summary>
		/// <returns>The collection of all data logging data records on all data channels.</returns>
		IList<IDataRecord> GetData();

		/// <summary>
		/// This method is to search for and return the collection of data logging data records that match a certain search time span criteria.
		/// </summary>
		/// <param name="startTime">The start time of the search time span.</param>
		/// <param name="timeSpan">The time span to search for data records.</param>
		/// <returns>The collection of data logging data records that match a certain search time span criteria.</returns>
		IList<IDataRecord> GetData(DateTime startTime, TimeSpan timeSpan);

		/// <summary>
		/// This method is to get MELMEDOR's logging interval.
		/// </summary>
		/// <returns>MELMEDOR's logging interval.</returns>
		LoggingIntervalType GetCommonLoggingInterval();

		/// <summary>
		/// This method is to get the time of next data record.
		/// </summary>
		/// <param name="searchTime">The specified time to search for next data record's time.</param>
		/// <param name="foundTime">Return the found time of next data record if existed.</param>
		/// <returns>
		/// True: if the next data record found at specified time has been found.
		/// False: if the next data record found at specified time has not been found.
		/// </returns>
		bool GetTimeOfNextDataRecord(DateTime searchTime, out DateTime foundTime);

		/// <summary>
		/// This method is to get the time of next data record.
		/// </summary>
		/// <param name="channelIndex">The specified channel index to search for next data record's time.</param>
		/// <param name="searchTime">The specified time to search for next data record's time.</param>
		/// <param name="foundTime">Return the found time of next data record if existed.</param>
		/// <returns>
		///	True: if the next data record found at specified time has been found.
		/// False: if the next data record found at specified time has not been found.
		/// </returns>
		bool GetTimeOfNextDataRecord(Int32 channelIndex, DateTime searchTime, out DateTime foundTime);

		/// <summary>
		/// Gets the total number of bad data records with wrong time-based sequence no.
		/// </summary>
		Int32 BadAtsRecordCount { get; }
		/// <summary>
		/// Gets the total number of bad data records with wrong sample-based sequence no.
		/// </summary>
		Int32 BadRtsRecordCount { get; }
		/// <summary>
		/// Gets the collection of available data channels.
		/// </summary>
		IList<IDataChannel>		DataChannels				{ get; }
		/// <summary>
		/// Gets the time of the last data record in the log.
		/// </summary>
		DateTime				LastUpdateTime				{ get; }
		/// <summary>
		/// Gets data log file number.
		/// </summary>
		Byte					FileNumber					{ get; }
		/// <summary>
		/// Gets the file format version of current data log.
		/// </summary>
		Byte					CurrentFileFormatVersion	{ get; }
		/// <summary>
		/// Gets manufacturer's identification.
		/// </summary>
		ManufacturerIdType		ManufacturerId				{ get; }
		/// <summary>
		/// Gets instrument's identification.
		/// </summary>
		InstrumentIdType		InstrumentId				{ get; }
		/// <summary>
		/// Gets the version of data log file format.
		/// </summary>
		Byte					FileFormatVersion			{ get; }
		/// <summary>
		/// Gets the size of data logging file.
		/// </summary>
		UInt32					FileSize					{ get; }
		/// <summary>
		/// Gets the full CRC for all data logging header.
		/// </summary>
		UInt16					LogInfoFullCrc				{ get; }
		/// <summary>
		/// Gets the CRC for file header.
		/// </summary>
		UInt16					HeaderCrc					{ get; }
		/// <summary>
		/// Gets the starting address of FLASH used for data logging.
		/// </summary>
		UInt32					StartAddress				{ get; }
		/// <summary>
		/// Gets the old data logging length of FLASH used for data logging via RS232 port.
		/// </summary>
		UInt32					OldLengthRs232				{ get; }
		/// <summary>
		/// Gets the current number of bytes used by Flash data logging via RS232 port.
		/// </summary>
		UInt32					LengthRs232					{ get; }
		/// <summary>
		/// Gets the new record length of data logging via RS232 port.
		/// </summary>
		UInt32					NewRecordLengthRs232		{ get; }
		/// <summary>
		/// Gets the old data logging length of FLASH used for data logging via USB port.
		/// </summary>
		UInt32					OldLengthUsb				{ get; }
		/// <summary>
		/// Gets the current number of bytes used by Flash data logging via USB port.
		/// </summary>
		UInt32					LengthUsb					{ get; }
		/// <summary>
		/// Gets the new record length of data logging via USB port.
		/// </summary>
		UInt32					NewRecordLengthUsb			{ get; }
		/// <summary>
		/// Gets the copy flag.
		/// </summary>
		UInt16					CopyFlag					{ get; }
		/// <summary>
		/// Gets the background flag if background erase is in process.
		/// </summary>
		Byte					BackgroundEraseFlag			{ get; }
		/// <summary>
		/// Gets the CRC for all data logging header.
		/// </summary>
		UInt16					LogInfoCrc					{ get; }
	}
}
