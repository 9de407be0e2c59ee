using Modbus.Garlavia.FS950.Enumerations;
using System;
using System.Collections.Generic;
using System.IO;

// ReSharper disable CheckNamespace
namespace Modbus.Garlavia.FS950.AlarmLog
{
	/// <summary>
	/// This interface is to define all properties and methods that shall be implemented by a class.
	/// </summary>
	public interface IAlarmLog
	{
		/// <summary>
		/// This method is to clear all alarm log records stored in MELMEDOR.
		/// </summary>
		void Clear();

		/// <summary>
		/// This method is to load MELMEDOR's all alarm events from a file.
		/// </summary>
		/// <param name="fileName">The file that saves all alarm events.</param>
		void LoadFromFile(String fileName);

		/// <summary>
		/// This method is to load MELMEDOR's all alarm events from a stream.
		/// </summary>
		/// <param name="stream">The stream that contains all alarm events.</param>
		void LoadFromStream(Stream stream);
		
		/// <summary>
		/// This method is to save MELMEDOR's all alarm events to a file in current version's file format.
		/// </summary>
		/// <param name="fileName">The file that is to saves all alarm events.</param>
		void SaveToFile(String fileName);

		/// <summary>
		/// This method is to save MELMEDOR's all alarm events to a stream in current version's file format.
		/// </summary>
		/// <param name="stream">The stream that is to save all alarm events.</param>
		void SaveToStream(Stream stream);
		
		/// <summary>
		/// This method is to save MELMEDOR's all alarm events to a file in a specific version's file format.
		/// </summary>
		/// <param name="fileName">The file that is to saves all alarm events.</param>
		/// <param name="version">The version of the alarm log file.</param>
		void SaveToFile(String fileName, Byte version);

		/// <summary>
		/// This method is to save MELMEDOR's all alarm events to a stream in a specific version's file format.
		/// </summary>
		/// <param name="stream">The stream that is to save all alarm events.</param>
		/// <param name="version">The version of the alarm log file.</param>
		void SaveToStream(Stream stream, Byte version);

		/// <summary>
		/// Gets the current version of alarm log file.
		/// </summary>
		Byte							CurrentVersion	{ get; }

		/// <summary>
		/// Gets the file number of alarm log.
		/// </summary>
		Byte							FileNumber		{ get; }

		/// <summary>
		/// Gets manufacturer's identification.
		/// </summary>
		ManufacturerIdType				ManufacturerId	{ get; }

		/// <summary>
		/// Gets instrument's identification.
		/// </summary>
		InstrumentIdType				InstrumentId 	{ get; }

		/// <summary>
		/// Gets the alarm log file format version. Sets the alarm log file format version.
		/// </summary>
		Byte							Version			{ get; set; }

		/// <summary>
		/// Gets the CRC for file body.
		/// </summary>
		UInt16							BodyCrc			{ get; }

		/// <summary>
		/// Gets the CRC for file header.
		/// </summary>
		UInt16							HeaderCrc		{ get; }

		/// <summary>
		/// Each record carries a Byte AlarmStringIndex, so only the first 256 entries of
		/// AlarmStrings can be reached that way.
		/// </summary>
		IList<IAlarmLogRecord>			AlarmRecords 	{ get; }
		IList<String>					AlarmStrings 	{ get; }

		/// <summary>
		/// Raised with DataChangedEventArgs to report a change in the log's data.
		/// </summary>
		event EventHandler<DataChangedEventArgs> OnDataChanged;
	}
}
