/*
 * Reads a binary alarm log into a list of TAlarmLogRec records, links each record to a program
 * template, and exports the records as delimited text. A load runs Clear, then ReadFileHeader,
 * then ReadFileBody, then UpdateRecords. All of them share the reader position and the m_logEndPos
 * limit. Setting ProgramTemplate runs UpdateRecords again, so each record's channel settings, log
 * channel or system actions match the current template. TAlarmLogRec works out whether it is a
 * channel alarm or a system alarm from its AlarmID range. Both export overloads refuse to run
 * without a template or without at least one record.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using Modbus.Garlavia.NBL.RPTemplate;

namespace Modbus.Garlavia.NBL.AlarmLog
{
    /// <summary>
    /// Holds the header fields and records from the last load. Clear runs at the start of every
    /// load, so records from different files never mix.
    /// </summary>
    public class TAlarmLog
    {
        //Alarm Log File Header Record Format:
        //
        //  byte    FileFormatID;   - 29 decimal             (0)
        //  byte    SerialNumber[6];- ReaderSerialnumber     (2..7)
        //  word    ReaderID;       - 4 (FS900 always)       (8..9)
        //  word    ManufacturerID; - 150 always             (10..11)
        //  word    CRC;            - CRC-16's word value    (12..13)
        //
        // Record Receipt Data Format:
        //  word    IDAT;			0xAAAA
        //  byte    RecordSize;		size of the IDAT word + RecordSize byte + Payload + 2 (CRC)
        //  byte    Payload[];
        //  word    CRC;			CRC-16 over IDAT, RecordSize and Payload

        public const byte FileFormatID = 29;    // Magic Number to identify alarm log file format

        /// <summary>
        /// The scan reads the marker with BinaryReader.ReadUInt16. Both bytes of this value are
        /// equal, so byte order does not affect the match.
        /// </summary>
        private const UInt16 IDAT = 43690;      // IDAT = 0xAAAA value identifying start of RecordReceipt

        // File header size including CRC
        private const byte FILEHEADERSIZE = 14;

        // Record Receipt Fields
        private const byte ECT_ALARMTIME = 0;
        private const byte ECT_CRC = 1;
        private const byte ECT_LANGUAGEID = 2;
        private const byte ECT_ALARMTYPEID = 3;
        private const byte ECT_ALARMID = 4;
        private const byte ECT_ALARMSTATEID = 5;
        private const byte ECT_DATAVALUE = 6;
        private const byte ECT_CHANNELID = 7;
        private const byte ECT_USERUNITID = 8;
        private const byte ECT_TRIGGERTYPEID = 9;
        private const byte ECT_ACTIONFLAGS = 10;
        private const byte ECT_DATASOURCEID = 11;
        private const byte ECT_SENSORTYPEID = 12;

        /// <summary>
        /// The ECT values are indexes into ExportColumns and also the cases of the export switch.
        /// Their numeric order sets the column order, so the array and these constants must change
        /// together.
        /// </summary>
        private const byte ECT_FIRST = ECT_ALARMTIME;
        private const byte ECT_LAST = ECT_SENSORTYPEID;

        // File header
        private byte m_FileFormat;      // Must be equal to FileFormatID
        /// <summary>
        /// Built from the six serial bytes of the header as twelve uppercase hex digits.
        /// </summary>
        private string m_SerialNumber;  // Device serial number
        private UInt16 m_DeviceID;      // type of device (value 4=FS900)
        private UInt16 m_ManufacturerID;// Manufacturer ID (value 150)

        // Alarm records
        private List<TAlarmLogRec> m_AlarmRecords;   // the alarm record receipts

        /// <summary>
        /// Stays null until a caller sets ProgramTemplate. Export needs it, and records have no
        /// channel or system action links without it.
        /// </summary>
        private TProgramTemplate m_ProgramTemplate;
        /// <summary>
        /// Holds the CRC of the last record stored, or -1 when no record has been parsed. LastCRC
        /// exposes this value.
        /// </summary>
        private int m_LastCRC;
        /// <summary>
        /// Absolute stream position where the log ends. A log can start partway into a larger
        /// stream and stop before that stream ends.
        /// </summary>
        private long m_logEndPos;

        // constructor

        public TAlarmLog()
        {
            m_AlarmRecords = new List<TAlarmLogRec>();
            m_ProgramTemplate = null;

            // Clear sets up every field except the template. The template survives Clear, so a
            // reload keeps the current template link.
            Clear();
        }

        public void Clear()
        {
            m_FileFormat = 0;
            m_SerialNumber = string.Empty;
            m_DeviceID = 0;
            m_ManufacturerID = 0;
            m_AlarmRecords.Clear();
            // -1 cannot be a 16-bit CRC, so callers can tell that no record was read.
            m_LastCRC = -1; // initialize with invalid value
            m_logEndPos = 0;
        }


        // ToString method for debug

        public override string ToString()
        {
            // Debug dump of the header fields followed by each record's own ToString, each
            // separated by a blank line.
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("FileFormat: {0}\r\nSerialNumber: {1}", FileFormat, SerialNumber);
            sb.AppendFormat("\r\nDeviceID: {0}\r\nManufacturerID: {1}", DeviceID, ManufacturerID);
            sb.AppendFormat("\r\nLastCRC: {0}", m_LastCRC);
            for (int i = 0; i < m_AlarmRecords.Count; i++)
            {
                sb.AppendFormat("\r\n\r\nAlarmRecord {0}:\r\n{1}", i, m_AlarmRecords[i].ToString());
            }

            return sb.ToString();
        }


        /// <summary>
        /// Reads the fixed 14-byte header at the current position and checks its CRC before any
        /// field is trusted. It throws when the log is shorter than the header, when the CRC does
        /// not match, or when the format byte is not FileFormatID.
        /// </summary>
        private void ReadFileHeader(BinaryReader reader)
        {
            if (reader.BaseStream.Position + FILEHEADERSIZE > m_logEndPos)
                throw new Exception("File too small");
            Byte[] header = reader.ReadBytes(FILEHEADERSIZE);
            // The stored CRC is in the last two header bytes (12 and 13). It is compared with a
            // value computed over the bytes before it.
            ushort crc = Utility.MakeWord(header[FILEHEADERSIZE - 2], header[FILEHEADERSIZE - 1]);
            ushort hcrc = ModbusChecksum.CalculateCrc(header, 2, FILEHEADERSIZE - 2 - 2);
            if (crc != hcrc)
                throw new Exception("Invalid Header CRC");

            // File structure is valid, we can proceed with AlarmRecord decoding

            // ReaderFormatID
            if (header[0] != FileFormatID)
                throw new Exception("Invalid file format");

            // File format
            m_FileFormat = header[0];

            // Serial number
            StringBuilder sb = new StringBuilder();
            // Each serial byte becomes two hex digits. For example, bytes 0x01 and 0xAB give
            // "01AB".
            for (byte i = 0; i < 6; i++)
            {
                sb.Append(header[2 + i].ToString("X2"));
            }
            m_SerialNumber = sb.ToString();

            // Device ID
            m_DeviceID = Utility.MakeWord(header[8], header[9]);

            // Manufacturer ID
            m_ManufacturerID = Utility.MakeWord(header[10], header[11]);
        }

        /// <summary>
        /// Walks the rest of the log, looking for record markers and keeping only records whose
        /// length, CRC and text length pass the checks. A bad or partial record is skipped by
        /// restarting the scan one byte past its marker. Records are stored in file order, and
        /// m_LastCRC follows the last one added.
        /// </summary>
        private void ReadFileBody(BinaryReader reader)
        {
            // Limits one marker search to 4096 single-byte steps. The outer loop then starts a new
            // search from where this one stopped.
            const ushort MAX_SEARCH_RETRIES = 4096;
            // IDAT + RecordSize + LanguageID + AlarmTime + AlarmState + DisplayLength + AlarmID + MeasurementValue + CRC
            const byte MIN_RECORDSIZE = 19;
            bool isValid;
            ushort i, j, recordIDAT, crc, calculatedCrc;
            byte MessageLength, DisplayLength;
            byte[] record;
            long recordStart;
            TAlarmLogRec NewRec;
            StringBuilder sb = new StringBuilder();

            // Each pass of this loop either stores a record or moves the position forward by at
            // least one byte. The marker scan stops at the log end, where no marker fits.
            while (reader.BaseStream.Position + 1 < m_logEndPos)
            {
                recordStart = -1;
                i = 0;
                recordIDAT = 0;
                // When a read does not match, the reader moves back one byte, so each try moves
                // forward by one byte and the marker is found at any alignment. The loop ends on a
                // match, after 4096 tries, or when fewer than two bytes remain.
                while ((++i <= MAX_SEARCH_RETRIES) && (recordIDAT != IDAT) && (reader.BaseStream.Position + 1 < m_logEndPos))
                {
                    recordStart = reader.BaseStream.Position;
                    recordIDAT = reader.ReadUInt16();
                    if (recordIDAT != IDAT)
                        reader.BaseStream.Seek(-1, SeekOrigin.Current);
                }
                if (recordIDAT == IDAT)
                {
                    MessageLength = reader.ReadByte();
                    // Moves back over the marker and the size byte so that record holds the whole
                    // record from the marker on. The offsets below count from the marker.
                    reader.BaseStream.Seek(-3, SeekOrigin.Current);
                    record = reader.ReadBytes(MessageLength);
                    // ReadBytes returns fewer bytes at the end of the stream. The length check
                    // rejects a record that was cut short.
                    isValid = (MessageLength >= MIN_RECORDSIZE) && (record.Length == MessageLength);
                    crc = 0;
                    if (isValid)
                    {
                        // The CRC covers everything before the last two bytes. The text length at
                        // offset 10 must fit in the space left after the fixed fields. For
                        // example, MessageLength 24 allows at most 5 text bytes.
                        crc = Utility.MakeWord(record[MessageLength - 2], record[MessageLength - 1]);
                        calculatedCrc = ModbusChecksum.CalculateCrc(record, 0, (ushort)(MessageLength - 2)); // calculate CRC from payload source
                        isValid = (crc == calculatedCrc) && (record[10] <= MessageLength - MIN_RECORDSIZE);
                    }
                    // A failed record sends the reader back to recordStart + 1. A false marker
                    // inside data then costs only one byte and does not hide a real record that
                    // overlaps it.
                    if (isValid)
                    {
                        // parse payload and store RecordReceipt
                        NewRec = new TAlarmLogRec();
                        NewRec.LanguageID          =            record[3];
                        // The time is an unsigned count of seconds after Y2K. For example, 86400
                        // gives one day after Y2K.
                        NewRec.AlarmTime           = Y2K.AddSeconds(BitConverter.ToUInt32(record, 4));
                        NewRec.AlarmState          = (TAlarmLogRec.eAlarmState)BitConverter.ToUInt16(record, 8);
                        // The text starts at offset 11. Each byte becomes one char with the same
                        // code point, so bytes 0 to 255 are kept as they are, with no UTF-8
                        // decoding.
                        DisplayLength = record[10];

                        // Only string in structure
                        j = 11;
                        sb.Length = 0;
                        for (byte k = 0; k < DisplayLength; k++)
                            sb.Append((char)record[j++]);
                        NewRec.EventText           = sb.ToString();

                        // AlarmID and the float come straight after the text. For example, with 5
                        // text bytes, AlarmID is at offsets 16 and 17 and the value at 18 to 21.
                        NewRec.AlarmID             = BitConverter.ToUInt16(record, j);
                        j += 2;
                        NewRec.MeasurementValue    = BitConverter.ToSingle(record, j);
                        NewRec.CRC                 = crc;

                        m_AlarmRecords.Add(NewRec);
                        // Updated only when a record is stored, so rejected candidates never
                        // change LastCRC.
                        m_LastCRC = NewRec.CRC;
                    }
                    else
                        reader.BaseStream.Seek(recordStart + 1, SeekOrigin.Begin);
                }
            }
        }

        /// <summary>
        ///  Returns the last CRC processed (to start flashing from, last log record crc)
        /// </summary>
        public int LastCRC
        {
            // Returns -1 after a load that stored no records.
            get { return m_LastCRC; }
        }

        ///<summary>Y2K. AlarmTime is stored as seconds elapsed since Y2K</summary>
        public static DateTime Y2K = new DateTime(2000, 1, 1);

        /// <summary>String array holding name of exported column names</summary>
        public static readonly string[] ExportColumns = new string[]
		{
			"AlarmTime",            //string
			"CRC",                  // word
			"LanguageID",           // byte
			"AlarmTypeID",          // word
			"AlarmID",              // word
			"AlarmStateID",         // byte
			"DataValue",            // float
			"ChannelID",            // byte
			"UserUnitID",           // byte
			"TriggerTypeID",        // byte
			"ActionFlags",          // 2bytes
			"DataSourceID",         // byte
			"SensorTypeID"          // byte
		};


        // Process file format methods

        public byte FileFormat
        {
            get { return m_FileFormat; }
        }

        public string SerialNumber
        {
            get { return m_SerialNumber; }
        }

        public UInt16 DeviceID
        {
            get { return m_DeviceID; }
        }

        public UInt16 ManufacturerID
        {
            get { return m_ManufacturerID; }
        }

        /// <summary>
        /// Setting the template links every loaded record at once. The set throws, and stops
        /// partway, if a record's settings cannot be read from the new template.
        /// </summary>
        public TProgramTemplate ProgramTemplate
        {
            get { return m_ProgramTemplate; }
            set
            {
                m_ProgramTemplate = value;
                UpdateRecords();
            }
        }

        // List access methods

        /// <summary>Alarm record list</summary>
        public IList<TAlarmLogRec> AlarmRecords
        {
            // AsReadOnly returns a view over the live list, so it shows later loads and Clear
            // without a new call.
            get { return m_AlarmRecords.AsReadOnly(); }
        }

        /// <summary>
        /// Updates records after loaded or program template property updated
        /// </summary>
        private void UpdateRecords()
        {
            // Each record first drops its old links. A null template therefore removes all links.
            foreach (TAlarmLogRec Record in m_AlarmRecords)
                Record.SetProgramTemplate(m_ProgramTemplate);
        }

        // Logfile load methods
        // Both methods will throw

        public void LoadFromStream(Stream stream, long logSize)
        {
            Clear();
            // The reader is not disposed, so the caller's stream stays open after the load.
            BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
            // The end position is fixed before reading, so the header and body never read past
            // logSize.
            m_logEndPos = stream.Position + logSize;
            try
            {
                ReadFileHeader(reader);
                ReadFileBody(reader);
            }
            finally
            {
                // Runs even when parsing throws, so records stored before the failure are still
                // linked. An exception thrown here replaces any exception from parsing.
                UpdateRecords();
            }
        }

        /// <summary>
        /// Opens the file read-only and treats the whole file as one log. The file is closed in the
        /// finally block even when the load throws.
        /// </summary>
        public void LoadFromFile(string Filename)
        {
            FileStream LogFile = new FileStream(Filename, FileMode.Open, FileAccess.Read);
            try
            {
                LoadFromStream(LogFile, LogFile.Length);
            }
            finally
            {
                LogFile.Close();
            }
        }

        /// <summary>
        /// Every call throws. This class offers no way to write an alarm log.
        /// </summary>
        public void SaveToStream(Stream stream)
        {
            // binary file format not published yet
            // can not write now
            throw new Exception("TAlarmLog.SaveToStream() not implemented");
        }

        /// <summary> Exports channel data in tabular format(usually csv)
        /// </summary>
        /// <param name="fileName">export destination filename</param>
        /// <param name="colSeparator">string seperator between each column</param>
        /// <param name="rowSeparator">string seperator between each row</param>
        /// <param name="includeHeader">set true to include column names in export</param>
        public void ExportData(string fileName, string colSeparator, string rowSeparator, bool includeHeader)
        {
            // Both checks come before the file is created, so a failed precondition leaves no
            // empty or truncated file.
            if (m_ProgramTemplate == null)
                throw new Exception("Invalid ProgramTemplate");
            if (m_AlarmRecords.Count < 1)
                throw new Exception("No alarm data to export");

            FileStream fs = null;
            try
            {
                if (colSeparator.Length < 1 || rowSeparator.Length < 1)
                    throw new Exception("Invalid column or row separator specified");

                // FileMode.Create replaces any existing file. Errors from the separator check or
                // from creating the file are rethrown with an export message that carries the
                // original text.
                fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format(
                    "Could not export FL9xx alarm log.\r\n{0}", e.Message));
            }
            try
            {
                // The stream overload repeats the checks and does the writing. This overload only
                // owns and closes the file.
                ExportData(fs, colSeparator, rowSeparator, includeHeader);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }
        /// <summary> Exports channel data in tabular format(usually csv)
        /// </summary>
        /// <param name="stream">Stream interface supplied by caller</param>
        /// <param name="colSeparator">string seperator between each column</param>
        /// <param name="rowSeparator">string seperator between each row</param>
        /// <param name="includeHeader">set true to include column names in export</param>
        /// <remarks>Caller is expected to clean up opened streams when done using</remarks>
        public void ExportData(
            Stream stream, string colSeparator, string rowSeparator, bool includeHeader)
        {
            if (m_ProgramTemplate == null)
                throw new Exception("Invalid ProgramTemplate");
            if (m_AlarmRecords.Count < 1)
                throw new Exception("No alarm data to export");

            try
            {
                if (colSeparator.Length < 1 || rowSeparator.Length < 1)
                    throw new Exception("Invalid column or row separator specified");

                StringBuilder sb = new StringBuilder();
                string value;
                int i, j;
                UInt16 eValue;
                Int16 sValue;
                byte[] bytes;
                // Encoding.GetBytes writes no byte order mark, so the output starts directly with
                // the first cell.
                Encoding sEncoder = Encoding.UTF8;
                // The fixed en-US culture keeps '.' as the decimal point and gives MM/dd/yyyy
                // dates whatever the machine's locale.
                System.Globalization.CultureInfo ci =
                    new System.Globalization.CultureInfo("en-US");

                // Write column names
                if (includeHeader)
                {
                    for (j = ECT_FIRST; j <= ECT_LAST; j++)
                    {
                        if (j > ECT_FIRST)
                            sb.Append(colSeparator); // add separator between cells
                        // Header cells are quoted. Data cells below are written without quotes.
                        sb.AppendFormat("\"{0}\"", ExportColumns[j]);
                    }
                    sb.Append(rowSeparator);
                    bytes = sEncoder.GetBytes(sb.ToString());
                    stream.Write(bytes, 0, bytes.Length);
                }

                // Export alarm log records
                for (i = 0; i < m_AlarmRecords.Count; i++)
                {
                    // One builder is reused. Clearing it for each row keeps each write to a single
                    // record.
                    sb.Length = 0;
                    TAlarmLogRec aRec = m_AlarmRecords[i];

                    if (aRec != null)
                    {
                        for (j = ECT_FIRST; j <= ECT_LAST; j++)
                        {
                            if (j > ECT_FIRST)
                                sb.Append(colSeparator); // add separator between cells

                            value = string.Empty;
                            switch (j)
                            {
                                case ECT_ALARMTIME:
                                    value = aRec.AlarmTime.ToString("MM/dd/yyyy HH:mm:ss", ci);
                                    break;
                                case ECT_CRC:
                                    value = aRec.CRC.ToString(ci);
                                    break;
                                case ECT_LANGUAGEID:
                                    value = aRec.LanguageID.ToString(ci);
                                    break;
                                case ECT_ALARMTYPEID:
                                    value = ((short)aRec.AlarmType).ToString(ci);
                                    break;
                                case ECT_ALARMID:
                                    value = aRec.AlarmID.ToString(ci);
                                    break;
                                case ECT_DATAVALUE:
                                    value = aRec.MeasurementValue.ToString(ci);
                                    break;
                                case ECT_ALARMSTATEID:
                                    value = ((short)aRec.AlarmState).ToString(ci);
                                    break;
                                case ECT_CHANNELID:
                                    // The channel-only columns stay empty for system alarms. For
                                    // channel alarms they read LogChannel and
                                    // ChannelAlarmSettings, which only a successful
                                    // SetProgramTemplate fills in.
                                    if (aRec.AlarmType == TAlarmLogRec.eAlarmType.ChannelAlarm)
                                    {
                                        eValue = (ushort)TNBLChannelTypes.GetChannelID(
                                            aRec.LogChannel.DataSource,
                                            aRec.LogChannel.ParameterType);
                                        value = eValue.ToString(ci);
                                    }
                                    break;
                                case ECT_USERUNITID:
                                    if (aRec.AlarmType == TAlarmLogRec.eAlarmType.ChannelAlarm)
                                    {
                                        eValue = (ushort)aRec.LogChannel.Unit;
                                        value = eValue.ToString(ci);
                                    }
                                    break;
                                case ECT_TRIGGERTYPEID:
                                    if (aRec.AlarmType == TAlarmLogRec.eAlarmType.ChannelAlarm)
                                    {
                                        sValue = (short)aRec.ChannelAlarmSettings.TriggerType;
                                        value = sValue.ToString(ci);
                                    }
                                    break;
                                case ECT_ACTIONFLAGS:
                                    // For system alarms the flags come from
                                    // SystemAlarmActionFlags, which needs the template to have
                                    // supplied the action list.
                                    switch (aRec.AlarmType)
                                    {
                                        case TAlarmLogRec.eAlarmType.ChannelAlarm:
                                            eValue = aRec.ChannelAlarmSettings.AlarmActionFlags;
                                            break;
                                        case TAlarmLogRec.eAlarmType.SystemAlarm:
                                            eValue = aRec.SystemAlarmActionFlags;
                                            break;
                                        default: // default case not expected to happen
                                            eValue = 0;
                                            break;
                                    }
                                    value = eValue.ToString(ci);
                                    break;
                                case ECT_DATASOURCEID:
                                    switch (aRec.AlarmType)
                                    {
                                        case TAlarmLogRec.eAlarmType.ChannelAlarm:
                                            eValue = (ushort)aRec.LogChannel.DataSource;
                                            break;
                                        case TAlarmLogRec.eAlarmType.SystemAlarm:
                                            eValue = 0; // SYS_LOGGER
                                            break;
                                        default: // default case not expected to happen
                                            eValue = 0xff; // Invalid
                                            break;
                                    }
                                    value = eValue.ToString(ci);
                                    break;
                                case ECT_SENSORTYPEID:
                                    switch (aRec.AlarmType)
                                    {
                                        case TAlarmLogRec.eAlarmType.ChannelAlarm:
                                            eValue = (ushort)aRec.LogChannel.SensorType;
                                            break;
                                        case TAlarmLogRec.eAlarmType.SystemAlarm:
                                            eValue = 3; // ST_SYS
                                            break;
                                        default: // default case not expected to happen
                                            eValue = 2; // ST_NONE
                                            break;
                                    }
                                    value = eValue.ToString(ci);
                                    break;
                            } // switch (j)
                            sb.Append(value);
                        }
                        sb.Append(rowSeparator);
                        bytes = sEncoder.GetBytes(sb.ToString());
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(string.Format(
                    "Could not export FL9xx alarm data.\r\n{0}", e.Message));
            }
        }
    }

    /// <summary>
    /// A single parsed alarm record. Its public fields are filled by the parser, and its template
    /// links are set through SetProgramTemplate.
    /// </summary>
    public class TAlarmLogRec
    {
        /// <summary>
        /// The highest AlarmID with a known type. IDs 0 to 15 are channel alarms, and 16 to this
        /// value are system alarms.
        /// </summary>
        private const UInt16 MAX_ALARMID = 48;
        /// <summary>
        /// Above MAX_ALARMID, so a new record reports AlarmType Invalid until the parser sets an
        /// ID.
        /// </summary>
        public const UInt16 INVALID_ALARMID = 0xFFFF;

        public enum eAlarmType
        {
            Invalid = 0,
            ChannelAlarm = 1,
            SystemAlarm = 2,
        }
        public enum eAlarmState
        {
            Invalid = 0,
            AlarmSet = 2,
            AlarmClear = 3
        };

        /// <summary>
        /// Each value is a bit position in SystemAlarmActionFlags. For example, TriggerSample is
        /// bit 2, which is value 4.
        /// </summary>
        public enum eAlarmAction: int
        {
            SendSMSLogger = 0,
            SendEmailLogger,
            TriggerSample,
            SwitchLogInterval,
            SwitchCallInterval,
            SendSMSServer,
            SendEmailServer
        };

        public byte LanguageID;
        public DateTime AlarmTime;
        public eAlarmState AlarmState;
        public string EventText;
        public UInt16 AlarmID;
        public float MeasurementValue;
        public UInt16 CRC;

        /// <summary>
        /// These links depend on the template and are rebuilt by every SetProgramTemplate call.
        /// They stay null for Invalid records or when no template is set.
        /// </summary>
        private TChannelAlarmSettings m_ChannelAlarmSettings;
        private TLogChannel m_LogChannel;
        private IList<eAlarmAction> m_SystemAlarmActions;

        // constructor
        public TAlarmLogRec()
        {
            LanguageID = 0;
            AlarmTime = DateTime.MinValue;
            AlarmState = eAlarmState.Invalid;
            EventText = string.Empty;
            AlarmID = INVALID_ALARMID;
            MeasurementValue = 0.0f;
            CRC = 0;
            m_ChannelAlarmSettings = null;
            m_LogChannel = null;
            m_SystemAlarmActions = null;
        } // public TAlarmLogRec()

        // ToString method for debug

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("LanguageID: {0}\r\nAlarmTime: {1}\r\nAlarmState: {2}", LanguageID, AlarmTime, AlarmState);
            sb.AppendFormat("\r\nEventText: {0}\r\nAlarmID: {1}\r\nMeasurementValue: {2}", EventText, AlarmID, MeasurementValue);
            sb.AppendFormat("\r\nCRC: {0}\r\nAlarmType: {1}", CRC, AlarmType);

            switch (AlarmType)
            {
                case eAlarmType.ChannelAlarm:
                    sb.Append("\r\nChannelAlarmSettings:\r\n");
                    if (m_ChannelAlarmSettings != null)
                        sb.Append(m_ChannelAlarmSettings);
                    sb.Append("\r\nLogChannel:\r\n");
                    if (m_LogChannel != null)
                        sb.Append(m_LogChannel);
                    break;
                case eAlarmType.SystemAlarm:
                    sb.AppendFormat("\r\nSystemAlarmType: {0}", SystemAlarmType);
                    sb.Append("\r\nSystemAlarmActions: ");
                    if (m_SystemAlarmActions != null)
                    {
                        for (int i = 0; i < m_SystemAlarmActions.Count; i++)
                        {
                            if (i > 0)
                                sb.Append(", ");
                            sb.Append(m_SystemAlarmActions[i]);
                        }
                    }
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears the old links first. With a null template, or an Invalid AlarmType, the record is
        /// left unlinked. A channel alarm looks up its alarm settings by AlarmID and then the log
        /// channel named by those settings' MeasurementSource. Any lookup failure drops the
        /// original exception and throws a generic message instead.
        /// </summary>
        internal void SetProgramTemplate(TProgramTemplate pt)
        {
            m_ChannelAlarmSettings = null;
            m_LogChannel = null;
            m_SystemAlarmActions = null;

            switch (AlarmType)
            {
                case eAlarmType.ChannelAlarm:
                    if (pt != null)
                    {
                        if (AlarmID > MAX_ALARMID)
                            throw new Exception("Invalid AlarmID");
                        try
                        {
                            m_ChannelAlarmSettings = pt.GetChannelAlarmSettings(AlarmID);
                        }
                        catch
                        {
                            m_ChannelAlarmSettings = null;
                            throw new Exception("Could not read alarm settings from program template");
                        }
                        try
                        {
                            // Needs the settings from the previous step. If those settings are
                            // null, the failure is reported as a log channel read error.
                            m_LogChannel = pt.GetLogChannel((int)m_ChannelAlarmSettings.MeasurementSource);
                        }
                        catch
                        {
                            m_LogChannel = null;
                            throw new Exception("Could not read log channel settings from program template");
                        }
                    }
                    break;
                case eAlarmType.SystemAlarm:
                    if (pt != null)
                    {
                        if (AlarmID > MAX_ALARMID)
                            throw new Exception("Invalid AlarmID");
                        try
                        {
                            // System alarms share one action list from the template, whatever
                            // their AlarmID.
                            m_SystemAlarmActions = pt.SystemAlarms.GetAlarmActions();
                        }
                        catch
                        {
                            m_SystemAlarmActions = null;
                            throw new Exception("Could not read system alarm actions from program template");
                        }
                    }
                    break;
                default:
                    return; // do nothing
            } // switch(AlarmType)
        }

        /// <summary> Based on AlarmID this alarm log record can identify its type</summary>
        public eAlarmType AlarmType
        {
            get
            {
                // For example, AlarmID 7 is a channel alarm, 30 is a system alarm, and 0xFFFF is
                // Invalid.
                if (AlarmID <= 15)
                    return eAlarmType.ChannelAlarm;
                else if (AlarmID <= MAX_ALARMID)
                    return eAlarmType.SystemAlarm;
                else
                    return eAlarmType.Invalid;
            } // get()
        } // AlarmType

        /// <summary> Channel alarm settings read from the program template</summary>
        public TChannelAlarmSettings ChannelAlarmSettings
        {
            get { return m_ChannelAlarmSettings; }
        } // ChannelAlarmSettings

        public TLogChannel LogChannel
        {
            get { return m_LogChannel; }
        } // LogChannel

        public TSystemAlarmSettings.eAlarmType SystemAlarmType
        {
            get
            {
                // System alarm IDs are shifted down by 16. For example, AlarmID 20 gives system
                // alarm type 4.
                if ((AlarmID > 15) && (AlarmID <= MAX_ALARMID))
                    return (TSystemAlarmSettings.eAlarmType) (AlarmID - 16);
                else
                    return TSystemAlarmSettings.eAlarmType.Invalid;
            } // get()
        } // SystemAlarmType

        public IList<eAlarmAction> SystemAlarmActions
        {
            get { return m_SystemAlarmActions; }
        } // SystemAlarmActions

        /// <summary>
        /// The getter sets bit n for each action n. For example, TriggerSample (2) and
        /// SendEmailServer (6) give 4 | 64 = 68. It needs a non-null action list, which only a
        /// system alarm linked to a template has.
        /// </summary>
        public UInt16 SystemAlarmActionFlags
        {
            get
            {
                UInt16 flags = 0;
                foreach (eAlarmAction alarmAction in m_SystemAlarmActions)
                    flags |= (UInt16)(1 << (short)alarmAction);
                return flags;
            } // get()
            set
            {
                // The setter rebuilds the list from the bits of the defined actions (0 to 6).
                // Higher bits are ignored, and it needs an existing list to clear.
                m_SystemAlarmActions.Clear();
                foreach (int actionProps in Enum.GetValues(typeof(eAlarmAction)))
                {
                    if ((value & (1 << actionProps)) != 0)
                        m_SystemAlarmActions.Add((eAlarmAction)actionProps);
                }
            } // set()
        } // SystemAlarmActionFlags
    } // TAlarmLogRec
}
