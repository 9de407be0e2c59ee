using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

using Modbus.Garlavia.NBL;
using Modbus.Garlavia.NBL.RPTemplate;
using Modbus.Garlavia.NBL.DataLog;
using Modbus.Garlavia.NBL.EventLog;
using Modbus.Garlavia.NBL.FileLog;
using Modbus.Garlavia.NBL.AlarmLog;
using Modbus.Garlavia.NBL.SampleLog;
using Modbus.Garlavia.NBL.SiteFile;

namespace Modbus.Garlavia.NBL
{
    /// <summary>
    /// In-memory model of one site file: the instrument descriptor, program template and the
    /// various logs, plus a channel list derived from the template and data log. The channel list
    /// is rebuilt whenever either of those two is assigned through its property.
    /// </summary>
    public class TNBLSiteData
    {
        public enum eDataUnitType
        {
            BaseUnit,
            UserUnit
        }

        private List<TChannelInfo> m_ChannelInfoList;

        private NBLCustomSlaveID m_InstrumentDescriptor;
        private TProgramTemplate m_ProgramTemplate;
        private TDataLog m_DataLog;
        private TEventLog m_EventLog;
        private TFileLog m_FileLog;
        private TAlarmLog m_AlarmLog;
        private TSampleLog m_SampleLog;

        public TNBLSiteData()
        {
            m_ChannelInfoList = new List<TChannelInfo>();
            // Clear runs from the constructor, so the channel list must be created first.
            Clear();
        }

        /// <summary>
        /// Clears all data and settings.
        /// </summary>
        public void Clear()
        {
            m_ChannelInfoList.Clear();

            m_InstrumentDescriptor = null;
            // Goes through the properties rather than the fields so that BuildChannelList runs and
            // leaves the channel list empty. The alarm log still references the old template here;
            // it is replaced two lines later anyway.
            ProgramTemplate = null;
            DataLog = null;
            m_EventLog = null;
            m_FileLog = null;
            AlarmLog = null;
            m_SampleLog = null;
        }

        /// <summary>
        /// Builds the list of available channel objects from the program template and dataLog.
        /// </summary>
        private void BuildChannelList()
        {
            // Clearing first means a null template or data log always leaves no channels, never a
            // stale list.
            m_ChannelInfoList.Clear();

            if ((m_ProgramTemplate == null) || (m_DataLog == null))
            {
                return;
            }

            TDataChannel dataChannel;
            TLogChannel logChannel;
            // Channel index j in the data log must match the channel info index, since GetData and
            // DataLogChannelIndex rely on that position. The loop stops at the first invalid
            // source, so channels after a gap are never listed.
            for (int j = 0; j < m_DataLog.ChannelCount; j++)
            {
                dataChannel = m_DataLog.GetChannel(j);

                logChannel = m_ProgramTemplate.GetLogChannel(dataChannel.LogChannel);
                if (logChannel.DataSource == TNBLDataSource.eDataSourceID.Invalid)
                {
                    //an invalid data source means no more channels defined
                    break;
                }

                DateTime startTime, endTime;
                dataChannel.GetDataTimeRange(out startTime, out endTime);

                //create a channel info and add it to the list
                TChannelInfo channelInfo = new TChannelInfo(
                    logChannel.DataSource,
                    logChannel.SensorType,
                    logChannel.ParameterType,
                    logChannel.Unit,
                    dataChannel.SmallestInterval,
                    startTime,
                    endTime,
                    (short)j);

                m_ChannelInfoList.Add(channelInfo);
            }
        }

        /// <summary>
        /// Returns the specified channel info object or null (if not available).
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TChannelInfo GetChannelInfo(int index)
        {
            // Out-of-range indexes, including negative ones, return null instead of throwing.
            if ((index < 0) || (index >= m_ChannelInfoList.Count))
            {
                return null;
            }

            return m_ChannelInfoList[index];
        }

        /// <summary>
        /// Returns the time of next data in any of the channels of this log.
        /// </summary>
        /// <param name="time"></param>
        /// <returns>The time of next data or DateTime.MinValue if no data found after specified time.</returns>
        public DateTime FindTimeOfNextData(DateTime time)
        {
            if (m_DataLog == null)
            {
                return DateTime.MinValue;
            }

            return m_DataLog.FindTimeOfNextData(time);
        }

        /// <summary>
        /// Gets the data of all available channels (by index) for the specified start & duration.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startTime"></param>
        /// <param name="timeSpan"></param>
        /// <param name="unitType"></param>
        /// <returns>True if any data found.</returns>
        public bool GetData(double[] data, DateTime startTime, TimeSpan timeSpan, eDataUnitType unitType)
        {
            // The data array must hold at least ChannelCount entries; it is indexed by channel
            // position, not by channel ID.
            if (ChannelCount < 1)
            {
                return false;
            }

            bool dataFound = false;

            IList<TDataPoint> points;
            TChannelInfo channel;
            for (int j = 0; j < ChannelCount; j++)
            {
                try
                {
                    // Each slot starts as NaN so channels without points in the window, or that
                    // throw, show as missing.
                    data[j] = double.NaN;

                    channel = m_ChannelInfoList[j];
                    points = m_DataLog.GetChannel(j).GetData(startTime, timeSpan);

                    int count = 0;
                    double dataVal = 0;

                    // Min and Max seed from the first point (k == 0), so a negative first value is
                    // kept correctly. Average, and any calculation type not listed, sums the
                    // points and divides later. For example, points 2, 4 and 9 give a minimum of
                    // 2, a maximum of 9 and an average of 5.
                    for (int k = 0; k < points.Count; k++)
                    {
                        count++;

                        switch (channel.ParamDefinition.DataCalcType)
                        {
                            case TDataCalcTypes.eDataCalcTypeID.Minimum:
                                if ((k == 0) || (dataVal > points[k].Data))
                                {
                                    dataVal = points[k].Data;
                                }
                                break;

                            case TDataCalcTypes.eDataCalcTypeID.Maximum:
                                if ((k == 0) || (dataVal < points[k].Data))
                                {
                                    dataVal = points[k].Data;
                                }
                                break;

                            case TDataCalcTypes.eDataCalcTypeID.Average:
                            default:
                                dataVal += points[k].Data;
                                break;
                        }
                    }

                    if (count > 0)
                    {
                        dataFound = true;
                        // With a single point the sum already equals the mean, so the division is
                        // skipped.
                        if ((count > 1) && (channel.ParamDefinition.DataCalcType == TDataCalcTypes.eDataCalcTypeID.Average))
                        {
                            //this is the average of all values; divide the summed value to calculate the mean value
                            dataVal /= count;
                        }

                        switch (unitType)
                        {
                            case eDataUnitType.UserUnit:
                                //find conversion constants
                                data[j] = TDataConverter.Convert(
                                        dataVal,
                                        channel.ParamDefinition.BaseUnit,
                                        channel.UserUnit
                                        );
                                break;

                            case eDataUnitType.BaseUnit:
                            default:
                                data[j] = dataVal;
                                break;
                        }
                    }
                }
                catch
                {
                    dataFound = false;
                }
            }

            return dataFound;
        }

        /// <summary>
        /// Loads all data from the specified Site File stream.
        /// </summary>
        /// <param name="stream"></param>
        public void LoadFromStream(Stream stream)
        {
            // Clears first so a failed read leaves an empty site rather than a mix of old and new
            // parts.
            Clear();

            TSiteFileReader siteFileReader = new TSiteFileReader();
            try
            {
                TSiteFileReader.eFileReadResult result;

                result = siteFileReader.OpenStream(stream);

                if (result != TSiteFileReader.eFileReadResult.Okay)
                {
                    throw new ArgumentException(string.Format(
                        "Could not read Site File. Error={0}", result));
                }

                // Data is assigned only after a successful open. An exception thrown between these
                // property setters leaves the site partly loaded.
                InstrumentDescriptor = siteFileReader.InstrumentDescriptor;
                ProgramTemplate = siteFileReader.ProgramTemplate;
                DataLog = siteFileReader.DataLog;
                EventLog = siteFileReader.EventLog;
                FileLog = siteFileReader.FileLog;
                AlarmLog = siteFileReader.AlarmLog;
                SampleLog = siteFileReader.SampleLog;
            }
            finally
            {
                // The reader is always closed, including when OpenStream reports an error. The
                // caller's stream is left open for the caller to close.
                siteFileReader.CloseFile();
            }
        }

        /// <summary>
        /// Loads all data from the specified Site File.
        /// </summary>
        /// <param name="filename"></param>
        public void LoadFromSiteFile(string filename)
        {
            FileStream fileStream = null;

            try
            {
                fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                LoadFromStream(fileStream);
            }
            finally
            {
                if (fileStream != null)
                {
                    // This closes the file that was opened here, because LoadFromStream does not
                    // close the stream it is given.
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Saves all data to the specified Site File.
        /// </summary>
        /// <param name="filename"></param>
        public void SaveToSiteFile(string filename)
        {
            // Each part present is serialised into its own MemoryStream and handed to the writer
            // as a byte array. Parts that are null are skipped entirely.
            TSiteFileWriter.eFileSaveResult result;

            MemoryStream stream = null;
            TSiteFileWriter siteFileWriter = new TSiteFileWriter();
            try
            {
                if (InstrumentDescriptor != null)
                {
                    stream = new MemoryStream();
                    if (!InstrumentDescriptor.SaveToStream(stream))
                    {
                        throw new Exception("Could not save InstrumentDescriptor");
                    }
                    siteFileWriter.InstrumentDescriptorBytes = stream.ToArray();
                    stream.Close();
                }

                if (ProgramTemplate != null)
                {
                    stream = new MemoryStream();
                    eProgramTemplateError templateError = ProgramTemplate.SaveToStream(stream);
                    if (templateError != eProgramTemplateError.None)
                    {
                        throw new Exception(string.Format(
                            "Could not save ProgramTemplate. Error={0}", templateError));
                    }
                    siteFileWriter.ProgramTemplateBytes = stream.ToArray();
                    stream.Close();
                }

                if (DataLog != null)
                {
                    stream = new MemoryStream();
                    eDataLogError dataLogError = DataLog.SaveToStream(stream);
                    if (dataLogError != eDataLogError.None)
                    {
                        throw new Exception(string.Format(
                            "Could not save DataLog. Error={0}", dataLogError));
                    }
                    siteFileWriter.DataLogBytes = stream.ToArray();
                    stream.Close();
                }

                // The event, file, alarm and sample log saves return nothing that is checked, so
                // only the descriptor, template and data log can stop the save with an error.
                if (EventLog != null)
                {
                    stream = new MemoryStream();
                    EventLog.SaveToStream(stream);
                    siteFileWriter.EventLogBytes = stream.ToArray();
                    stream.Close();
                }

                if (FileLog != null)
                {
                    stream = new MemoryStream();
                    FileLog.SaveToStream(stream);
                    siteFileWriter.FileLogBytes = stream.ToArray();
                    stream.Close();
                }

                if (AlarmLog != null)
                {
                    stream = new MemoryStream();
                    AlarmLog.SaveToStream(stream);
                    siteFileWriter.AlarmLogBytes = stream.ToArray();
                    stream.Close();
                }

                if (SampleLog != null)
                {
                    stream = new MemoryStream();
                    SampleLog.SaveToStream(stream);
                    siteFileWriter.SampleLogBytes = stream.ToArray();
                    stream.Close();
                }

                result = siteFileWriter.SaveToFile(filename);
                if (result != TSiteFileWriter.eFileSaveResult.Okay)
                {
                    throw new Exception(string.Format(
                        "Could not save Site File. Error={0}", result));
                }
            }
            finally
            {
                // Only the most recent stream can still be open here, because each earlier one is
                // closed as soon as its bytes are taken.
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Exports the data from this site to the specified file.
        /// </summary>
        /// <param name="filename">Filename to export data to.</param>
        /// <param name="colSeparator">Column separator.</param>
        /// <param name="rowSeparator">Row Separator.</param>
        /// <param name="channelIDList">List of channel IDs to export (in order).</param>
        /// <param name="channelNameInHeader">Flag to indicate if channel name should be exported in header row.</param>
        /// <param name="unitInHeader">Flag to indicate if unit should be exported in header row.</param>
        /// <param name="unitType">Unit type (base or user unit) to export data in.</param>
        /// <param name="includeHeaderInExport">Flag to specify if header line should be included in exported data (for both file as well as returned string).</param>
        /// <param name="header">Reference to a string to return the column header line in.</param>
        public void ExportData(string filename, string colSeparator, string rowSeparator, IList<TNBLChannelTypes.eChannelID> channelIDList, bool channelNameInHeader, bool unitInHeader, eDataUnitType unitType, bool includeHeaderInExport, out string header, CultureInfo cultureInfo = null, string dateTimeFormat = null)
        {
            FileStream stream = null;

            try
            {
                // Validation runs before the file is created, so bad arguments do not truncate an
                // existing file. A null separator throws a NullReferenceException here, which is
                // wrapped like the other errors.
                if ((colSeparator.Length < 1) || (rowSeparator.Length < 1))
                {
                    throw new Exception("Invalid column or row separator specified");
                }

                // A null channel list means "all channels", whereas an empty list is rejected.
                if ((channelIDList != null) && (channelIDList.Count < 1))
                {
                    throw new Exception("Invalid channel list specified");
                }

                // FileMode.Create truncates any existing file.
                stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Could not export FL9xx data.\r\n{0}", ex.Message));
            }

            try
            {
                ExportData(stream, colSeparator, rowSeparator, channelIDList, channelNameInHeader, unitInHeader, unitType, includeHeaderInExport, out header, cultureInfo, dateTimeFormat);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Exports the data from this site to the specified file.
        /// </summary>
        /// <param name="stream">Stream to export data to.</param>
        /// <param name="colSeparator">Column separator.</param>
        /// <param name="rowSeparator">Row Separator.</param>
        /// <param name="channelIDList">List of channel IDs to export (in order).</param>
        /// <param name="channelNameInHeader">Flag to indicate if channel name should be exported in header row.</param>
        /// <param name="unitInHeader">Flag to indicate if unit should be exported in header row.</param>
        /// <param name="unitType">Unit type (base or user unit) to export data in.</param>
        /// <param name="includeHeaderInExport">Flag to specify if header line should be included in exported data (for both file as well as returned string).</param>
        /// <param name="header">Reference to a string to return the column header line in.</param>
        public void ExportData(Stream stream, string colSeparator, string rowSeparator, IList<TNBLChannelTypes.eChannelID> channelIDList, bool channelNameInHeader, bool unitInHeader, eDataUnitType unitType, bool includeHeaderInExport, out string header, CultureInfo cultureInfo = null, string dateTimeFormat = null)
        {
            // The out parameter is assigned first so it has a value even when the export throws.
            header = string.Empty;

            if (cultureInfo == null)
            {
                // The defaults give invariant-style numbers with a period decimal point and a
                // month-first time stamp, such as 03/07/2024 14:05:00.
                cultureInfo = new CultureInfo("en-US");
            }
            if (dateTimeFormat == null)
            {
                dateTimeFormat = "MM/dd/yyyy HH:mm:ss";
            }

            try
            {
                if ((colSeparator.Length < 1) || (rowSeparator.Length < 1))
                {
                    throw new Exception("Invalid column or row separator specified");
                }

                if ((channelIDList != null) && (channelIDList.Count < 1))
                {
                    throw new Exception("Invalid channel list specified");
                }

                int j;
                List<TChannelInfo> exportChannels;
                TChannelInfo channel;
                string s;
                string units;

                Encoding utf8Encoding = Encoding.UTF8;

                StringBuilder sb = new StringBuilder();
                byte[] data;

                // Columns follow data-log channel order, not the order of channelIDList. The list
                // is only used as a membership filter, and IDs with no matching channel are
                // silently ignored.
                if (channelIDList == null)
                {
                    //create a channelID list with all available channels
                    channelIDList = new List<TNBLChannelTypes.eChannelID>();
                    for (j = 0; j < ChannelCount; j++)
                    {
                        channel = GetChannelInfo(j);
                        if (channel == null)
                        {
                            continue;
                        }
                        channelIDList.Add(channel.ChannelID);
                    }
                }

                //create a channelInfo list to respect the specified column order
                exportChannels = new List<TChannelInfo>();
                for (j = 0; j < ChannelCount; j++)
                {
                    channel = GetChannelInfo(j);
                    if (channel == null)
                    {
                        continue;
                    }
                    if (channelIDList.IndexOf(channel.ChannelID) >= 0)
                    {
                        exportChannels.Add(channel);
                    }
                }

                sb.Append("\"Time\"");
                //create and save header line
                for (j = 0; j < exportChannels.Count; j++)
                {
                    units = string.Empty;
                    channel = exportChannels[j];
                    sb.Append(colSeparator);

                    if (channelNameInHeader)
                    {
                        s = TNBLChannelTypes.GetName(channel.ChannelID);
                    }
                    else
                    {
                        //numeric expression as per interface spec
                        s = string.Format("{0}", (short)channel.ChannelID);
                    }
                    if (unitInHeader)
                    {
                        switch (unitType)
                        {
                            case eDataUnitType.BaseUnit:
                                units = TNBLUnits.GetName(channel.ParamDefinition.BaseUnit);
                                break;

                            case eDataUnitType.UserUnit:
                            default:
                                units = TNBLUnits.GetName(channel.UserUnit);
                                break;
                        }
                    }

                    sb.AppendFormat("\"{0}\"", s);
                    // The unit is placed outside the quotes, for example "Flow" (l/s). When no
                    // unit name is available, only the quoted name is written.
                    if (units.Length > 0)
                    {
                        sb.AppendFormat(" ({0})", units);
                    }
                }

                // header never includes the row separator, even when one is written to the stream.
                header = sb.ToString();

                if (includeHeaderInExport)
                {
                    sb.Append(rowSeparator);
                    data = utf8Encoding.GetBytes(sb.ToString());
                    stream.Write(data, 0, data.Length);
                }

                eLoggingInterval outputInterval = this.BaseInterval;
                DateTime startTime = DataStartTime;
                DateTime endTime = DataEndTime;
                // Each row covers one base interval minus one tick, so the window is [start, start
                // + interval). For a 15-minute interval the window is 15 minutes less 100 ns, and
                // a point exactly on the next boundary is not counted twice.
                DateTime nextTime = startTime.AddMinutes((int)outputInterval);
                TimeSpan duration = new TimeSpan((nextTime - startTime).Ticks - 1);

                double[] data2 = new double[ChannelCount];
                bool logData;

                // An empty site gives MinValue for both start and end, and the MinValue guard then
                // writes no rows.
                while ((startTime > DateTime.MinValue) && (startTime <= endTime))
                {
                    logData = false;
                    if (GetData(data2, startTime, duration, unitType))
                    {
                        //check if any channel has data to decide if data value is to be exported
                        for (j = 0; j < exportChannels.Count; j++)
                        {
                            if (!double.IsNaN(data2[exportChannels[j].DataLogChannelIndex]))
                            {
                                logData = true;
                                break;
                            }
                        }
                    }
                    //if gap in data, check for next data
                    while ((startTime <= endTime) && (!logData))
                    {
                        startTime = startTime.AddMinutes((int)outputInterval);
                        nextTime = FindTimeOfNextData(startTime);
                        if (nextTime > DateTime.MinValue)
                        {
                            // Steps forward past nextTime and then back one interval, which gives
                            // the interval-aligned start whose window contains nextTime. For
                            // example, with a 15-minute interval, a start of 10:00 and next data
                            // at 10:37, the loop stops at 10:45 and the step back gives 10:30.
                            while (nextTime >= startTime)
                            {
                                //find exact start time
                                startTime = startTime.AddMinutes((int)outputInterval);
                            }
                            //get the last (possible) time with data and log that
                            startTime = startTime.AddMinutes(-(int)outputInterval);

                            if (GetData(data2, startTime, duration, unitType))
                            {
                                //check if any channel has data to decide if data value is to be exported
                                for (j = 0; j < exportChannels.Count; j++)
                                {
                                    if (!double.IsNaN(data2[exportChannels[j].DataLogChannelIndex]))
                                    {
                                        logData = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // A row is written only if at least one exported channel has a value. Channels
                    // without a value get an empty cell.
                    if (logData)
                    {
                        sb.Length = 0;
                        sb.Append(startTime.ToString(dateTimeFormat, cultureInfo));
                        for (j = 0; j < exportChannels.Count; j++)
                        {
                            if (double.IsNaN(data2[exportChannels[j].DataLogChannelIndex]))
                            {
                                s = string.Empty;
                            }
                            else
                            {
                                s = data2[exportChannels[j].DataLogChannelIndex].ToString(cultureInfo);
                            }
                            sb.Append(colSeparator);
                            sb.Append(s);
                        }
                        sb.Append(rowSeparator);
                        data = utf8Encoding.GetBytes(sb.ToString());
                        stream.Write(data, 0, data.Length);
                    }

                    // When the gap search ran past endTime this pushes startTime further beyond
                    // it, so the outer loop ends.
                    startTime = startTime.AddMinutes((int)outputInterval);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Could not export FL9xx data.\r\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Gets the Site ID as stored in instrument descriptor or program template.
        /// </summary>
        public string SiteID
        {
            // The instrument descriptor takes precedence over the program template. With neither
            // present, the result is empty.
            get
            {
                if (m_InstrumentDescriptor != null)
                {
                    return m_InstrumentDescriptor.SiteID;
                }
                if (m_ProgramTemplate != null)
                {
                    return m_ProgramTemplate.SiteID;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the Location as stored in program template.
        /// </summary>
        public string Location
        {
            get
            {
                if (m_ProgramTemplate != null)
                {
                    return m_ProgramTemplate.Location;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the base logging interval as stored in the dataLog.
        /// </summary>
        public eLoggingInterval BaseInterval
        {
            get
            {
                if (m_DataLog == null)
                {
                    // Without a data log the interval defaults to one minute, so an export still
                    // has a nonzero step.
                    return eLoggingInterval.Minutes_1;
                }

                return m_DataLog.CommonDataInterval;
            }
        }

        /// <summary>
        /// Gets the number of available channels.
        /// </summary>
        public int ChannelCount
        {
            get
            {
                return m_ChannelInfoList.Count;
            }
        }

        /// <summary>
        /// Returns the time of earliest data as reported among channels.
        /// </summary>
        public DateTime DataStartTime
        {
            get
            {
                // With no channels both start and end are MinValue, which the export loop treats
                // as "no data".
                if (m_ChannelInfoList.Count < 1)
                {
                    return DateTime.MinValue;
                }

                DateTime time = m_ChannelInfoList[0].StartTime;
                for (int j = 1; j < m_ChannelInfoList.Count; j++)
                {
                    if (time > m_ChannelInfoList[j].StartTime)
                    {
                        time = m_ChannelInfoList[j].StartTime;
                    }
                }

                return time;
            }
        }

        /// <summary>
        /// Returns the time of last data as reported among channels.
        /// </summary>
        public DateTime DataEndTime
        {
            get
            {
                if (m_ChannelInfoList.Count < 1)
                {
                    return DateTime.MinValue;
                }

                DateTime time = m_ChannelInfoList[0].EndTime;
                for (int j = 1; j < m_ChannelInfoList.Count; j++)
                {
                    if (time < m_ChannelInfoList[j].EndTime)
                    {
                        time = m_ChannelInfoList[j].EndTime;
                    }
                }

                return time;
            }
        }

        /// <summary>
        /// Gets/sets the instrument descriptor.
        /// </summary>
        public NBLCustomSlaveID InstrumentDescriptor
        {
            get
            {
                return m_InstrumentDescriptor;
            }
            set
            {
                m_InstrumentDescriptor = value;
            }
        }

        /// <summary>
        /// Gets/sets the program template.
        /// </summary>
        public TProgramTemplate ProgramTemplate
        {
            get
            {
                return m_ProgramTemplate;
            }
            set
            {
                // Setting the template rebuilds the channel list and passes the new template to
                // any alarm log already attached. Assigning the same object again still triggers
                // the rebuild.
                m_ProgramTemplate = value;

                BuildChannelList();

                if (m_AlarmLog != null)
                {
                    m_AlarmLog.ProgramTemplate = m_ProgramTemplate;
                }
            }
        }

        /// <summary>
        /// Gets/sets the program data log.
        /// </summary>
        public TDataLog DataLog
        {
            get
            {
                return m_DataLog;
            }
            set
            {
                m_DataLog = value;
                BuildChannelList();
            }
        }

        /// <summary>
        /// Gets/sets the event log.
        /// </summary>
        public TEventLog EventLog
        {
            get
            {
                return m_EventLog;
            }
            set
            {
                m_EventLog = value;
            }
        }

        /// <summary>
        /// Gets/sets the file log.
        /// </summary>
        public TFileLog FileLog
        {
            get
            {
                return m_FileLog;
            }
            set
            {
                m_FileLog = value;
            }
        }

        /// <summary>
        /// Gets/sets the alarm log.
        /// </summary>
        public TAlarmLog AlarmLog
        {
            get
            {
                return m_AlarmLog;
            }
            set
            {
                m_AlarmLog = value;

                // Works in either assignment order: whichever of the template or alarm log is set
                // last, the alarm log ends up with the current template.
                if (m_AlarmLog != null)
                {
                    m_AlarmLog.ProgramTemplate = m_ProgramTemplate;
                }
            }
        }

        /// <summary>
        /// Gets/sets the sample log.
        /// </summary>
        public TSampleLog SampleLog
        {
            get
            {
                return m_SampleLog;
            }
            set
            {
                m_SampleLog = value;
            }
        }

        /// <summary>
        /// Provides the channel info object used to represent a data channel.
        /// </summary>
        public class TChannelInfo
        {
            public readonly TNBLDataSource.TNBLDataSourceDefinition DataSourceDefinition;
            public readonly TNBLSensorTypes.TNBLSensorTypeDefinition SensorDefinition;
            public readonly TNBLDataParamTypes.TNBLDataParamTypeDefinition ParamDefinition;
            /// <summary>
            /// This is the only writable field, so the export unit of a channel can be changed
            /// after it is built.
            /// </summary>
            public TNBLUnits.eNBLUnitID UserUnit;

            public readonly eLoggingInterval Interval;
            public readonly DateTime StartTime;
            public readonly DateTime EndTime;
            /// <summary>
            /// Position of this channel in the data log. It is also the index into the array filled
            /// by GetData.
            /// </summary>
            public readonly short DataLogChannelIndex;

            public TChannelInfo(TNBLDataSource.eDataSourceID aSource, TNBLSensorTypes.eSensorTypeID aSensor, TNBLDataParamTypes.eDataParamID aType, TNBLUnits.eNBLUnitID aUserUnit, eLoggingInterval aInterval, DateTime aStartTime, DateTime aEndTime, short aDataLogChannelIndex)
            {
                DataSourceDefinition = TNBLDataSource.GetDefinition(aSource);
                SensorDefinition = TNBLSensorTypes.GetDefinition(aSensor);
                ParamDefinition = TNBLDataParamTypes.GetDefinition(aType);
                UserUnit = aUserUnit;

                Interval = aInterval;
                StartTime = aStartTime;
                EndTime = aEndTime;
                DataLogChannelIndex = aDataLogChannelIndex;
            }

            /// <summary>
            /// Computed on every access from the data source and parameter IDs. Two channels with
            /// the same pair report the same ID.
            /// </summary>
            public TNBLChannelTypes.eChannelID ChannelID
            {
                get
                {
                    return TNBLChannelTypes.GetChannelID(DataSourceDefinition.DataSourceID, ParamDefinition.DataParamID);
                }
            }
        }
    }
}
