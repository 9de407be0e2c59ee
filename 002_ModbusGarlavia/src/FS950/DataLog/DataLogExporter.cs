/*
 * Turns logged FS950 channel data into delimited text, with one row per distinct record time and
 * one column per selected channel. The file overload opens the target and hands a UTF-8 writer to
 * the stream overload, which does the work. That overload maps the requested source/parameter
 * pairs to data-log channels that hold records, merges their records into a time-sorted table, and
 * then writes an optional header row followed by the data rows. Columns follow the order of the
 * requested pairs, and values are written either as stored or converted to each channel's user
 * unit.
 */
#region Uses

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Modbus.Garlavia.FS950.ProgramSettings;
using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Garlavia.FS950.SiteFile;
using Modbus.Garlavia.FS950.Units;
using Modbus.Properties;
#endregion

namespace Modbus.Garlavia.FS950.DataLog
{
    /// <summary>
    /// Provide the ability to convert FS950 data in to different formats.
    /// </summary>
    internal class DataLogExporter : IDataLogExporter
    {

        #region --> Properties <--

        /// <summary>
        /// Supplies the data channels and their records; each channel's ChannelIndex selects its
        /// entry in ProgramSettings.LogChannels.
        /// </summary>
        private IDataLog DataLog { get; set; }
        /// <summary>
        /// Holds the log channel configuration used to match channels to requested pairs, to build
        /// the default channel list and to build LoggedChannelInformation.
        /// </summary>
        private IProgramSettings ProgramSettings { get; set; }

        #endregion

        #region --> (con)structor(s) <--

        /// <summary>
        /// Only stores both references; nothing is read until ExportData runs.
        /// </summary>
        public DataLogExporter(IDataLog dataLog, IProgramSettings programSettings)
        {
            DataLog = dataLog;
            ProgramSettings = programSettings;
        }

        #endregion

        #region --> Subroutines <--

        /// <summary>
        /// Exports the historical instrument data to a file.
        /// </summary>
        /// <param name="filename">(in) Name of the file.</param>
        /// <param name="columnSeparator">(in) Delimiter for columns in a record.</param>
        /// <param name="rowSeparator">(in) Delimiter for separating records (rows).</param>
        /// <param name="loggedChannelParameters">(in)Collection of channel source/type parameters.</param>
        /// <param name="unitType">(in)Type of unit for data export.</param>
        /// <param name="culture">(in)Culture used for formatting data as text.</param>
        /// <param name="dateTimeFormat">(in)Date/time format.</param>
        public void ExportData(string filename, string columnSeparator, string rowSeparator, IList<Tuple<ChannelSourceType, ChannelType>> loggedChannelParameters, DataUnitType unitType, CultureInfo culture, string dateTimeFormat = null)
        {
            // FileMode.Create truncates an existing file, so each export replaces the previous
            // contents.
            using (FileStream eFileStream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite))
            {
                using (StreamWriter eStreamWriter = new StreamWriter(eFileStream, Encoding.UTF8))
                {
                    // File exports always include the header and use the plain time column label
                    // without the UTC suffix.
                    ExportData(eStreamWriter, columnSeparator, rowSeparator, loggedChannelParameters, unitType, culture, dateTimeFormat, true, false);
                }
            }
        }

        /// <summary>
        /// Exports the historical instrument data to a stream.
        /// </summary>
        /// <param name="streamWriter">(in)Stream writer.</param>
        /// <param name="columnSeparator">(in)Delimiter for columns in a record.</param>
        /// <param name="rowSeparator">(in)Delimiter for separating records (rows).</param>
        /// <param name="loggedChannelParameters">(in)Collection of channel source/type parameters.</param>
        /// <param name="unitType">(in)Type of unit for data export.</param>
        /// <param name="culture">(in)Culture used for formatting data as text.</param>
        /// <param name="dateTimeFormat">(in)Date/time format.</param>
        /// <param name="includeHeader">(in)Include header with export results.</param>
        /// <param name="isFromDownloadOption">(in) is from "Download Option [Download All Channels]" or not.</param>
        public void ExportData(StreamWriter streamWriter, string columnSeparator, string rowSeparator, IList<Tuple<ChannelSourceType, ChannelType>> loggedChannelParameters, DataUnitType unitType, CultureInfo culture, string dateTimeFormat = null, bool includeHeader = true, bool isFromDownloadOption = false)
        {
            try
            {
                // A null separator also fails here, because reading Length on null throws inside
                // the try and is rewrapped like any other error.
                if (columnSeparator.Length < 1 || rowSeparator.Length < 1)
                {
                    throw new Exception("Invalid column or row separator specified");
                }

                // Null and empty are handled differently: null means "all logged channels"
                // (below), while an explicitly empty list is rejected.
                if (loggedChannelParameters != null && loggedChannelParameters.Count < 1)
                {
                    throw new Exception("Invalid channel list specified");
                }

                // Used for the first column of every data row, formatted together with the
                // supplied culture.
                if (dateTimeFormat == null)
                {
                    dateTimeFormat = "MM/dd/yyyy HH:mm:ss";
                }

                if (loggedChannelParameters == null)
                {
                    // Default selection is every configured log channel whose source is not
                    // NotLogged, in configuration order.
                    loggedChannelParameters = (from logCh in ProgramSettings.LogChannels where logCh.LogChannelSource != ChannelSourceType.NotLogged
                                               select new Tuple<ChannelSourceType, ChannelType>(logCh.LogChannelSource, logCh.LogChannelParameter)).ToList();
                }

                List<LoggedChannelInformation> lciList = new List<LoggedChannelInformation>();

                #region --> Channel Filter/Ordering <--
                foreach (Tuple<ChannelSourceType,ChannelType> logChannelParameter in loggedChannelParameters)
                {
                    if (loggedChannelParameters.Contains(logChannelParameter))
                    {
                        // Looks up the first non-null data channel whose log channel configuration
                        // matches both the source and the parameter of the requested pair; if
                        // nothing matches, the result is null.
                        IDataChannel dataChannel = (from c in
                                                        (from dlChan in DataLog.DataChannels where dlChan != null select new { dlChan, logChan = ProgramSettings.LogChannels[dlChan.ChannelIndex] })
                                                    where c.logChan != null
                                                    where c.logChan.LogChannelSource == logChannelParameter.Item1 && c.logChan.LogChannelParameter == logChannelParameter.Item2
                                                    select c.dlChan).FirstOrDefault();

                        // Requested channels with no matching data channel, or with no records,
                        // are dropped, so they get neither a header cell nor a data column.
                        if (dataChannel != null && dataChannel.DataRecords.Count > 0)
                        {
                            lciList.Add(new LoggedChannelInformation(dataChannel, ProgramSettings));
                        }
                    }
                }
                #endregion

                #region --> Translate Values <--

                // Keyed by record time, so rows come out in ascending time order even when
                // channels were logged at different times. Each time maps to the values of the
                // channels that have a record at that instant.
                SortedDictionary<DateTime, Dictionary<LoggedChannelInformation, double>> concordedList = new SortedDictionary<DateTime, Dictionary<LoggedChannelInformation, double>>();

                foreach (LoggedChannelInformation lci in lciList)
                {
                    foreach (IDataRecord dataRecord in lci.DataChannel.DataRecords)
                    {
                        if (!concordedList.ContainsKey(dataRecord.RecordTime))
                        {
                            concordedList.Add(dataRecord.RecordTime, new Dictionary<LoggedChannelInformation, double>());
                        }

                        // Example: channel A has records at 10:00 and 10:05, and channel B has one
                        // at 10:05. This gives two keys: 10:00 holds {A} and 10:05 holds {A, B}.
                        // If one channel has two records with the same time, the later one
                        // overwrites the earlier one.
                        concordedList[dataRecord.RecordTime][lci] = unitType == DataUnitType.BaseUnit ? dataRecord.DataValue : UnitConverter.Convert(dataRecord.DataValue, lci.BaseUnit, lci.UserUnit);
                    }
                }

                #endregion

                #region --> Build/Export Data <--
                StringBuilder queueBuffer = new StringBuilder() { Length = 0 };

                if (includeHeader)
                {
                    // With no exportable channels the header is only the row separator, and no
                    // data rows follow because concordedList is empty.
                    if (lciList.Count > 0)
                    {
                        string instrumentTimeAbbreviation = Resources.ResourceManager.GetString("Modbus_Garlavia_FS950_DataLog_DataLogExporter_InstrumentTime_Abbreviation", culture);
                        // The UTC suffix only changes the header text. The timestamps are written
                        // as they are stored in the records.
                        if (isFromDownloadOption)
                        {
                            queueBuffer.Append(instrumentTimeAbbreviation + " (UTC)");
                        }
                        else
                        {
                            queueBuffer.Append(instrumentTimeAbbreviation);
                        }
                        queueBuffer.Append(columnSeparator);
                    }

                    for (int n = 0; n < lciList.Count; n++)
                    {
                        LoggedChannelInformation lci = lciList[n];
                        queueBuffer.Append(DataChannelType.DataChannelTypesByChannelType[lci.ChannelParameter].Abbreviation);

                        switch (lci.ChannelSource)
                        {
                            case ChannelSourceType.SensorPort1:
                            case ChannelSourceType.SensorPort2:
                            case ChannelSourceType.SensorPort3:
                            case ChannelSourceType.SensorPort4:
                                // Casting to byte writes the enum member's numeric value, so the
                                // port label is whatever number each SensorPort member is defined
                                // with.
                                queueBuffer.AppendFormat(" {0}", (byte)lci.ChannelSource);
                                break;
                            case ChannelSourceType.IoPort:
                                // For the I/O port, the original channel parameter tells the two
                                // analog inputs apart: AnalogInputA is labelled 1 and anything
                                // else is labelled 2.
                                queueBuffer.AppendFormat(" {0}", (lci.ChannelParameterOriginal == ChannelType.AnalogInputA ? "1" : "2"));
                                break;
                        }

                        // The unit suffix appears only when the channel has a real user unit. Even
                        // then, in base-unit mode the base unit abbreviation is shown, so that it
                        // matches the values written.
                        if (lci.UserUnit != UnitType.Empty && lci.UserUnit != UnitType.Unknown)
                        {
                            queueBuffer.Append(" (");

                            switch (unitType)
                            {
                                case DataUnitType.BaseUnit:
                                    queueBuffer.Append(Unit.UnitsByType[lci.BaseUnit].Abbreviation);
                                    break;
                                case DataUnitType.UserUnit:
                                    queueBuffer.Append(Unit.UnitsByType[lci.UserUnit].Abbreviation);
                                    break;
                                default:
                                    // Any other DataUnitType stops the export once a header with a
                                    // unit is built. When the header is skipped, the earlier value
                                    // step treats any non-BaseUnit value as a conversion to the
                                    // user unit.
                                    throw new Exception("Unhandled unit type");
                            }

                            queueBuffer.Append(")");
                        }

                        // Separators go only between channel cells, so the header has no trailing
                        // separator.
                        if (n != lciList.Count - 1)
                        {
                            queueBuffer.Append(columnSeparator);
                        }
                    }

                    queueBuffer.Append(rowSeparator);
                    streamWriter.Write(queueBuffer.ToString(), 0, queueBuffer.Length);
                }

                foreach (KeyValuePair<DateTime, Dictionary<LoggedChannelInformation, double>> results in concordedList)
                {
                    // Entries are only created when a record is added, so this skip guards a state
                    // the loop above does not produce.
                    if (results.Value.Count == 0)
                    {
                        continue;
                    }

                    // The buffer is reused, so it is cleared before each row to drop the previous
                    // row's text.
                    queueBuffer.Length = 0;
                    queueBuffer.Append(results.Key.ToString(dateTimeFormat, culture));

                    // Every row has a cell for every channel, in header order. A channel with no
                    // record at this time gets an empty cell. For example, with channels A and B,
                    // 10:00 gives "time;1.5;" and 10:05 gives "time;1.6;2.0" when ";" is the
                    // column separator.
                    foreach (LoggedChannelInformation lci in lciList)
                    {
                        string stringValue = string.Empty;

                        if (results.Value.ContainsKey(lci))
                        {
                            // Values use the culture's number formatting, so the decimal mark can
                            // clash with a column separator such as a comma.
                            stringValue = results.Value[lci].ToString(culture);
                        }

                        queueBuffer.Append(columnSeparator);
                        queueBuffer.Append(stringValue);
                    }

                    queueBuffer.Append(rowSeparator);
                    streamWriter.Write(queueBuffer.ToString(), 0, queueBuffer.Length);
                }
                #endregion
            }
            catch (Exception error)
            {
                // Every failure, including the validation errors above, is rethrown as a plain
                // Exception that keeps only the original message text. The original exception type
                // and stack trace are not kept.
                throw new Exception(string.Format("Could not export FS950 data.\r\n{0}", error.Message));
            }
        }

        #endregion
    }
}
