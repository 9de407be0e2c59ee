/*
 * Exports the data log as delimited text, with one row per record time and one column per selected
 * channel. The file overload opens a UTF-8 writer and passes it to the stream overload. That
 * overload matches each requested (source, parameter) pair to a data channel through
 * ProgramSettings.LogChannels, merges all channel records into a time-sorted table, then writes an
 * optional header row followed by data rows. Values are converted to base or user units and
 * formatted with the given culture. Any failure is rethrown as a plain Exception whose message
 * includes the original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Modbus.Garlavia.AS950.DataLog
{
    internal class DataLogExporter : IDataLogExporter
    {
        /// <summary>
        /// Both are set once by the constructor and read by ExportData: DataLog supplies the
        /// records, and ProgramSettings maps each data channel to its logged source and parameter.
        /// </summary>
        private Garlavia.AS950.DataLog.IDataLog DataLog { get; set; }
        private Garlavia.AS950.ProgramSettings.IProgramSettings ProgramSettings { get; set; }

        public DataLogExporter(
            Garlavia.AS950.DataLog.IDataLog dataLog,
            Garlavia.AS950.ProgramSettings.IProgramSettings programSettings)
        {
            DataLog= dataLog;
            ProgramSettings = programSettings;
        }

        public void ExportData(string filename, string columnSeparator, string rowSeparator,
            IList<Tuple<Garlavia.AS950.Enumerations.ChannelSourceType, Garlavia.AS950.Enumerations.ChannelType>> loggedChannelParameters,
            Garlavia.AS950.Enumerations.DataUnitType unitType, System.Globalization.CultureInfo culture, string dateTimeFormat = null)
        {
            // FileMode.Create truncates an existing file; disposing the writer flushes the text
            // before the file stream closes.
            using (System.IO.FileStream outputStream = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(outputStream, System.Text.Encoding.UTF8))
                {
                    ExportData(writer, columnSeparator, rowSeparator, loggedChannelParameters,
                        unitType, culture, dateTimeFormat);
                }//using (System.IO.StreamWriter writer...
            }//using (System.IO.FileStream outputStream...
        }//ExportData(string filename, string columnSeparator, string rowSeparator...

        public void ExportData(System.IO.StreamWriter streamWriter, string columnSeparator, string rowSeparator,
            IList<Tuple<Garlavia.AS950.Enumerations.ChannelSourceType, Garlavia.AS950.Enumerations.ChannelType>> loggedChannelParameters,
            Garlavia.AS950.Enumerations.DataUnitType unitType, System.Globalization.CultureInfo culture, string dateTimeFormat = null, bool includeHeader = true)
        {
            try{
                
                // A null separator throws on .Length and is reported through the outer catch like
                // any other error.
                if(columnSeparator.Length < 1 || rowSeparator.Length < 1){
                    throw new Exception("Invalid column or row separator specified");
                }//if(columnSeparator.Length < 1...
                // A null list means every logged channel, but an empty list is rejected.
                if(null != loggedChannelParameters && loggedChannelParameters.Count < 1){
                    throw new Exception("Invalid channel list specified");
                }//if(null != loggedChannelParameters...

                // The default is month/day/year with a 24-hour clock, applied with the given
                // culture.
                if(null == dateTimeFormat){
                    dateTimeFormat = "MM/dd/yyyy HH:mm:ss";
                }//if(null == dateTimeFormat...

                //If the caller didn't provide a list of channel parameters, make one out
                // of all the channels that are currently being logged.
                if(null == loggedChannelParameters){
                    // Takes every log channel whose source is not NotLogged, in the order of
                    // ProgramSettings.LogChannels.
                    loggedChannelParameters = ProgramSettings.LogChannels
                        .Where(logCh => Garlavia.AS950.Enumerations.ChannelSourceType.NotLogged != logCh.LogChannelSource)
                        .Select(logCh => new Tuple<Garlavia.AS950.Enumerations.ChannelSourceType, Garlavia.AS950.Enumerations.ChannelType>(logCh.LogChannelSource, logCh.LogChannelParameter))
                        .ToList();
                }//if(null == loggedChannelParameters...

                //Get the relevant info from the data channels
                List<Garlavia.AS950.SiteFile.LoggedChannelInformation> loggedChannels = new List<Garlavia.AS950.SiteFile.LoggedChannelInformation>();                
                foreach(var logChannelParameter in loggedChannelParameters){
                    if(loggedChannelParameters.Contains(logChannelParameter)){
                        // Picks the first non-null data channel whose log channel, looked up by
                        // ChannelIndex, has the requested source and parameter. A pair with no
                        // match, or whose channel has no records, gets no column.
                        Modbus.Garlavia.AS950.DataLog.IDataChannel dataChannel = DataLog.DataChannels
                                .Where(dlChan => null != dlChan)
                                .Select(dlChan => new{dlChan, logChan = ProgramSettings.LogChannels[dlChan.ChannelIndex]})
                                .Where(c => null != c.logChan)
                                .Where(c => c.logChan.LogChannelSource == logChannelParameter.Item1 && c.logChan.LogChannelParameter == logChannelParameter.Item2)
                                .Select(c => c.dlChan)
                                .FirstOrDefault();
                        if (null != dataChannel && dataChannel.DataRecords.Count > 0)
                        {//if(null != dataChannel...
                            loggedChannels.Add(new Garlavia.AS950.SiteFile.LoggedChannelInformation(dataChannel, ProgramSettings)); ;
                        }//if(null != dataChannel...
                    }//if(loggedChannelParameters.Contains(logChannelParameter))
                }//foreach(var logChannelParameter ...
                
                //put all the channel records into one table based on the time of the record
                // so we can export them all with one call to each channel's .ConvertTo method.
                SortedDictionary<DateTime,Dictionary<Garlavia.AS950.SiteFile.LoggedChannelInformation,double>> dataRecords
                    = new SortedDictionary<DateTime,Dictionary<Garlavia.AS950.SiteFile.LoggedChannelInformation,double>>();
                // The SortedDictionary keys rows by RecordTime in ascending order, so records from
                // different channels with the same time share one row.
                foreach(Garlavia.AS950.SiteFile.LoggedChannelInformation loggedChannel in loggedChannels){
                    foreach(IDataRecord dataRecord in loggedChannel.DataChannel.DataRecords){
                        if(!dataRecords.ContainsKey(dataRecord.RecordTime)){
                            dataRecords.Add(dataRecord.RecordTime, new Dictionary<Garlavia.AS950.SiteFile.LoggedChannelInformation, double>());
                        }//if(!dataRecords.ContainsKey(dataRecord.RecordTime)
                        // Values are stored in the unit selected by unitType, matching the header label.
                        dataRecords[dataRecord.RecordTime][loggedChannel] = Garlavia.AS950.Units.UnitConverter.Convert(dataRecord.DataValue, loggedChannel.BaseUnit,
                            Garlavia.AS950.Enumerations.DataUnitType.UserUnit == unitType ? loggedChannel.UserUnit : loggedChannel.BaseUnit);
                    }//foreach(IDataRecord dataRecord in loggedChannel.DataChannel.DataRecords)
                }//foreach(Garlavia.AS950.SiteFile.LoggedChannelInformation loggedChannel in loggedChannels)
                
                StringBuilder sb = new StringBuilder(){ Length = 0 };

                if(includeHeader){
                    if(loggedChannels.Count > 0){
                        // The time column label is a localized resource looked up for the given
                        // culture; it is written only when at least one channel has data.
                        String columnValue = Properties.Resources.ResourceManager.GetString("Modbus_Garlavia_AS950_DataLog_DataLogExporter_InstrumentTime_Abbreviation", culture);
                        sb.Append(columnValue);
                        sb.Append(columnSeparator);
                    }//if(loggedChannels.Count > 0...
                    
                    for(int i = 0; i < loggedChannels.Count; i++){
                        Garlavia.AS950.SiteFile.LoggedChannelInformation channel = loggedChannels[i];
                        
                        // The column name is the parameter abbreviation followed by a designator:
                        // the numeric enum value for sensor ports, A or B for the I/O port based
                        // on its original parameter, and nothing for other sources.
                        sb.Append(DataChannelType.DataChannelTypesByChannelType[channel.ChannelParameter].Abbreviation);
                        switch (channel.ChannelSource)
                        {
                            case Garlavia.AS950.Enumerations.ChannelSourceType.SensorPort1:
                            case Garlavia.AS950.Enumerations.ChannelSourceType.SensorPort2:
                                sb.AppendFormat(" {0}", (int)channel.ChannelSource);
                                break;
                            case Garlavia.AS950.Enumerations.ChannelSourceType.IoPort:
                                // Any I/O-port parameter other than AnalogInputA is labelled B.
                                sb.AppendFormat(" {0}", Garlavia.AS950.Enumerations.ChannelType.AnalogInputA == channel.ChannelParameterOriginal ? "A" : "B");
                                break;
                            default:
                                //do nothing: no additional designator for pseudo channel or rain
                                break;
                        }//switch(channel.ChannelSource)
                        // The unit suffix is left out when the user unit is Empty or Unknown, even
                        // when base units are being exported.
                        if (channel.UserUnit != Garlavia.AS950.Enumerations.UnitType.Empty && channel.UserUnit != Garlavia.AS950.Enumerations.UnitType.Unknown)
                        {//if(channel.UserUnit != Garlavia.AS950.Enumerations.UnitType.Empty...
                            sb.Append(" (");
                            switch (unitType)
                            {//switch(unitType...
                                case Garlavia.AS950.Enumerations.DataUnitType.BaseUnit:
                                    sb.Append(Garlavia.AS950.Units.Unit.UnitsByType[channel.BaseUnit].Abbreviation);
                                    break;
                                case Garlavia.AS950.Enumerations.DataUnitType.UserUnit:
                                    sb.Append(Garlavia.AS950.Units.Unit.UnitsByType[channel.UserUnit].Abbreviation);
                                    break;
                                default:
                                    // Reached only for channels that get a unit suffix.
                                    throw new Exception("Unhandled unit type");
                            }//switch(unitType
                            sb.Append(")");
                        }//if(channel.UserUnit != Garlavia.AS950.Enumerations.UnitType.Empty...
                        // Separators go only between channel columns, so the header has the time
                        // label plus one column per channel, the same count as each data row.
                        if (i != loggedChannels.Count - 1)
                        {//if(i != loggedChannels.Count-1)
                            sb.Append(columnSeparator);
                        }//if(i != loggedChannels.Count-1)
                    }//for(int i = 0; i < loggedChannels.Count...
                    sb.Append(rowSeparator);
                    streamWriter.Write(sb.ToString(), 0, sb.Length);
                }//if(includeHeader)
                
                // Rows come out in time order. At a time where only the second of two channels has
                // a value, the row holds the time, an empty field and the value, e.g. "t,,2.5"
                // with comma separators.
                foreach(var entry in dataRecords){
                    if(entry.Value.Count > 0){
                        sb.Length = 0; //clear the stringbuilder contents each loop
                        sb.Append(entry.Key.ToString(dateTimeFormat, culture));
                        foreach(Garlavia.AS950.SiteFile.LoggedChannelInformation logChannel in loggedChannels){
                            String columnValue = string.Empty;
                            if(entry.Value.ContainsKey(logChannel)){
                                // Formatted with the default double format of the given culture,
                                // so the decimal mark follows that culture.
                                columnValue = entry.Value[logChannel].ToString(culture);
                            }
                            sb.Append(columnSeparator);
                            sb.Append(columnValue);
                        }//foreach(Garlavia...logChannel in loggedChannels)
                        sb.Append(rowSeparator);
                        streamWriter.Write(sb.ToString(), 0, sb.Length);
                    }//if(entry.Value.Count > 0...
                }//foreach(var entry in dataRecords)
                
            }catch (Exception ex){
                // Only the message text of the caught exception is carried into the new one.
                throw new Exception(string.Format("Could not export AS950 data.\r\n{0}", ex.Message));
            }//try...catch
        }//ExportData(System.IO.StreamWriter streamWriter, string columnSeparator, string rowSeparator, ...
    }//class
}//namespace
