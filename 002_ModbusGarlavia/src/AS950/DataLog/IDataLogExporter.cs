using Modbus.Garlavia.AS950.Enumerations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Modbus.Garlavia.AS950.DataLog
{
	/// <summary>
	/// Defines the interface (i.e., the contract) for exporting AS950 Data Logs to text-based export files.
	/// </summary>
	public interface IDataLogExporter
	{
		// Methods

		void ExportData(string filename, string columnSeparator, string rowSeparator, IList<Tuple<ChannelSourceType, ChannelType>> loggedChannelParameters, DataUnitType unitType, CultureInfo culture, string dateTimeFormat = null);
		/// <summary>
		/// The writer overload can skip the header, so callers can append to an existing export.
		/// </summary>
		void ExportData(StreamWriter streamWriter, string columnSeparator, string rowSeparator, IList<Tuple<ChannelSourceType, ChannelType>> loggedChannelParameters, DataUnitType unitType, CultureInfo culture, string dateTimeFormat = null, bool includeHeader = true);
	}
}
