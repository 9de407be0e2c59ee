using Modbus.Garlavia.FS950.Enumerations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

// ReSharper disable CheckNamespace
namespace Modbus.Garlavia.FS950.DataLog
{
	/// <summary>
	/// This interface is to define all methods that shall be implemented by a class.
	/// </summary>
	public interface IDataLogExporter
	{
		/// <summary>
		/// This method is to export MELMEDOR's data logging data to a data logging CSV file.
		/// </summary>
		/// <param name="filename">The file.</param>
		/// <param name="columnSeparator">The character that separates 2 adjacent columns.</param>
		/// <param name="rowSeparator">The character that separates 2 adjacent rows.</param>
		/// <param name="loggedChannelParameters">The collection of channel parameters.</param>
		/// <param name="unitType">The unit type to export.</param>
		/// <param name="culture">The culture to use.</param>
		/// <param name="dateTimeFormat">The date time format.</param>
		void ExportData(String filename, String columnSeparator, String rowSeparator, IList<Tuple<ChannelSourceType, ChannelType>> loggedChannelParameters, DataUnitType unitType, CultureInfo culture, String dateTimeFormat = null);

		/// <summary>
		/// This method is to export MELMEDOR's data logging data to a data logging CSV file.
		/// </summary>
		/// <param name="streamWriter">The stream writer to use.</param>
		/// <param name="columnSeparator">The character that separates 2 adjacent columns.</param>
		/// <param name="rowSeparator">The character that separates 2 adjacent rows.</param>
		/// <param name="loggedChannelParameters">The collection of channel parameters.</param>
		/// <param name="unitType">The unit type to export.</param>
		/// <param name="culture">The culture to use.</param>
		/// <param name="dateTimeFormat">The date time format.</param>
		/// <param name="includeHeader">Whether or not to include a header.</param>
		/// <param name="isFromDownloadOption">Whether this is called by the Download Option.</param>
		void ExportData(StreamWriter streamWriter, String columnSeparator, String rowSeparator, IList<Tuple<ChannelSourceType, ChannelType>> loggedChannelParameters, DataUnitType unitType, CultureInfo culture, String dateTimeFormat = null, Boolean includeHeader = true, Boolean isFromDownloadOption = false);
	}
}
