/*
 * Holds one instrument's program template: port, network, SMS and site settings, log channels,
 * per-port sensor records, flows, alarms and alarm recipients. It converts this data to and from a
 * fixed-offset binary image in format versions 5 to 13, and to and from an XML document.
 * LoadFromStream reads the version byte, rewinds the stream, and passes it to the matching
 * LoadVersionN reader; SaveToStream picks the matching SaveVersionN writer. Every binary image has
 * a 5-byte header with its own CRC, a basic-settings block with an inner CRC, and a
 * program-parameter block, and a template CRC over everything after the header sits in the last
 * two bytes. Format 13 keeps level and velocity units in UnitPreferences while older formats keep
 * them in each device record, so loading an older image copies the units into UnitPreferences and
 * saving an older image copies them back. Clear restores defaults and runs at the start of every
 * load, so any setting an older format lacks keeps its default.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

using Modbus.Garlavia.NBL.NBLTimeZones;
using Modbus.Garlavia.NBL.AlarmLog;
using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.NBL.RPTemplate
{
    /// <summary>
    /// Keeps every setting in collections that the constructor fills once to fixed sizes: 16 log
    /// channels, 4 records of each per-port device type, 4 flow settings and 16 channel alarms. The
    /// binary offsets, the XML number checks and the accessor range checks all rely on these exact
    /// counts.
    /// </summary>
    public class TProgramTemplate
    {
        #region === Constants ===============================================

        /// <summary>
        /// The version that SaveToStream(stream) and the parameterless GetProgramTemplateSize use.
        /// Clear also stamps it into FileVersion, and it is the only format whose image stores
        /// UnitPreferences.
        /// </summary>
        public const byte CurrentTemplateVersion = 13;

        /// <summary>
        /// Bytes 0 to 4 of every image: version, manufacturer ID, instrument ID and a two-byte CRC
        /// of those three. The basic and template CRCs both start at this offset.
        /// </summary>
        private const int HeaderSize = 5;
        /// <summary>
        /// Length of the basic block in formats 5 to 7, counting its own trailing CRC. It spans
        /// bytes 5 to 370; its CRC covers the first 364 bytes and is stored at 369 and 370.
        /// </summary>
        private const int BasicSize_V5 = 366;
        /// <summary>
        /// From format 8 the basic block is one byte longer because the time zone moves into it at
        /// offset 369. Its CRC then covers 365 bytes, 5 to 369, and sits at 370 and 371.
        /// </summary>
        private const int BasicSize_V8 = 367;
        /// <summary>
        /// Formats 9 to 13 have the same basic-block length as format 8; each version's reader and
        /// writer refers to its own constant.
        /// </summary>
        private const int BasicSize_V9 = 367;
        private const int BasicSize_V10 = 367;
        private const int BasicSize_V11 = 367;
        private const int BasicSize_V12 = 367;
        private const int BasicSize_V13 = 367;

        /// <summary>
        /// Program-parameter block lengths, each including the trailing template CRC. Header plus
        /// basic block plus this gives the whole image. For format 5 that is 5 + 366 + 2248 = 2619,
        /// the length LoadVersion5 reads, and the template CRC covers 366 + 2248 - 2 = 2612 bytes
        /// from offset 5, ending just before the CRC at 2617.
        /// </summary>
        private const int ProgParamSizeV5 = 2248;
        private const int ProgParamSizeV6 = 2240;
        private const int ProgParamSizeV7 = 2512;
        private const int ProgParamSizeV8 = 2521;
        private const int ProgParamSizeV9 = 2594;
        private const int ProgParamSizeV10 = 2610;
        private const int ProgParamSizeV11 = 2622;
        /// <summary>
        /// Format 12 is the longest image at 5 + 367 + 2746 = 3118 bytes. Format 13 drops back to 5
        /// + 367 + 2642 = 3014 bytes.
        /// </summary>
        private const int ProgParamSizeV12 = 2746;
        private const int ProgParamSizeV13 = 2642;

        /// <summary>
        /// Number of sensor ports. It sets the size of each per-port list, and PortNum values read
        /// from XML must fall in 1 to 4.
        /// </summary>
        private const byte PortCount = 4;
        /// <summary>
        /// Fixed width of the site ID in the binary images. Longer strings are cut to 16 characters
        /// on save, and shorter ones are padded with zero bytes.
        /// </summary>
        private const byte SiteIDSize = 16;
        /// <summary>
        /// Fixed width of the location text, 30 bytes, handled the same way as the site ID.
        /// </summary>
        private const byte LocationSize = 30;

        /// <summary>
        /// Count of log channel records. Every binary format lays them out as 16 records of 6
        /// bytes, 96 bytes in all, and XML ChanNum values must be 1 to 16.
        /// </summary>
        public const byte LogChannelCount = 16;
        /// <summary>
        /// Count of flow records. Each binary format stores all four back to back, and XML FlowNum
        /// values must be 1 to 4.
        /// </summary>
        public const byte FlowSettingCount = 4;
        /// <summary>
        /// Count of channel alarm records: 14 bytes each in every binary format, 224 bytes in all.
        /// </summary>
        public const byte ChannelAlarmCount = 16;

        #endregion ============================================================


        /// <summary>
        /// Cached en-US culture. The enUS property creates it on first use, and the XML methods use
        /// it when the caller passes no culture.
        /// </summary>
        private System.Globalization.CultureInfo _enUS = null;

        /// <summary>
        /// Backing fields for SiteID and Location; their setters strip trailing NUL characters
        /// before storing.
        /// </summary>
        private string _siteID;
        private string _location;

        /// <summary>
        /// The only character trimmed from the end of SiteID and Location. Decoding a zero-padded
        /// fixed-width field leaves these characters at the end of the string.
        /// </summary>
        private readonly char[] NullTrimParam = new char[1] { (char)0 };

        /// <summary>
        /// The three serial port records live as long as this object. Loads and Clear refill them
        /// in place and never replace them, so references taken through the properties stay
        /// current.
        /// </summary>
        private readonly TPortSettings _RS232PortSettings = new TPortSettings();
        private readonly TPortSettings _ModemPortSettings = new TPortSettings();
        private readonly TPortSettings _USBPortSettings = new TPortSettings();
        private readonly TNetworkSettings _NetworkSettings = new TNetworkSettings();
        private readonly TSMSSettings _SMSSettings = new TSMSSettings();
        /// <summary>
        /// System alarm and recipient records. Every binary format places them just after the
        /// channel alarms, near the end of the image.
        /// </summary>
        private readonly TSystemAlarmSettings _SystemAlarms = new TSystemAlarmSettings();
        private readonly TAlarmRecipients _AlarmRecipients = new TAlarmRecipients();

        //V13 settings
        private UnitPreferenceSettings _unitPreferences = new UnitPreferenceSettings();

        /// <summary>
        /// Lists filled once by the constructor and never resized. This keeps indexing by port,
        /// channel, flow or alarm number valid in every reader and writer.
        /// </summary>
        private readonly List<TLogChannel> _logChannels = new List<TLogChannel>();
        private readonly List<TFloDarSettings> _floDarSettings = new List<TFloDarSettings>();
        private readonly List<TFloTote3Settings> _floTote3Settings = new List<TFloTote3Settings>();
        private readonly List<TAnchoSettings> _anchoSettings = new List<TAnchoSettings>();


        /// <summary>
        /// IM9001 records exist in memory for every format, but only formats 9 to 13 store them.
        /// US9000 records are stored only in formats 12 and 13. On loads of older formats these
        /// records keep the values Clear gave them.
        /// </summary>
        private readonly List<TIM9001Settings> _iM9001Settings = new List<TIM9001Settings>();
        private readonly List<TUS9000Settings> _uS9000Settings = new List<TUS9000Settings>();
        private readonly List<TFlowSettings> _flowSettings = new List<TFlowSettings>();
        private readonly List<TChannelAlarmSettings> _channelAlarms = new List<TChannelAlarmSettings>();

        /// <summary>
        /// Fills every list to its fixed count before calling Clear, because Clear and every reader
        /// index into these lists by position.
        /// </summary>
        public TProgramTemplate()
        {
            int i;
            for (i = 0; i < LogChannelCount; i++)
                _logChannels.Add(new TLogChannel());

            // Adds one record of each device type per port, so all five per-port lists end up with
            // PortCount entries, indexed 0 to 3.
            for (i = 0; i < PortCount; i++)
            {
                _floDarSettings.Add(new TFloDarSettings());
                _floTote3Settings.Add(new TFloTote3Settings());
                _anchoSettings.Add(new TAnchoSettings());
                _iM9001Settings.Add(new TIM9001Settings());
                _uS9000Settings.Add(new TUS9000Settings());
            }

            // Four flow records and sixteen channel alarm records, matching the counts the binary
            // layouts and XML sections expect.
            for (i = 0; i < FlowSettingCount; i++)
                _flowSettings.Add(new TFlowSettings());

            for (i = 0; i < ChannelAlarmCount; i++)
                _channelAlarms.Add(new TChannelAlarmSettings());

            // Brings a new template to the same default state as one that has just been cleared.
            Clear();
        }

        /// <summary>
        /// Restores defaults in place. Scalar properties get fixed values and every child record
        /// runs its own Clear. ManufactureID is not reset here, so it keeps whatever value it had,
        /// while InstrumentID is forced to 38.
        /// </summary>
        public void Clear()
        {
            // Every binary reader compares byte 2 of the image against this value, and every load
            // calls Clear first, so only images with 38 in that byte load.
            this.InstrumentID = 38;
            // A binary load then overwrites this with the image's own version byte. An XML load
            // does not read a version, so the value stays at the current version.
            this.FileVersion = CurrentTemplateVersion;

            this.RS232PortSettings.Clear();
            this.ModemPortSettings.Clear();
            this.USBPortSettings.Clear();

            // Set after the modem port's own Clear, which would otherwise overwrite it. The modem
            // port is the only port given a non-default maximum response time here.
            this.ModemPortSettings.MaxResponseTime = 2000;

            this.NetworkSettings.Clear();
            this.SMSSettings.Clear();

            // Site defaults: empty text fields, zero coordinates and Modbus address 2.
            this.TimeZoneID = TimeZoneID.Mountain_Time;
            this.SiteID = string.Empty;
            this.Location = string.Empty;
            this.GPSLatitude = 0.0f;
            this.GPSLongitude = 0.0f;
            this.ModbusAddress = 2;

            this.TimeZoneID = TimeZoneID.Mountain_Time;

            // All three call intervals start at five minutes. Formats 8 and later do not store the
            // SMS interval, so after such a load it keeps this default.
            this.PrimaryServerCallInterval = eCallInterval.Minutes_5;
            this.SecondaryServerCallInterval = eCallInterval.Minutes_5;
            this.SMSCallInterval = eCallInterval.Minutes_5;

            // Memory defaults to wrap mode and the modem to enabled. Each binary format stores
            // both as single bytes.
            this.MemoryMode = eMemoryMode.Wrap;
            this.ModemDisabled = false;

            // Child records are cleared in place, so references handed out earlier through the
            // read-only collections stay attached to this template.
            foreach (TLogChannel channel in LogChannels)
                channel.Clear();

            for (int i = 0; i < PortCount; i++)
            {
                FloDarSettings[i].Clear();
                FloTote3Settings[i].Clear();
                AnchoSettings[i].Clear();
                IM9001Settings[i].Clear();
                US9000Settings[i].Clear();
            }

            foreach (TFlowSettings flow in FlowSettings)
                flow.Clear();

            foreach (TChannelAlarmSettings alarm in ChannelAlarms)
                alarm.Clear();

            // The alarm-related records are reset so the alarm and action masks that loads apply
            // start from an empty set.
            SystemAlarms.Clear();
            AlarmRecipients.Clear();

            // Defaults for the pacing and rain fields. Format 5 stores no pacing unit, and formats
            // 5 to 8 store no rain totalizer unit, so these defaults survive loads of those
            // formats.
            this.SamplerPacingUnit = TNBLUnits.eNBLUnitID.Gallons;
            this.SamplerPacingFlowSource = 0;
            this.SamplerPacingInterval = 100;
            this.RainTotalizerUnit = TNBLUnits.eNBLUnitID.Inches;

            //V13
            this.UnitPreferences.Clear();

            // Zero until a binary load or save computes a real template CRC.
            TemplateCRC = 0;
        }

        /// <summary>
        /// Builds a readable dump in a fixed order, appending each child record's own ToString
        /// under a heading. Indexes printed here are zero-based, unlike the one-based numbers used
        /// in the XML.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("File Version: {0}", this.FileVersion);
            sb.AppendFormat("\r\nManufacture ID: {0}", this.ManufactureID);
            sb.AppendFormat("\r\nInstrument ID: {0}", this.InstrumentID);

            sb.AppendFormat("\r\n\r\nRS232 Port Settings:\r\n{0}", this.RS232PortSettings);
            sb.AppendFormat("\r\n\r\nModem Port Settings:\r\n{0}", this.ModemPortSettings);
            sb.AppendFormat("\r\n\r\nUSB Port Settings:\r\n{0}", this.USBPortSettings);
            sb.AppendFormat("\r\n\r\nNetwork Settings:\r\n{0}", this.NetworkSettings);
            sb.AppendFormat("\r\n\r\nSMS Settings:\r\n{0}", this.SMSSettings);

            sb.AppendFormat("\r\n\r\nModbus Address: {0}", this.ModbusAddress);
            sb.AppendFormat("\r\nSite ID: {0}", this.SiteID);
            sb.AppendFormat("\r\nLocation: {0}", this.Location);
            sb.AppendFormat("\r\nGPSLatitude: {0}", this.GPSLatitude);
            sb.AppendFormat("\r\nGPSLongitude: {0}", this.GPSLongitude);

            sb.AppendFormat("\r\nTime Zone ID: {0}", this.TimeZoneID);

            sb.AppendFormat("\r\nPrimary Server Call Interval: {0}", this.PrimaryServerCallInterval);
            sb.AppendFormat("\r\nSecondary Server Call Interval: {0}", this.SecondaryServerCallInterval);
            sb.AppendFormat("\r\nSMS Call Interval: {0}", this.SMSCallInterval);

            sb.AppendFormat("\r\nMemory Mode: {0}", this.MemoryMode);
            sb.AppendFormat("\r\nModem Disabled: {0}", this.ModemDisabled);

            sb.AppendFormat("\r\nSamplerPacingUnit: {0}", this.SamplerPacingUnit);
            sb.AppendFormat("\r\nSamplerPacingFlowSource: {0}", this.SamplerPacingFlowSource);
            sb.AppendFormat("\r\nSamplerPacingInterval: {0}", this.SamplerPacingInterval);
            sb.AppendFormat("\r\nRain Totalizer Unit: {0}", this.RainTotalizerUnit);

            //V13
            sb.AppendFormat("\r\nUnit Preferences: {0}", this.UnitPreferences);

            // Loops run to the fixed counts, which match the list sizes set in the constructor, so
            // no index falls outside a list.
            for (int i = 0; i < LogChannelCount; i++)
                sb.AppendFormat("\r\n\r\nLog Channel {0}:\r\n{1}", i, LogChannels[i]);

            for (int i = 0; i < PortCount; i++)
                sb.AppendFormat("\r\n\r\nFlo-Dar Port {0}:\r\n{1}", i, FloDarSettings[i]);

            for (int i = 0; i < PortCount; i++)
                sb.AppendFormat("\r\n\r\nFlo-Tote Port {0}:\r\n{1}", i, FloTote3Settings[i]);

            for (int i = 0; i < PortCount; i++)
                sb.AppendFormat("\r\n\r\nAV9000 Port {0}:\r\n{1}", i, AnchoSettings[i]);

            for (int i = 0; i < PortCount; i++)
                sb.AppendFormat("\r\n\r\nIM9001 Port {0}:\r\n{1}", i, IM9001Settings[i]);

            for (int i = 0; i < PortCount; i++)
                sb.AppendFormat("\r\n\r\nUS9000 Port {0}:\r\n{1}", i, US9000Settings[i]);

            for (int i = 0; i < FlowSettingCount; i++)
                sb.AppendFormat("\r\n\r\nFlow Setting {0}:\r\n{1}", i, FlowSettings[i]);

            for (int i = 0; i < ChannelAlarmCount; i++)
                sb.AppendFormat("\r\n\r\nChannel Alarm {0}:\r\n{1}", i, ChannelAlarms[i]);

            // System alarms and recipients are appended after all per-channel and per-port
            // sections, using their own ToString output.
            sb.AppendFormat("\r\nSystem Alarms:\r\n{0}", SystemAlarms);
            sb.AppendFormat("\r\nAlarm Recipients:\r\n{0}", AlarmRecipients);
            // Printed as four hex digits; for example a CRC of 4660 appears as 0x1234.
            sb.AppendFormat("\r\n\r\nTemplateCRC: 0x{0:X4}", TemplateCRC);

            return sb.ToString();
        }

        /// <summary>
        /// Uses the cached en-US culture, so a value such as 2.5 is written with a dot whatever the
        /// machine's current culture is.
        /// </summary>
        public string GetXMLString()
        {
            return GetXMLString(enUS);
        }

        /// <summary>
        /// Writes the whole template as indented XML in the shape SetXMLString reads: a
        /// SiteParameters root holding one Site element with FileHeader, BasicSettings and
        /// UserParameters children. Enums are written as their numeric codes, booleans as 1 or 0,
        /// and list entries carry one-based numbers. Read the text back with the same culture,
        /// because the culture decides the decimal and group separators.
        /// </summary>
        public string GetXMLString(System.Globalization.CultureInfo cInfo)
        {
            // The chosen culture is the StringWriter's format provider. A StringWriter produces
            // UTF-16 text, so the XML declaration names utf-16.
            using (StringWriter sw = new StringWriter(cInfo))
            {
                using (XmlTextWriter xw = new XmlTextWriter(sw))
                {
                    xw.Formatting = Formatting.Indented;

                    // Passing true makes the declaration say standalone="yes".
                    xw.WriteStartDocument(true);
                    xw.WriteStartElement("SiteParameters");

                    //Site Properties
                    xw.WriteStartElement("Site");

                    //File header
                    xw.WriteStartElement("FileHeader");
                    // FileVersion is written for information only; SetXMLString does not read it
                    // back.
                    xw.WriteAttributeString("FileVersion", this.FileVersion.ToString(cInfo));
                    xw.WriteAttributeString("ManufactureID", this.ManufactureID.ToString(cInfo));
                    xw.WriteAttributeString("InstrumentID", this.InstrumentID.ToString(cInfo));
                    xw.WriteEndElement();

                    //Basic Settings
                    xw.WriteStartElement("BasicSettings");
                    // SiteID is written as a plain attribute with no padding. The 16-character
                    // limit applies only to the binary images.
                    xw.WriteAttributeString("SiteID", this.SiteID);

                    //RS232PortSettings
                    xw.WriteStartElement("RS232PortSettings");
                    // Each port's enums are written as numbers through short or int casts.
                    // SetXMLString reverses this with Convert.ToInt16 or ToInt32 and the same enum
                    // types.
                    xw.WriteAttributeString("Protocol", ((short)this.RS232PortSettings.ProtocolType).ToString(cInfo));
                    xw.WriteAttributeString("Baud", ((int)this.RS232PortSettings.BaudRate).ToString(cInfo));
                    xw.WriteAttributeString("MaxBaud", ((int)this.RS232PortSettings.MaxBaudRate).ToString(cInfo));
                    xw.WriteAttributeString("Parity", ((short)this.RS232PortSettings.Parity).ToString(cInfo));
                    xw.WriteAttributeString("MinResponseTime", this.RS232PortSettings.MinResponseTime.ToString(cInfo));
                    xw.WriteAttributeString("MaxResponseTime", this.RS232PortSettings.MaxResponseTime.ToString(cInfo));
                    xw.WriteAttributeString("EndianOrder", ((short)this.RS232PortSettings.RegisterOrder).ToString(cInfo));
                    xw.WriteEndElement();

                    //ModemPortSettings
                    xw.WriteStartElement("ModemPortSettings");
                    // The modem and USB ports use the same attribute names as the RS232 port under
                    // their own element names, and the reader fills them the same way.
                    xw.WriteAttributeString("Protocol", ((short)this.ModemPortSettings.ProtocolType).ToString(cInfo));
                    xw.WriteAttributeString("Baud", ((int)this.ModemPortSettings.BaudRate).ToString(cInfo));
                    xw.WriteAttributeString("MaxBaud", ((int)this.ModemPortSettings.MaxBaudRate).ToString(cInfo));
                    xw.WriteAttributeString("Parity", ((short)this.ModemPortSettings.Parity).ToString(cInfo));
                    xw.WriteAttributeString("MinResponseTime", this.ModemPortSettings.MinResponseTime.ToString(cInfo));
                    xw.WriteAttributeString("MaxResponseTime", this.ModemPortSettings.MaxResponseTime.ToString(cInfo));
                    xw.WriteAttributeString("EndianOrder", ((short)this.ModemPortSettings.RegisterOrder).ToString(cInfo));
                    xw.WriteEndElement();

                    //USBPortSettings
                    xw.WriteStartElement("USBPortSettings");
                    xw.WriteAttributeString("Protocol", ((short)this.USBPortSettings.ProtocolType).ToString(cInfo));
                    xw.WriteAttributeString("Baud", ((int)this.USBPortSettings.BaudRate).ToString(cInfo));
                    xw.WriteAttributeString("MaxBaud", ((int)this.USBPortSettings.MaxBaudRate).ToString(cInfo));
                    xw.WriteAttributeString("Parity", ((short)this.USBPortSettings.Parity).ToString(cInfo));
                    xw.WriteAttributeString("MinResponseTime", this.USBPortSettings.MinResponseTime.ToString(cInfo));
                    xw.WriteAttributeString("MaxResponseTime", this.USBPortSettings.MaxResponseTime.ToString(cInfo));
                    xw.WriteAttributeString("EndianOrder", ((short)this.USBPortSettings.RegisterOrder).ToString(cInfo));
                    xw.WriteEndElement();

                    //NetworkSettings
                    xw.WriteStartElement("NetworkSettings");
                    // The frequency is written through a byte cast. The reader parses it with
                    // ToInt16, which accepts any byte value.
                    xw.WriteAttributeString("ModemFrequency", ((byte)this.NetworkSettings.ModemFrequency).ToString(cInfo));
                    // The four modem parameter strings go out as P1 to P4 from indexes 0 to 3, the
                    // same mapping SetModemParameterString uses when reading back.
                    xw.WriteAttributeString("P1", this.NetworkSettings.GetModemParameterString(0));
                    xw.WriteAttributeString("P2", this.NetworkSettings.GetModemParameterString(1));
                    xw.WriteAttributeString("P3", this.NetworkSettings.GetModemParameterString(2));
                    xw.WriteAttributeString("P4", this.NetworkSettings.GetModemParameterString(3));
                    xw.WriteAttributeString("ServerIP", this.NetworkSettings.ServerIPAddress);
                    xw.WriteAttributeString("ServerPort", this.NetworkSettings.ServerPortNumber.ToString(cInfo));
                    xw.WriteEndElement();

                    //SMSSettings
                    xw.WriteStartElement("SMSSettings");
                    // Both SMS values are plain strings, written and read back without conversion.
                    xw.WriteAttributeString("ServiceCenterAddress", this.SMSSettings.ServiceCenterAddress);
                    xw.WriteAttributeString("EmailGateway", this.SMSSettings.EmailGateway);
                    xw.WriteEndElement();

                    // Closes BasicSettings. UserParameters is its sibling under Site, not its
                    // child, and that is where SetXMLString looks for it.
                    xw.WriteEndElement();

                    //Program Parameters
                    xw.WriteStartElement("UserParameters");

                    // Location, like SiteID, is written without padding.
                    xw.WriteAttributeString("Location", this.Location);
                    // Floats and doubles are formatted with the given culture. Reading them back
                    // under a culture with a different decimal separator gives different numbers
                    // or fails to parse.
                    xw.WriteAttributeString("GPSLatitude", this.GPSLatitude.ToString(cInfo));
                    xw.WriteAttributeString("GPSLongitude", this.GPSLongitude.ToString(cInfo));
                    xw.WriteAttributeString("ModbusAddress", this.ModbusAddress.ToString(cInfo));
                    // The time zone, call intervals, memory mode and unit codes are all written as
                    // short numbers and cast back to their enums on read.
                    xw.WriteAttributeString("TimeZoneID", ((short)this.TimeZoneID).ToString(cInfo));

                    xw.WriteAttributeString("PrimaryServerCallInterval", ((short)this.PrimaryServerCallInterval).ToString(cInfo));
                    xw.WriteAttributeString("SecondaryServerCallInterval", ((short)this.SecondaryServerCallInterval).ToString(cInfo));
                    xw.WriteAttributeString("SMSCallInterval", ((short)this.SMSCallInterval).ToString(cInfo));

                    xw.WriteAttributeString("MemoryMode", ((short)this.MemoryMode).ToString(cInfo));
                    // Booleans are written as 1 or 0; the reader treats any non-zero number as
                    // true.
                    xw.WriteAttributeString("ModemDisabled", this.ModemDisabled ? "1" : "0");

                    xw.WriteAttributeString("SamplerPacingUnit", ((short)this.SamplerPacingUnit).ToString(cInfo));
                    xw.WriteAttributeString("SamplerPacingFlowSource", this.SamplerPacingFlowSource.ToString(cInfo));
                    // The pacing interval is a double and is written at the culture's default
                    // number format.
                    xw.WriteAttributeString("SamplerPacingInterval", this.SamplerPacingInterval.ToString(cInfo));

                    xw.WriteAttributeString("RainTotalizerUnit", ((short)this.RainTotalizerUnit).ToString(cInfo));

                    //V13 unit preferences
                    xw.WriteStartElement("UnitPreferences");

                    // Each of the four port preference elements holds level, velocity and flow
                    // unit codes. The braces only scope the local variable, so the next port can
                    // reuse the same name.
                    xw.WriteStartElement("Port1UnitPreferences");
                    {
                        PortUnitPreferences portUnitPrefs = UnitPreferences.Port1UnitPreferences;
                        xw.WriteAttributeString("LevelUnitId", ((short)portUnitPrefs.LevelUnitId).ToString(cInfo));
                        xw.WriteAttributeString("VelocityUnitId", ((short)portUnitPrefs.VelocityUnitId).ToString(cInfo));
                        xw.WriteAttributeString("FlowUnitId", ((short)portUnitPrefs.FlowUnitId).ToString(cInfo));
                    }
                    xw.WriteEndElement();

                    xw.WriteStartElement("Port2UnitPreferences");
                    {
                        PortUnitPreferences portUnitPrefs = UnitPreferences.Port2UnitPreferences;
                        xw.WriteAttributeString("LevelUnitId", ((short)portUnitPrefs.LevelUnitId).ToString(cInfo));
                        xw.WriteAttributeString("VelocityUnitId", ((short)portUnitPrefs.VelocityUnitId).ToString(cInfo));
                        xw.WriteAttributeString("FlowUnitId", ((short)portUnitPrefs.FlowUnitId).ToString(cInfo));
                    }
                    xw.WriteEndElement();

                    xw.WriteStartElement("Port3UnitPreferences");
                    {
                        PortUnitPreferences portUnitPrefs = UnitPreferences.Port3UnitPreferences;
                        xw.WriteAttributeString("LevelUnitId", ((short)portUnitPrefs.LevelUnitId).ToString(cInfo));
                        xw.WriteAttributeString("VelocityUnitId", ((short)portUnitPrefs.VelocityUnitId).ToString(cInfo));
                        xw.WriteAttributeString("FlowUnitId", ((short)portUnitPrefs.FlowUnitId).ToString(cInfo));
                    }
                    xw.WriteEndElement();

                    xw.WriteStartElement("Port4UnitPreferences");
                    {
                        PortUnitPreferences portUnitPrefs = UnitPreferences.Port4UnitPreferences;
                        xw.WriteAttributeString("LevelUnitId", ((short)portUnitPrefs.LevelUnitId).ToString(cInfo));
                        xw.WriteAttributeString("VelocityUnitId", ((short)portUnitPrefs.VelocityUnitId).ToString(cInfo));
                        xw.WriteAttributeString("FlowUnitId", ((short)portUnitPrefs.FlowUnitId).ToString(cInfo));
                    }
                    xw.WriteEndElement();

                    // Closes UnitPreferences. The reader looks the element up by name under
                    // UserParameters.
                    xw.WriteEndElement(); //UnitPreferences

                    //Log Channels
                    xw.WriteStartElement("LogChannels");

                    // All 16 channels are written, each tagged with ChanNum i + 1, the one-based
                    // number SetXMLString uses to find the target channel.
                    for (int i = 0; i < LogChannelCount; i++)
                    {
                        // GetLogChannel throws for any index outside 0 to 15, which this loop
                        // never passes.
                        TLogChannel logChannel = GetLogChannel(i);
                        xw.WriteStartElement("LogChannel");
                        xw.WriteAttributeString("ChanNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("DataSourceID", ((short)logChannel.DataSource).ToString(cInfo));
                        xw.WriteAttributeString("SensorTypeID", ((short)logChannel.SensorType).ToString(cInfo));
                        xw.WriteAttributeString("DataParamID", ((short)logChannel.ParameterType).ToString(cInfo));
                        xw.WriteAttributeString("UnitID", ((short)logChannel.Unit).ToString(cInfo));
                        xw.WriteAttributeString("PrimaryInterval", ((short)logChannel.PrimaryInterval).ToString(cInfo));
                        xw.WriteAttributeString("SecondaryInterval", ((short)logChannel.SecondaryInterval).ToString(cInfo));
                        xw.WriteEndElement();
                    }

                    xw.WriteEndElement();

                    //Flo-Dar Ports
                    xw.WriteStartElement("FloDarSettings");
                    // Each Flo-Dar port element holds its main values as attributes, plus
                    // Surcharge and QualityParams child elements that the reader finds by name.
                    for (int i = 0; i < PortCount; i++)
                    {
                        TFloDarSettings port = FloDarSettings[i];
                        xw.WriteStartElement("Port");

                        // Port numbers are written one-based, 1 to 4, and the reader subtracts one
                        // to pick the list entry.
                        xw.WriteAttributeString("PortNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("VelMethod", ((short)port.VelocityMethod).ToString(cInfo));
                        xw.WriteAttributeString("VelMultiplier", port.VelocityMultiplier.ToString(cInfo));
                        xw.WriteAttributeString("USonicSensorType", ((short)port.USonicSensorType).ToString(cInfo));
                        xw.WriteAttributeString("SensorHeight", port.SensorHeight.ToString(cInfo));
                        xw.WriteAttributeString("Sediment", port.Sediment.ToString(cInfo));
                        xw.WriteAttributeString("LevCal", port.LevelCal.ToString(cInfo));
                        xw.WriteAttributeString("MinFFTLimit", port.MinFFTLimit.ToString(cInfo));
                        xw.WriteAttributeString("MaxFFTLimit", port.MaxFFTLimit.ToString(cInfo));

                        // Surcharge settings; boolean flags inside are written as 1 or 0.
                        xw.WriteStartElement("Surcharge");
                        xw.WriteAttributeString("SVSDataSourceID", ((short)port.SVSSource).ToString(cInfo));
                        xw.WriteAttributeString("SVSReversed", port.SVSReversed ? "1" : "0");
                        xw.WriteAttributeString("AutoCalEnabled", port.SurchargeLevelAutoCalEnabled ? "1" : "0");
                        xw.WriteAttributeString("SurchLevCal", port.SurchargeLevelCal.ToString(cInfo));
                        xw.WriteAttributeString("StabilityVariance", port.AutoCalStabilityVariance.ToString(cInfo));
                        xw.WriteAttributeString("TriggerCount", port.AutoCalTriggerCount.ToString(cInfo));
                        xw.WriteAttributeString("AutoCalMin", port.AutoCalRangeMin.ToString(cInfo));
                        xw.WriteAttributeString("AutoCalMax", port.AutoCalRangeMax.ToString(cInfo));
                        xw.WriteAttributeString("DistTurnOn", port.DistanceTurnOn.ToString(cInfo));
                        xw.WriteAttributeString("DistSwitchOver", port.DistanceSwitchOver.ToString(cInfo));
                        xw.WriteAttributeString("SurchLevTrigger", port.SurchargeLevelTrigger.ToString(cInfo));
                        xw.WriteAttributeString("CondTrigger", port.ConductivityTrigger.ToString(cInfo));
                        xw.WriteAttributeString("SurchVelMultiplier", port.SurchargeVelocityMultiplier.ToString(cInfo));
                        xw.WriteEndElement();

                        // Quality parameters, including the median filter sizes that the reader
                        // parses as bytes.
                        xw.WriteStartElement("QualityParams");
                        xw.WriteAttributeString("PMR1Min", port.PMR1Minimum.ToString(cInfo));
                        xw.WriteAttributeString("PMR1Max", port.PMR1Maximum.ToString(cInfo));
                        xw.WriteAttributeString("NOS1Min", port.NOS1Minimum.ToString(cInfo));
                        xw.WriteAttributeString("NOS1Max", port.NOS1Maximum.ToString(cInfo));
                        xw.WriteAttributeString("PMR2Min", port.PMR2Minimum.ToString(cInfo));
                        xw.WriteAttributeString("PMR2Max", port.PMR2Maximum.ToString(cInfo));
                        xw.WriteAttributeString("NOS2Min", port.NOS2Minimum.ToString(cInfo));
                        xw.WriteAttributeString("NOS2Max", port.NOS2Maximum.ToString(cInfo));
                        xw.WriteAttributeString("NOH", port.NOH.ToString(cInfo));
                        xw.WriteAttributeString("NOL", port.NOL.ToString(cInfo));
                        xw.WriteAttributeString("MedianVSize", port.MedianFilterVelocitySize.ToString(cInfo));
                        xw.WriteAttributeString("MedianLSize", port.MedianFilterLevelSize.ToString(cInfo));
                        xw.WriteAttributeString("MinVelCutout", port.MinVelocityCutout.ToString(cInfo));
                        xw.WriteAttributeString("MaxVelCutout", port.MaxVelocityCutout.ToString(cInfo));
                        xw.WriteAttributeString("LowLevCutout", port.LowLevelCutout.ToString(cInfo));
                        xw.WriteAttributeString("SubstituteVelocity", port.SubstituteVelocity.ToString(cInfo));
                        xw.WriteEndElement();

                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    //Flo-Tote 3 Ports
                    xw.WriteStartElement("FloTote3Settings");
                    // Each Flo-Tote port element holds its main values as attributes and its
                    // quality limits in a QualityParams child.
                    for (int i = 0; i < PortCount; i++)
                    {
                        TFloTote3Settings port = FloTote3Settings[i];
                        xw.WriteStartElement("Port");

                        xw.WriteAttributeString("PortNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("SampleCount", port.SampleCount.ToString(cInfo));
                        xw.WriteAttributeString("SiteCoeff", port.SiteCoefficient.ToString(cInfo));
                        xw.WriteAttributeString("LevOffset", port.LevelOffset.ToString(cInfo));
                        xw.WriteAttributeString("LevCalibration", port.LevelCalibration.ToString(cInfo));
                        xw.WriteAttributeString("Sediment", port.Sediment.ToString(cInfo));

                        xw.WriteStartElement("QualityParams");
                        xw.WriteAttributeString("LowLevCutout", port.LowLevelCutout.ToString(cInfo));
                        xw.WriteAttributeString("BadVelMin", port.BadVelocityRangeMin.ToString(cInfo));
                        xw.WriteAttributeString("BadVelMax", port.BadVelocityRangeMax.ToString(cInfo));
                        xw.WriteAttributeString("SubstituteVelocity", port.SubstituteVelocity.ToString(cInfo));
                        xw.WriteAttributeString("MedianVSize", port.MedianFilterVelocitySize.ToString(cInfo));
                        xw.WriteAttributeString("MedianLSize", port.MedianFilterLevelSize.ToString(cInfo));
                        xw.WriteEndElement();

                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    //Ancho Sonic Ports
                    xw.WriteStartElement("AnchoSettings");
                    // Each Ancho port writes all of its values as flat attributes on one Port
                    // element, with no child elements.
                    for (int i = 0; i < PortCount; i++)
                    {
                        TAnchoSettings port = AnchoSettings[i];
                        xw.WriteStartElement("Port");

                        xw.WriteAttributeString("PortNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("LowLevCutout", port.LowLevelCutout.ToString(cInfo));
                        xw.WriteAttributeString("SubstituteVelocity", port.SubstituteVelocity.ToString(cInfo));
                        xw.WriteAttributeString("UserOptions", port.UserOptions.ToString(cInfo));
                        xw.WriteAttributeString("SiteMultiplier", port.SiteMultiplier.ToString(cInfo));
                        xw.WriteAttributeString("Sediment", port.Sediment.ToString(cInfo));
                        xw.WriteAttributeString("SensorOffset", port.SensorOffset.ToString(cInfo));
                        xw.WriteAttributeString("LevCalibration", port.LevelCalibration.ToString(cInfo));
                        // OptionsFlag is read back with ToUInt32, so it must fit in an unsigned
                        // 32-bit value.
                        xw.WriteAttributeString("OptionsFlag", port.OptionsFlag.ToString(cInfo));
                        xw.WriteAttributeString("Salinity", port.Salinity.ToString(cInfo));
                        xw.WriteAttributeString("FFTAverageCountScale3", port.FFTAverageCountScale3.ToString(cInfo));
                        xw.WriteAttributeString("FFTAverageCountScale4", port.FFTAverageCountScale4.ToString(cInfo));
                        xw.WriteAttributeString("FFTAverageCountScale5", port.FFTAverageCountScale5.ToString(cInfo));
                        xw.WriteAttributeString("ThresholdingMarginScale3", port.ThresholdingMarginScale3.ToString(cInfo));
                        xw.WriteAttributeString("ThresholdingMarginScale4", port.ThresholdingMarginScale4.ToString(cInfo));
                        xw.WriteAttributeString("ThresholdingMarginScale5", port.ThresholdingMarginScale5.ToString(cInfo));
                        // VelocityHeadroom is read back with ToSByte, so its text must be in -128
                        // to 127.
                        xw.WriteAttributeString("VelocityHeadroom", port.VelocityHeadroom.ToString(cInfo));
                        xw.WriteAttributeString("MedianFilterSizeLevel", port.MedianFilterSizeLevel.ToString(cInfo));
                        xw.WriteAttributeString("MedianFilterSizeVelocity", port.MedianFilterSizeVelocity.ToString(cInfo));
                        xw.WriteAttributeString("LevelAverages", port.LevelAverages.ToString(cInfo));
                        xw.WriteAttributeString("RepeatCount", port.RepeatCount.ToString(cInfo));
                        xw.WriteAttributeString("DelayTime", port.DelayTime.ToString(cInfo));
                        xw.WriteAttributeString("DopplerMinVel", port.DopplerMinVel.ToString(cInfo));
                        xw.WriteAttributeString("DopplerMaxVel", port.DopplerMaxVel.ToString(cInfo));
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    //IM9001 Port Parameters
                    xw.WriteStartElement("IM9001Settings");
                    // IM9001 ports carry only a Modbus address and a baud rate.
                    for (int i = 0; i < PortCount; i++)
                    {
                        TIM9001Settings port = IM9001Settings[i];
                        xw.WriteStartElement("Port");

                        xw.WriteAttributeString("PortNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("ModbusAddr", port.ModbusAddress.ToString(cInfo));
                        xw.WriteAttributeString("BaudRate", port.BaudRate.ToString(cInfo));
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    //US9000 Ports
                    xw.WriteStartElement("US9000Settings");
                    // US9000 ports write their enum fields (sensor, median filter level, gain
                    // profile) as short codes and their other values directly.
                    for (int i = 0; i < PortCount; i++)
                    {
                        TUS9000Settings port = US9000Settings[i];
                        xw.WriteStartElement("Port");

                        xw.WriteAttributeString("PortNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("SensorType", ((short)port.Sensor).ToString(cInfo));
                        xw.WriteAttributeString("Sediment", port.Sediment.ToString(cInfo));
                        xw.WriteAttributeString("LevelOffset", port.LevelOffset.ToString(cInfo));

                        xw.WriteAttributeString("MedianFilterLevel", ((short)port.MedianFilterLevel).ToString(cInfo));
                        xw.WriteAttributeString("InputRejectionFilterSize", port.InputRejectionFilterSize.ToString(cInfo));
                        xw.WriteAttributeString("InputRejectionFilterUpperSize", port.InputRejectionFilterUpperSize.ToString(cInfo));
                        xw.WriteAttributeString("InputRejectionFilterLowerSize", port.InputRejectionFilterLowerSize.ToString(cInfo));

                        xw.WriteAttributeString("NumberOfHolds", port.NumberOfHolds.ToString(cInfo));
                        xw.WriteAttributeString("ZeroLevelDistance", port.ZeroLevelDistance.ToString(cInfo));
                        xw.WriteAttributeString("SampleRate", port.SampleRate.ToString(cInfo));
                        xw.WriteAttributeString("MinimumDistance", port.MinimumDistance.ToString(cInfo));
                        xw.WriteAttributeString("MaximumDistance", port.MaximumDistance.ToString(cInfo));

                        xw.WriteAttributeString("GainProfile", ((short)port.GainProfile).ToString(cInfo));

                        xw.WriteAttributeString("TransmitPower", port.TransmitPower.ToString(cInfo));
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    //Flows
                    xw.WriteStartElement("FlowSettings");
                    // Each Flow element holds its scalar values, an Arguments list and two fixed
                    // 60-record tables.
                    for (int i = 0; i < FlowSettingCount; i++)
                    {
                        TFlowSettings flow = FlowSettings[i];
                        xw.WriteStartElement("Flow");

                        // Flow numbers run from 1 to 4 in the XML.
                        xw.WriteAttributeString("FlowNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("VelocityInputSource", ((short)flow.VelocityInputSource).ToString(cInfo));
                        xw.WriteAttributeString("PrimaryDeviceID", ((short)flow.PrimaryDeviceID).ToString(cInfo));
                        xw.WriteAttributeString("TotalizerUnit", ((short)flow.TotalizerUnit).ToString(cInfo));
                        xw.WriteAttributeString("MaxLevel", flow.MaxLevel.ToString(cInfo));

                        xw.WriteStartElement("Arguments");
                        // Writes every argument the flow record reports, numbered from 1. The
                        // reader skips ArgNum values above the flow's ArgumentCount.
                        for (int k = 0; k < flow.ArgumentCount; k++)
                        {
                            TFlowSettings.TPrimaryDeviceArgument arg = flow.GetArgument(k);

                            xw.WriteStartElement("Argument");
                            xw.WriteAttributeString("ArgNum", ((short)(k + 1)).ToString(cInfo));
                            xw.WriteAttributeString("Value", arg.Argument.ToString(cInfo));
                            xw.WriteEndElement();
                        }
                        xw.WriteEndElement();

                        xw.WriteStartElement("LevelAreaTable");
                        // The level-area table always has 60 records so the XML shape stays fixed.
                        // Real values are written only for a level-and-area device, and every other
                        // device gets zeros. The reader also fills this table only when the device
                        // is level-and-area.
                        for (int k = 0; k < 60; k++)
                        {
                            xw.WriteStartElement("Record");
                            xw.WriteAttributeString("RecNum", ((short)(k + 1)).ToString(cInfo));
                            // For this device, table column 0 holds the area and column 1 the
                            // velocity multiplier; the reader puts them back in the same columns.
                            if (flow.PrimaryDeviceID == PrimaryDeviceType.AreaVelocityLevelArea)
                            {
                                xw.WriteAttributeString("Area", flow.GetTableValue(0, k).ToString(cInfo));
                                xw.WriteAttributeString("VMult", flow.GetTableValue(1, k).ToString(cInfo));
                            }
                            else
                            {
                                xw.WriteAttributeString("Area", 0.0f.ToString(cInfo));
                                xw.WriteAttributeString("VMult", 0.0f.ToString(cInfo));
                            }
                            xw.WriteEndElement();
                        }
                        xw.WriteEndElement();

                        xw.WriteStartElement("HeadFlowTable");
                        // The head-flow table also always has 60 records. Only a head-flow device keeps
                        // real flow rates, stored in table column 0.
                        for (int k = 0; k < 60; k++)
                        {
                            xw.WriteStartElement("Record");
                            xw.WriteAttributeString("RecNum", ((short)(k + 1)).ToString(cInfo));
                            xw.WriteAttributeString("FlowRate", flow.PrimaryDeviceID != PrimaryDeviceType.HeadFlow ? 0.0f.ToString(cInfo) : flow.GetTableValue(0, k).ToString(cInfo));
                            xw.WriteEndElement();
                        }
                        xw.WriteEndElement();

                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    //Channel Alarms
                    xw.WriteStartElement("ChAlarms");
                    // Sixteen alarm elements are written, numbered from 1.
                    for (int i = 0; i < ChannelAlarmCount; i++)
                    {
                        TChannelAlarmSettings alarm = ChannelAlarms[i];
                        xw.WriteStartElement("ChAlarm");

                        xw.WriteAttributeString("AlarmNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("Enabled", alarm.Enabled ? "1" : "0");
                        // Measurement source and trigger type are written through byte casts. The
                        // reader casts the trigger type back through sbyte, so a stored 255
                        // returns as -1, which is what a byte cast makes of a -1 trigger type.
                        xw.WriteAttributeString("MeasSrc", ((byte)alarm.MeasurementSource).ToString(cInfo));
                        xw.WriteAttributeString("TrigType", ((byte)alarm.TriggerType).ToString(cInfo));
                        xw.WriteAttributeString("TrigVal", alarm.TriggerValue.ToString(cInfo));
                        xw.WriteAttributeString("DBand", alarm.Deadband.ToString(cInfo));
                        // TimePeriod is read back as a byte, so the value must be 0 to 255.
                        xw.WriteAttributeString("TimePeriod", alarm.TimePeriodMinutes.ToString(cInfo));

                        // Packs the alarm's actions into a 16-bit mask with bit n set for action
                        // value n; for example, actions 0 and 2 give 1 | 4 = 5. Only action values
                        // 0 to 15 fit in this mask.
                        UInt16 actions = 0;
                        foreach (TAlarmLogRec.eAlarmAction action in alarm.GetAlarmActions())
                            actions |= (UInt16)(((UInt16)1) << (short)action);
                        xw.WriteAttributeString("Actions", actions.ToString(cInfo));
                        xw.WriteEndElement();
                    }

                    xw.WriteEndElement();


                    //System Alarms
                    xw.WriteStartElement("SysAlarms");
                    // System alarm types use a 32-bit mask built the same way. Negative type
                    // values are left out here and skipped again on read.
                    UInt32 _types = 0;
                    foreach (TSystemAlarmSettings.eAlarmType type in SystemAlarms.GetAlarms())
                        if ((int)type >= 0)
                            _types |= (UInt32)(((UInt32)1) << (int)type);
                    xw.WriteAttributeString("ATypes", _types.ToString(cInfo));

                    // System alarm actions use the same 16-bit mask layout as the channel alarm
                    // actions.
                    UInt16 _actions = 0;
                    foreach (TAlarmLogRec.eAlarmAction action in SystemAlarms.GetAlarmActions())
                        _actions |= (UInt16)(((UInt16)1) << (short)action);
                    xw.WriteAttributeString("AActions", _actions.ToString(cInfo));
                    xw.WriteEndElement();


                    //Recipient Emails
                    xw.WriteStartElement("EmailRecipients");
                    // Exactly five email slots are written, numbered 1 to 5, the range
                    // SetXMLString accepts.
                    for (int i = 0; i < 5; i++)
                    {
                        xw.WriteStartElement("Email");
                        xw.WriteAttributeString("EmailNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("Data", AlarmRecipients.GetEmailRecipient(i));
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();


                    //Recipient Mobiles
                    xw.WriteStartElement("MobileRecipients");
                    // Five mobile slots, written and read the same way as the email slots.
                    for (int i = 0; i < 5; i++)
                    {
                        xw.WriteStartElement("Mobile");
                        xw.WriteAttributeString("MobileNum", ((short)(i + 1)).ToString(cInfo));
                        xw.WriteAttributeString("Data", AlarmRecipients.GetMobileRecipient(i));
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    // Closes UserParameters; the next two calls close Site and the SiteParameters
                    // root.
                    xw.WriteEndElement();

                    xw.WriteEndElement();

                    xw.WriteEndElement();

                    xw.WriteEndDocument();

                    // Flushes the XML writer into the StringWriter so the returned text is
                    // complete.
                    xw.Flush();

                    return sw.ToString();
                }
            }

        }

        /// <summary>
        /// Reads XML produced by GetXMLString using the cached en-US culture.
        /// </summary>
        public void SetXMLString(string xmlString)
        {
            SetXMLString(enUS, xmlString);
        }

        /// <summary>
        /// Replaces the template from XML in the shape GetXMLString writes. Clear runs first, so
        /// anything the document leaves out keeps its default. Sections are found by element name.
        /// In list sections each child is cast to XmlElement and picks its target by a one-based
        /// number; out-of-range numbers are skipped. Nothing is caught: malformed XML, a missing
        /// section, or a missing or unparsable attribute throws, and by then Clear has wiped the
        /// old values and some sections may already be filled.
        /// </summary>
        public void SetXMLString(System.Globalization.CultureInfo cInfo, string xmlString)
        {
            Clear();

            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources the document refers to are not fetched during
            // loading.
            doc.XmlResolver = null;
            // LoadXml drops insignificant whitespace by default, so the indentation GetXMLString
            // writes does not show up as child nodes in the loops below.
            doc.LoadXml(xmlString);

            if ((doc == null) || (doc.DocumentElement == null))
                throw new InvalidOperationException("XML data is invalid.");

            // Takes the root's first child as the Site element. This depends on Site being the
            // first node under the root.
            XmlNode site = doc.DocumentElement.FirstChild;

            Int16 index;
            XmlElement child;

            //Basic 
            XmlElement fileHeader = site["FileHeader"];
            // Only the manufacturer and instrument IDs are read from FileHeader. FileVersion stays
            // at the current version set by Clear.
            this.ManufactureID = Convert.ToSByte(fileHeader.GetAttribute("ManufactureID"), cInfo);
            this.InstrumentID = Convert.ToByte(fileHeader.GetAttribute("InstrumentID"), cInfo);

            XmlElement basicSettings = site["BasicSettings"];

            // SiteID passes through its setter, which trims trailing NUL characters; GetAttribute
            // gives an empty string rather than null when the attribute is absent.
            this.SiteID = basicSettings.GetAttribute("SiteID");

            XmlElement node1 = basicSettings["RS232PortSettings"];
            // Port values are parsed with the same integer widths GetXMLString used and cast to
            // their enums. Nothing checks them against the enum's defined members.
            this.RS232PortSettings.ProtocolType = (eCommProtocol)Convert.ToInt16(node1.GetAttribute("Protocol"), cInfo);
            this.RS232PortSettings.BaudRate = (eCommBaudRate)Convert.ToInt32(node1.GetAttribute("Baud"), cInfo);
            this.RS232PortSettings.MaxBaudRate = (eCommBaudRate)Convert.ToInt32(node1.GetAttribute("MaxBaud"), cInfo);
            this.RS232PortSettings.Parity = (eCommParity)Convert.ToInt16(node1.GetAttribute("Parity"), cInfo);
            this.RS232PortSettings.MinResponseTime = Convert.ToUInt16(node1.GetAttribute("MinResponseTime"), cInfo);
            this.RS232PortSettings.MaxResponseTime = Convert.ToUInt16(node1.GetAttribute("MaxResponseTime"), cInfo);
            this.RS232PortSettings.RegisterOrder = (eRegisterOrder)Convert.ToInt16(node1.GetAttribute("EndianOrder"), cInfo);

            // The modem and USB ports repeat the RS232 conversions on their own elements.
            node1 = basicSettings["ModemPortSettings"];
            this.ModemPortSettings.ProtocolType = (eCommProtocol)Convert.ToInt16(node1.GetAttribute("Protocol"), cInfo);
            this.ModemPortSettings.BaudRate = (eCommBaudRate)Convert.ToInt32(node1.GetAttribute("Baud"), cInfo);
            this.ModemPortSettings.MaxBaudRate = (eCommBaudRate)Convert.ToInt32(node1.GetAttribute("MaxBaud"), cInfo);
            this.ModemPortSettings.Parity = (eCommParity)Convert.ToInt16(node1.GetAttribute("Parity"), cInfo);
            this.ModemPortSettings.MinResponseTime = Convert.ToUInt16(node1.GetAttribute("MinResponseTime"), cInfo);
            this.ModemPortSettings.MaxResponseTime = Convert.ToUInt16(node1.GetAttribute("MaxResponseTime"), cInfo);
            this.ModemPortSettings.RegisterOrder = (eRegisterOrder)Convert.ToInt16(node1.GetAttribute("EndianOrder"), cInfo);

            node1 = basicSettings["USBPortSettings"];
            this.USBPortSettings.ProtocolType = (eCommProtocol)Convert.ToInt16(node1.GetAttribute("Protocol"), cInfo);
            this.USBPortSettings.BaudRate = (eCommBaudRate)Convert.ToInt32(node1.GetAttribute("Baud"), cInfo);
            this.USBPortSettings.MaxBaudRate = (eCommBaudRate)Convert.ToInt32(node1.GetAttribute("MaxBaud"), cInfo);
            this.USBPortSettings.Parity = (eCommParity)Convert.ToInt16(node1.GetAttribute("Parity"), cInfo);
            this.USBPortSettings.MinResponseTime = Convert.ToUInt16(node1.GetAttribute("MinResponseTime"), cInfo);
            this.USBPortSettings.MaxResponseTime = Convert.ToUInt16(node1.GetAttribute("MaxResponseTime"), cInfo);
            this.USBPortSettings.RegisterOrder = (eRegisterOrder)Convert.ToInt16(node1.GetAttribute("EndianOrder"), cInfo);

            node1 = basicSettings["NetworkSettings"];
            // Modem parameter strings P1 to P4 go back into indexes 0 to 3.
            this.NetworkSettings.ModemFrequency = (TNetworkSettings.eFrequencyID)Convert.ToInt16(node1.GetAttribute("ModemFrequency"), cInfo);
            this.NetworkSettings.SetModemParameterString(0, node1.GetAttribute("P1"));
            this.NetworkSettings.SetModemParameterString(1, node1.GetAttribute("P2"));
            this.NetworkSettings.SetModemParameterString(2, node1.GetAttribute("P3"));
            this.NetworkSettings.SetModemParameterString(3, node1.GetAttribute("P4"));
            this.NetworkSettings.ServerIPAddress = node1.GetAttribute("ServerIP");
            this.NetworkSettings.ServerPortNumber = Convert.ToUInt16(node1.GetAttribute("ServerPort"), cInfo);

            node1 = basicSettings["SMSSettings"];
            this.SMSSettings.ServiceCenterAddress = node1.GetAttribute("ServiceCenterAddress");
            this.SMSSettings.EmailGateway = node1.GetAttribute("EmailGateway");

            //V5 parameters
            XmlElement programParameters = site["UserParameters"];

            // UserParameters holds the program-level values and every list section read below.
            this.Location = programParameters.GetAttribute("Location");
            this.GPSLatitude = Convert.ToSingle(programParameters.GetAttribute("GPSLatitude"), cInfo);
            this.GPSLongitude = Convert.ToSingle(programParameters.GetAttribute("GPSLongitude"), cInfo);
            this.ModbusAddress = Convert.ToByte(programParameters.GetAttribute("ModbusAddress"), cInfo);
            // Time zone, call intervals and memory mode are parsed as Int16 and cast straight to
            // their enums.
            this.TimeZoneID = (TimeZoneID)Convert.ToInt16(programParameters.GetAttribute("TimeZoneID"), cInfo);

            this.PrimaryServerCallInterval = (eCallInterval)Convert.ToInt16(programParameters.GetAttribute("PrimaryServerCallInterval"), cInfo);
            this.SecondaryServerCallInterval = (eCallInterval)Convert.ToInt16(programParameters.GetAttribute("SecondaryServerCallInterval"), cInfo);
            this.SMSCallInterval = (eCallInterval)Convert.ToInt16(programParameters.GetAttribute("SMSCallInterval"), cInfo);

            this.MemoryMode = (eMemoryMode)Convert.ToInt16(programParameters.GetAttribute("MemoryMode"), cInfo);
            // Any non-zero number counts as true.
            this.ModemDisabled = Convert.ToInt16(programParameters.GetAttribute("ModemDisabled"), cInfo) != 0;

            this.SamplerPacingFlowSource = Convert.ToByte(programParameters.GetAttribute("SamplerPacingFlowSource"), cInfo);
            this.SamplerPacingInterval = Convert.ToDouble(programParameters.GetAttribute("SamplerPacingInterval"), cInfo);
            this.SamplerPacingUnit = (TNBLUnits.eNBLUnitID)Convert.ToInt16(programParameters.GetAttribute("SamplerPacingUnit"), cInfo);

            this.RainTotalizerUnit = (TNBLUnits.eNBLUnitID)Convert.ToInt16(programParameters.GetAttribute("RainTotalizerUnit"), cInfo);

            //V13 unit preferences
            XmlElement unitPreferences = programParameters["UnitPreferences"];
            {
                // Each port's preference object is changed in place through the reference
                // UnitPreferences returns, so no assignment back is needed.
                XmlElement port1 = unitPreferences["Port1UnitPreferences"];
                PortUnitPreferences portPrefs = UnitPreferences.Port1UnitPreferences;
                portPrefs.LevelUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port1.GetAttribute("LevelUnitId"), cInfo);
                portPrefs.VelocityUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port1.GetAttribute("VelocityUnitId"), cInfo);
                portPrefs.FlowUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port1.GetAttribute("FlowUnitId"), cInfo);
            }

            {
                XmlElement port2 = unitPreferences["Port2UnitPreferences"];
                PortUnitPreferences portPrefs = UnitPreferences.Port2UnitPreferences;
                portPrefs.LevelUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port2.GetAttribute("LevelUnitId"), cInfo);
                portPrefs.VelocityUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port2.GetAttribute("VelocityUnitId"), cInfo);
                portPrefs.FlowUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port2.GetAttribute("FlowUnitId"), cInfo);
            }

            {
                XmlElement port3 = unitPreferences["Port3UnitPreferences"];
                PortUnitPreferences portPrefs = UnitPreferences.Port3UnitPreferences;
                portPrefs.LevelUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port3.GetAttribute("LevelUnitId"), cInfo);
                portPrefs.VelocityUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port3.GetAttribute("VelocityUnitId"), cInfo);
                portPrefs.FlowUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port3.GetAttribute("FlowUnitId"), cInfo);
            }

            {
                XmlElement port4 = unitPreferences["Port4UnitPreferences"];
                PortUnitPreferences portPrefs = UnitPreferences.Port4UnitPreferences;
                portPrefs.LevelUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port4.GetAttribute("LevelUnitId"), cInfo);
                portPrefs.VelocityUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port4.GetAttribute("VelocityUnitId"), cInfo);
                portPrefs.FlowUnitId = (TNBLUnits.eNBLUnitID)Convert.ToInt16(port4.GetAttribute("FlowUnitId"), cInfo);
            }


            // Each LogChannel element picks its target by ChanNum 1 to 16 and sets all six of its
            // fields. If a number repeats, the later element overwrites the earlier one.
            XmlElement logChannels = programParameters["LogChannels"];
            for (int i = 0; i < logChannels.ChildNodes.Count; i++)
            {
                // Every node in the section is cast to XmlElement, so the section must contain
                // only elements.
                child = (XmlElement)logChannels.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("ChanNum"), cInfo);
                if ((index > 0) && (index <= LogChannelCount))
                {
                    LogChannels[index - 1].DataSource = (TNBLDataSource.eDataSourceID)Convert.ToInt16(child.GetAttribute("DataSourceID"), cInfo);
                    LogChannels[index - 1].SensorType = (TNBLSensorTypes.eSensorTypeID)Convert.ToInt16(child.GetAttribute("SensorTypeID"), cInfo);
                    LogChannels[index - 1].ParameterType = (TNBLDataParamTypes.eDataParamID)Convert.ToInt16(child.GetAttribute("DataParamID"), cInfo);
                    LogChannels[index - 1].Unit = (TNBLUnits.eNBLUnitID)Convert.ToInt16(child.GetAttribute("UnitID"), cInfo);
                    LogChannels[index - 1].PrimaryInterval = (eLoggingInterval)Convert.ToInt16(child.GetAttribute("PrimaryInterval"), cInfo);
                    LogChannels[index - 1].SecondaryInterval = (eLoggingInterval)Convert.ToInt16(child.GetAttribute("SecondaryInterval"), cInfo);
                }
            }

            // Flo-Dar ports are matched by PortNum 1 to 4. Each matched port is cleared before
            // filling, so a repeated PortNum fully replaces the earlier entry.
            XmlElement floDarSettings = programParameters["FloDarSettings"];
            for (int i = 0; i < floDarSettings.ChildNodes.Count; i++)
            {
                child = (XmlElement)floDarSettings.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("PortNum"), cInfo);
                if ((index > 0) && (index <= PortCount))
                {
                    TFloDarSettings floDar = FloDarSettings[index - 1];

                    // Clearing first means any field this reader does not set returns to its
                    // default rather than carrying a value from an earlier entry.
                    floDar.Clear();
                    floDar.VelocityMethod = (eFloDarVelocityMethod)Convert.ToInt16(child.GetAttribute("VelMethod"), cInfo);
                    floDar.VelocityMultiplier = Convert.ToSingle(child.GetAttribute("VelMultiplier"), cInfo);
                    floDar.USonicSensorType = (eFloDarUSonicType)Convert.ToInt16(child.GetAttribute("USonicSensorType"), cInfo);
                    floDar.SensorHeight = Convert.ToSingle(child.GetAttribute("SensorHeight"), cInfo);
                    floDar.Sediment = Convert.ToSingle(child.GetAttribute("Sediment"), cInfo);
                    floDar.LevelCal = Convert.ToSingle(child.GetAttribute("LevCal"), cInfo);
                    floDar.MinFFTLimit = Convert.ToSingle(child.GetAttribute("MinFFTLimit"), cInfo);
                    floDar.MaxFFTLimit = Convert.ToSingle(child.GetAttribute("MaxFFTLimit"), cInfo);

                    // Surcharge values come from the Surcharge child. If that child is missing,
                    // the next attribute read fails on a null element.
                    XmlElement sub = child["Surcharge"];
                    floDar.SVSSource = (TNBLDataSource.eDataSourceID)Convert.ToInt16(sub.GetAttribute("SVSDataSourceID"), cInfo);
                    floDar.SVSReversed = Convert.ToInt16(sub.GetAttribute("SVSReversed"), cInfo) != 0;
                    floDar.SurchargeLevelAutoCalEnabled = Convert.ToInt16(sub.GetAttribute("AutoCalEnabled"), cInfo) != 0;
                    floDar.SurchargeLevelCal = Convert.ToSingle(sub.GetAttribute("SurchLevCal"), cInfo);
                    floDar.AutoCalStabilityVariance = Convert.ToSingle(sub.GetAttribute("StabilityVariance"), cInfo);
                    // TriggerCount is a byte, so its text must be 0 to 255.
                    floDar.AutoCalTriggerCount = Convert.ToByte(sub.GetAttribute("TriggerCount"), cInfo);
                    floDar.AutoCalRangeMin = Convert.ToSingle(sub.GetAttribute("AutoCalMin"), cInfo);
                    floDar.AutoCalRangeMax = Convert.ToSingle(sub.GetAttribute("AutoCalMax"), cInfo);
                    floDar.DistanceTurnOn = Convert.ToSingle(sub.GetAttribute("DistTurnOn"), cInfo);
                    floDar.DistanceSwitchOver = Convert.ToSingle(sub.GetAttribute("DistSwitchOver"), cInfo);
                    floDar.SurchargeLevelTrigger = Convert.ToSingle(sub.GetAttribute("SurchLevTrigger"), cInfo);
                    floDar.ConductivityTrigger = Convert.ToSingle(sub.GetAttribute("CondTrigger"), cInfo);
                    floDar.SurchargeVelocityMultiplier = Convert.ToSingle(sub.GetAttribute("SurchVelMultiplier"), cInfo);

                    // Quality parameters come from the QualityParams child, in the same widths
                    // GetXMLString wrote.
                    sub = child["QualityParams"];
                    floDar.PMR1Minimum = Convert.ToSingle(sub.GetAttribute("PMR1Min"), cInfo);
                    floDar.PMR1Maximum = Convert.ToSingle(sub.GetAttribute("PMR1Max"), cInfo);
                    floDar.NOS1Minimum = Convert.ToSingle(sub.GetAttribute("NOS1Min"), cInfo);
                    floDar.NOS1Maximum = Convert.ToSingle(sub.GetAttribute("NOS1Max"), cInfo);
                    floDar.PMR2Minimum = Convert.ToSingle(sub.GetAttribute("PMR2Min"), cInfo);
                    floDar.PMR2Maximum = Convert.ToSingle(sub.GetAttribute("PMR2Max"), cInfo);
                    floDar.NOS2Minimum = Convert.ToSingle(sub.GetAttribute("NOS2Min"), cInfo);
                    floDar.NOS2Maximum = Convert.ToSingle(sub.GetAttribute("NOS2Max"), cInfo);
                    // NOH is the only 16-bit field in this group; NOL and the median filter sizes
                    // are bytes.
                    floDar.NOH = Convert.ToUInt16(sub.GetAttribute("NOH"), cInfo);
                    floDar.NOL = Convert.ToByte(sub.GetAttribute("NOL"), cInfo);
                    floDar.MedianFilterVelocitySize = Convert.ToByte(sub.GetAttribute("MedianVSize"), cInfo);
                    floDar.MedianFilterLevelSize = Convert.ToByte(sub.GetAttribute("MedianLSize"), cInfo);
                    floDar.MinVelocityCutout = Convert.ToSingle(sub.GetAttribute("MinVelCutout"), cInfo);
                    floDar.MaxVelocityCutout = Convert.ToSingle(sub.GetAttribute("MaxVelCutout"), cInfo);
                    floDar.LowLevelCutout = Convert.ToSingle(sub.GetAttribute("LowLevCutout"), cInfo);
                    floDar.SubstituteVelocity = Convert.ToSingle(sub.GetAttribute("SubstituteVelocity"), cInfo);
                }
            }

            // Flo-Tote ports follow the same PortNum matching and clear-then-fill order as
            // Flo-Dar.
            XmlElement floTote3Settings = programParameters["FloTote3Settings"];
            for (int i = 0; i < floTote3Settings.ChildNodes.Count; i++)
            {
                child = (XmlElement)floTote3Settings.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("PortNum"), cInfo);
                if ((index > 0) && (index <= PortCount))
                {
                    TFloTote3Settings floTote3 = FloTote3Settings[index - 1];

                    floTote3.Clear();
                    floTote3.SampleCount = Convert.ToByte(child.GetAttribute("SampleCount"), cInfo);
                    floTote3.SiteCoefficient = Convert.ToSingle(child.GetAttribute("SiteCoeff"), cInfo);
                    floTote3.LevelOffset = Convert.ToSingle(child.GetAttribute("LevOffset"), cInfo);
                    floTote3.LevelCalibration = Convert.ToSingle(child.GetAttribute("LevCalibration"), cInfo);
                    floTote3.Sediment = Convert.ToSingle(child.GetAttribute("Sediment"), cInfo);

                    XmlElement sub = child["QualityParams"];
                    floTote3.LowLevelCutout = Convert.ToSingle(sub.GetAttribute("LowLevCutout"), cInfo);
                    floTote3.BadVelocityRangeMin = Convert.ToSingle(sub.GetAttribute("BadVelMin"), cInfo);
                    floTote3.BadVelocityRangeMax = Convert.ToSingle(sub.GetAttribute("BadVelMax"), cInfo);
                    floTote3.SubstituteVelocity = Convert.ToSingle(sub.GetAttribute("SubstituteVelocity"), cInfo);
                    floTote3.MedianFilterVelocitySize = Convert.ToByte(sub.GetAttribute("MedianVSize"), cInfo);
                    floTote3.MedianFilterLevelSize = Convert.ToByte(sub.GetAttribute("MedianLSize"), cInfo);
                }
            }

            // Ancho ports are read from flat attributes on each Port element, again cleared before
            // filling.
            XmlElement anchoSettings = programParameters["AnchoSettings"];
            for (int i = 0; i < anchoSettings.ChildNodes.Count; i++)
            {
                child = (XmlElement)anchoSettings.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("PortNum"), cInfo);
                if ((index > 0) && (index <= PortCount))
                {
                    TAnchoSettings ancho = AnchoSettings[index - 1];
                    ancho.Clear();
                    ancho.LowLevelCutout = Convert.ToSingle(child.GetAttribute("LowLevCutout"), cInfo);
                    ancho.UserOptions = Convert.ToByte(child.GetAttribute("UserOptions"), cInfo);
                    ancho.SiteMultiplier = Convert.ToSingle(child.GetAttribute("SiteMultiplier"), cInfo);
                    ancho.Sediment = Convert.ToSingle(child.GetAttribute("Sediment"), cInfo);
                    ancho.SubstituteVelocity = Convert.ToSingle(child.GetAttribute("SubstituteVelocity"), cInfo);
                    ancho.SensorOffset = Convert.ToSingle(child.GetAttribute("SensorOffset"), cInfo);
                    ancho.LevelCalibration = Convert.ToSingle(child.GetAttribute("LevCalibration"), cInfo);
                    ancho.OptionsFlag = Convert.ToUInt32(child.GetAttribute("OptionsFlag"), cInfo);
                    ancho.Salinity = Convert.ToByte(child.GetAttribute("Salinity"), cInfo);
                    ancho.FFTAverageCountScale3 = Convert.ToUInt16(child.GetAttribute("FFTAverageCountScale3"), cInfo);
                    ancho.FFTAverageCountScale4 = Convert.ToUInt16(child.GetAttribute("FFTAverageCountScale4"), cInfo);
                    ancho.FFTAverageCountScale5 = Convert.ToUInt16(child.GetAttribute("FFTAverageCountScale5"), cInfo);
                    ancho.ThresholdingMarginScale3 = Convert.ToSingle(child.GetAttribute("ThresholdingMarginScale3"), cInfo);
                    ancho.ThresholdingMarginScale4 = Convert.ToSingle(child.GetAttribute("ThresholdingMarginScale4"), cInfo);
                    ancho.ThresholdingMarginScale5 = Convert.ToSingle(child.GetAttribute("ThresholdingMarginScale5"), cInfo);
                    ancho.VelocityHeadroom = Convert.ToSByte(child.GetAttribute("VelocityHeadroom"), cInfo);
                    ancho.MedianFilterSizeLevel = Convert.ToByte(child.GetAttribute("MedianFilterSizeLevel"), cInfo);
                    ancho.MedianFilterSizeVelocity = Convert.ToByte(child.GetAttribute("MedianFilterSizeVelocity"), cInfo);
                    ancho.LevelAverages = Convert.ToByte(child.GetAttribute("LevelAverages"), cInfo);
                    ancho.RepeatCount = Convert.ToByte(child.GetAttribute("RepeatCount"), cInfo);
                    ancho.DelayTime = Convert.ToUInt16(child.GetAttribute("DelayTime"), cInfo);
                    ancho.DopplerMinVel = Convert.ToUInt16(child.GetAttribute("DopplerMinVel"), cInfo);
                    ancho.DopplerMaxVel = Convert.ToUInt16(child.GetAttribute("DopplerMaxVel"), cInfo);
                }

            }

            // IM9001 ports carry only an address and a baud rate; the baud rate is parsed as an
            // unsigned 32-bit value.
            XmlElement im9001Settings = programParameters["IM9001Settings"];
            for (int i = 0; i < im9001Settings.ChildNodes.Count; i++)
            {
                child = (XmlElement)im9001Settings.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("PortNum"), cInfo);
                if ((index > 0) && (index <= PortCount))
                {
                    TIM9001Settings im9001 = IM9001Settings[index - 1];
                    im9001.Clear();
                    im9001.ModbusAddress = Convert.ToByte(child.GetAttribute("ModbusAddr"), cInfo);
                    im9001.BaudRate = Convert.ToUInt32(child.GetAttribute("BaudRate"), cInfo);
                }
            }

            // US9000 ports are cleared and then filled from flat attributes, with their enum
            // fields parsed as Int16 codes.
            XmlElement us9000Settings = programParameters["US9000Settings"];
            for (int i = 0; i < us9000Settings.ChildNodes.Count; i++)
            {
                child = (XmlElement)us9000Settings.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("PortNum"), cInfo);
                if ((index > 0) && (index <= PortCount))
                {
                    TUS9000Settings us9000 = US9000Settings[index - 1];
                    us9000.Clear();
                    us9000.Sensor = (US9000SensorType)Convert.ToInt16(child.GetAttribute("SensorType"), cInfo);
                    us9000.Sediment = Convert.ToSingle(child.GetAttribute("Sediment"), cInfo);
                    us9000.LevelOffset = Convert.ToSingle(child.GetAttribute("LevelOffset"), cInfo);

                    us9000.MedianFilterLevel = (US9000MedianFilterSize)Convert.ToInt16(child.GetAttribute("MedianFilterLevel"), cInfo);
                    us9000.InputRejectionFilterSize = Convert.ToByte(child.GetAttribute("InputRejectionFilterSize"), cInfo);
                    us9000.InputRejectionFilterUpperSize = Convert.ToByte(child.GetAttribute("InputRejectionFilterUpperSize"), cInfo);
                    us9000.InputRejectionFilterLowerSize = Convert.ToByte(child.GetAttribute("InputRejectionFilterLowerSize"), cInfo);

                    us9000.NumberOfHolds = Convert.ToByte(child.GetAttribute("NumberOfHolds"), cInfo);
                    us9000.ZeroLevelDistance = Convert.ToSingle(child.GetAttribute("ZeroLevelDistance"), cInfo);
                    us9000.SampleRate = Convert.ToByte(child.GetAttribute("SampleRate"), cInfo);
                    us9000.MinimumDistance = Convert.ToSingle(child.GetAttribute("MinimumDistance"), cInfo);
                    us9000.MaximumDistance = Convert.ToSingle(child.GetAttribute("MaximumDistance"), cInfo);
                    us9000.GainProfile = (US9000GainProfileType)Convert.ToInt16(child.GetAttribute("GainProfile"), cInfo);

                    us9000.TransmitPower = Convert.ToByte(child.GetAttribute("TransmitPower"), cInfo);
                }
            }

            // One argument object is created here and refilled before every SetArgument call,
            // across all flows.
            TFlowSettings.TPrimaryDeviceArgument primaryDeviceArgument = new TFlowSettings.TPrimaryDeviceArgument();
            XmlElement flowSettings = programParameters["FlowSettings"];
            for (int i = 0; i < flowSettings.ChildNodes.Count; i++)
            {
                child = (XmlElement)flowSettings.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("FlowNum"), cInfo);
                // Flows are matched by FlowNum 1 to 4 and cleared before filling.
                if ((index > 0) && (index <= FlowSettingCount))
                {
                    TFlowSettings flowSettingFile = FlowSettings[index - 1];
                    flowSettingFile.Clear();
                    flowSettingFile.VelocityInputSource = (TNBLDataSource.eDataSourceID)Convert.ToInt16(child.GetAttribute("VelocityInputSource"), cInfo);
                    // The device ID is set before the tables are read, because the switch below
                    // uses it to choose which table to load.
                    flowSettingFile.PrimaryDeviceID = (PrimaryDeviceType)Convert.ToInt16(child.GetAttribute("PrimaryDeviceID"), cInfo);
                    flowSettingFile.TotalizerUnit = (TNBLUnits.eNBLUnitID)Convert.ToInt16(child.GetAttribute("TotalizerUnit"), cInfo);
                    flowSettingFile.MaxLevel = Convert.ToSingle(child.GetAttribute("MaxLevel"), cInfo);

                    XmlElement subNode = child["Arguments"];
                    // Arguments are matched by ArgNum from 1 to the flow's ArgumentCount; other
                    // numbers are skipped.
                    for (short j = 0; j < subNode.ChildNodes.Count; j++)
                    {
                        XmlElement argNode = (XmlElement)subNode.ChildNodes[j];
                        short argIndex = Convert.ToInt16(argNode.GetAttribute("ArgNum"), cInfo);
                        if ((argIndex > 0) && (argIndex <= flowSettingFile.ArgumentCount))
                        {
                            primaryDeviceArgument.Argument = Convert.ToSingle(argNode.GetAttribute("Value"), cInfo);
                            flowSettingFile.SetArgument(argIndex - 1, primaryDeviceArgument);
                        }
                    }

                    // Only a level-area device reads LevelAreaTable, and only a head-flow device
                    // reads HeadFlowTable. For any other device both tables in the XML are
                    // ignored, and the table values stay as Clear left them.
                    switch (flowSettingFile.PrimaryDeviceID)
                    {
                        case PrimaryDeviceType.AreaVelocityLevelArea:
                            {
                                subNode = child["LevelAreaTable"];
                                for (short j = 0; j < subNode.ChildNodes.Count; j++)
                                {
                                    XmlElement recNode = (XmlElement)subNode.ChildNodes[j];
                                    short recIndex = Convert.ToInt16(recNode.GetAttribute("RecNum"), cInfo);
                                    // RecNum must fall within the flow's TableRowCount.
                                    // GetXMLString always writes 60 records, and any beyond
                                    // TableRowCount are skipped here.
                                    if ((recIndex > 0) && (recIndex <= flowSettingFile.TableRowCount))
                                    {
                                        flowSettingFile.SetTableValue(0, recIndex - 1, Convert.ToSingle(recNode.GetAttribute("Area"), cInfo));
                                        flowSettingFile.SetTableValue(1, recIndex - 1, Convert.ToSingle(recNode.GetAttribute("VMult"), cInfo));
                                    }
                                }
                                break;
                            }
                        case PrimaryDeviceType.HeadFlow:
                            {
                                subNode = child["HeadFlowTable"];
                                for (short j = 0; j < subNode.ChildNodes.Count; j++)
                                {
                                    XmlElement recNode = (XmlElement)subNode.ChildNodes[j];
                                    short recIndex = Convert.ToInt16(recNode.GetAttribute("RecNum"), cInfo);
                                    // The head-flow table fills only column 0, the flow rate.
                                    if ((recIndex > 0) && (recIndex <= flowSettingFile.TableRowCount))
                                    {
                                        flowSettingFile.SetTableValue(0, recIndex - 1, Convert.ToSingle(recNode.GetAttribute("FlowRate"), cInfo));
                                    }
                                }
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }

            // Channel alarms are matched by AlarmNum 1 to 16 and cleared first, which also empties
            // their action set before the mask is applied.
            XmlElement channelAlarms = programParameters["ChAlarms"];
            for (int i = 0; i < channelAlarms.ChildNodes.Count; i++)
            {
                child = (XmlElement)channelAlarms.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("AlarmNum"), cInfo);
                if ((index > 0) && (index <= ChannelAlarmCount))
                {
                    TChannelAlarmSettings alarm = ChannelAlarms[index - 1];

                    alarm.Clear();

                    // Enabled is parsed as a byte, so only 0 to 255 parse, and any non-zero value
                    // enables the alarm.
                    alarm.Enabled = (Convert.ToByte(child.GetAttribute("Enabled"), cInfo) != 0);
                    alarm.MeasurementSource = (eLogChannel)Convert.ToInt16(child.GetAttribute("MeasSrc"), cInfo);
                    // Parsed as Int16 and then cast through sbyte, so a 255 written for a
                    // byte-cast -1 returns as -1.
                    alarm.TriggerType = (TChannelAlarmSettings.eTriggerType)(sbyte)Convert.ToInt16(child.GetAttribute("TrigType"), cInfo);
                    alarm.TriggerValue = Convert.ToSingle(child.GetAttribute("TrigVal"), cInfo);
                    alarm.Deadband = Convert.ToSingle(child.GetAttribute("DBand"), cInfo);
                    alarm.TimePeriodMinutes = Convert.ToByte(child.GetAttribute("TimePeriod"), cInfo);

                    // Unpacks the 16-bit action mask by testing bit n for every defined action
                    // value n; for example, a mask of 5 adds actions 0 and 2. Set bits that match
                    // no defined value are ignored.
                    UInt16 actions = Convert.ToUInt16(child.GetAttribute("Actions"), cInfo);
                    foreach (int actionType in Enum.GetValues(typeof(TAlarmLogRec.eAlarmAction)))
                        if ((actions & (1 << actionType)) != 0)
                            alarm.AddAlarmAction((TAlarmLogRec.eAlarmAction)actionType);
                }
            }


            //System Alarms
            XmlElement sysAlarms = programParameters["SysAlarms"];

            // Adds every defined system alarm type whose bit is set in the 32-bit mask, skipping
            // negative type values as the writer does.
            UInt32 types = Convert.ToUInt32(sysAlarms.GetAttribute("ATypes"), cInfo);
            foreach (int typeNum in Enum.GetValues(typeof(TSystemAlarmSettings.eAlarmType)))
                if ((typeNum >= 0) && ((types & (((UInt32)1) << typeNum)) != 0))
                    SystemAlarms.AddAlarm((TSystemAlarmSettings.eAlarmType)typeNum);

            // System alarm actions are unpacked from their 16-bit mask the same way as channel
            // alarm actions.
            UInt16 aactions = Convert.ToUInt16(sysAlarms.GetAttribute("AActions"), cInfo);
            foreach (int actionType in Enum.GetValues(typeof(TAlarmLogRec.eAlarmAction)))
                if ((aactions & (1 << actionType)) != 0)
                    SystemAlarms.AddAlarmAction((TAlarmLogRec.eAlarmAction)actionType);


            //Email Recipients
            XmlElement emailRecipient = programParameters["EmailRecipients"];
            // Email slots are matched by EmailNum 1 to 5, and the Data text is stored unchanged.
            for (int i = 0; i < emailRecipient.ChildNodes.Count; i++)
            {
                child = (XmlElement)emailRecipient.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("EmailNum"), cInfo);
                if ((index > 0) && (index <= 5))
                {
                    AlarmRecipients.SetEmailRecipient(index - 1, child.GetAttribute("Data"));
                }
            }

            //Mobile Recipients
            XmlElement mobileRecipient = programParameters["MobileRecipients"];
            // Mobile slots are matched by MobileNum 1 to 5, the same way as the email slots.
            for (int i = 0; i < mobileRecipient.ChildNodes.Count; i++)
            {
                child = (XmlElement)mobileRecipient.ChildNodes[i];

                index = Convert.ToInt16(child.GetAttribute("MobileNum"), cInfo);
                if ((index > 0) && (index <= 5))
                {
                    AlarmRecipients.SetMobileRecipient(index - 1, child.GetAttribute("Data"));
                }
            }
        }

        /// <summary>
        /// Image length for the current version: 3014 bytes for format 13.
        /// </summary>
        public UInt16 GetProgramTemplateSize()
        {
            return GetProgramTemplateSize(CurrentTemplateVersion);
        }

        /// <summary>
        /// Returns the byte length of an image in the given version, rounded up to even. These
        /// rounded values are the buffer sizes the SaveVersionN writers emit; the readers consume
        /// the unrounded length. Any version outside 5 to 13 throws ArgumentOutOfRangeException.
        /// </summary>
        public UInt16 GetProgramTemplateSize(byte version)
        {
            UInt16 result = 0;
            switch (version)
            {
                case 5: result = 2619; break;
                case 6: result = 2611; break;
                case 7: result = 2883; break;
                case 8: result = 2893; break;
                case 9: result = 2966; break;
                case 10: result = 2982; break;
                case 11: result = 2994; break;
                case 12: result = 3118; break;
                case 13: result = 3014; break;
                default: throw new ArgumentOutOfRangeException(string.Format("{0} is not a valid program template version", version));
            }

            // Odd sizes gain one pad byte: format 5's 2619 becomes 2620, and format 7's 2883
            // becomes 2884. Even sizes such as 3014 are returned unchanged.
            if (result % 2 != 0)
                result++;
            return result;
        }

        /// <summary>
        /// Zero-based access with an explicit range check that throws IndexOutOfRangeException for
        /// anything outside 0 to 15.
        /// </summary>
        public TLogChannel GetLogChannel(int index)
        {
            if (index < 0 || index >= LogChannelCount)
                throw new IndexOutOfRangeException();
            return LogChannels[index];
        }

        /// <summary>
        /// Finds the sensor type that the log channels assign to a port. It returns the first
        /// channel, in channel order, whose data source code equals portIndex + 1 and whose sensor
        /// type code is 4 or more; for portIndex 2 that means data source 3. A port that no channel
        /// names gets Unknown.
        /// </summary>
        public TNBLSensorTypes.eSensorTypeID GetSensorTypeForPort(byte portIndex)
        {
            // Indexes 0 to 4 pass this check. LoadFromStream calls the method with 0 to 3 only.
            if (portIndex > 4)
                return TNBLSensorTypes.eSensorTypeID.Unknown;

            foreach (TLogChannel channel in LogChannels)
                if ((byte)channel.DataSource == 1 + portIndex && (int)channel.SensorType >= 4)
                    return channel.SensorType;

            return TNBLSensorTypes.eSensorTypeID.Unknown;
        }

        /// <summary>
        /// The per-port accessors all take zero-based indexes 0 to 3 and throw
        /// IndexOutOfRangeException outside that range.
        /// </summary>
        public TFloDarSettings GetFloDarSettings(int index)
        {
            if (index < 0 || index >= PortCount)
                throw new IndexOutOfRangeException();
            return FloDarSettings[index];
        }

        public TFloTote3Settings GetFloTote3Settings(int index)
        {
            if (index < 0 || index >= PortCount)
                throw new IndexOutOfRangeException();
            return FloTote3Settings[index];
        }

        public TAnchoSettings GetAnchoSettings(int index)
        {
            if (index < 0 || index >= PortCount)
                throw new IndexOutOfRangeException();
            return AnchoSettings[index];
        }

        public TIM9001Settings GetIM9001Settings(int index)
        {
            if (index < 0 || index >= PortCount)
                throw new IndexOutOfRangeException();
            return IM9001Settings[index];
        }

        public TUS9000Settings GetUS9000Settings(int index)
        {
            if (index < 0 || index >= PortCount)
                throw new IndexOutOfRangeException();
            return US9000Settings[index];
        }

        /// <summary>
        /// Flow indexes run 0 to 3.
        /// </summary>
        public TFlowSettings GetFlowSettings(int index)
        {
            if (index < 0 || index >= FlowSettingCount)
                throw new IndexOutOfRangeException();
            return FlowSettings[index];
        }

        /// <summary>
        /// Channel alarm indexes run 0 to 15.
        /// </summary>
        public TChannelAlarmSettings GetChannelAlarmSettings(int index)
        {
            if (index < 0 || index >= ChannelAlarmCount)
                throw new IndexOutOfRangeException();
            return ChannelAlarms[index];
        }

        #region === Properties ==============================================

        /// <summary>
        /// Created on first read and cached in _enUS; every later call returns the same instance.
        /// </summary>
        private System.Globalization.CultureInfo enUS
        {
            get
            {
                if (_enUS == null)
                    _enUS = new System.Globalization.CultureInfo("en-US");

                return _enUS;
            }
        }

        /// <summary>
        /// Clear sets this to the current version, and LoadFromStream sets it to the image's first
        /// byte. The setter is private, so only those two paths change it.
        /// </summary>
        public byte FileVersion { get; private set; }
        /// <summary>
        /// Compared against byte 1 of every binary image during a load. Clear leaves it alone, so
        /// it must be set to the expected value before calling LoadFromStream.
        /// </summary>
        public sbyte ManufactureID { get; set; }
        /// <summary>
        /// Compared against byte 2 of every binary image during a load, but Clear resets it to 38
        /// first.
        /// </summary>
        public byte InstrumentID { get; set; }

        /// <summary>
        /// Container records are exposed by reference with no setter, so callers change them in
        /// place.
        /// </summary>
        public TPortSettings RS232PortSettings { get { return _RS232PortSettings; } }
        public TPortSettings ModemPortSettings { get { return _ModemPortSettings; } }
        public TPortSettings USBPortSettings { get { return _USBPortSettings; } }

        public TNetworkSettings NetworkSettings { get { return _NetworkSettings; } }
        public TSMSSettings SMSSettings { get { return _SMSSettings; } }

        public TimeZoneID TimeZoneID { get; set; }
        /// <summary>
        /// The setter trims trailing NUL characters. Assigning null throws, because TrimEnd is
        /// called on the value.
        /// </summary>
        public string SiteID
        {
            get { return _siteID; }
            set { _siteID = value.TrimEnd(NullTrimParam); }
        }
        public string Location
        {
            get { return _location; }
            set { _location = value.TrimEnd(NullTrimParam); }
        }
        public float GPSLatitude { get; set; }
        public float GPSLongitude { get; set; }
        public byte ModbusAddress { get; set; }

        public eCallInterval PrimaryServerCallInterval { get; set; }
        public eCallInterval SecondaryServerCallInterval { get; set; }
        public eCallInterval SMSCallInterval { get; set; }

        public eMemoryMode MemoryMode { get; set; }
        public bool ModemDisabled { get; set; }

        public TSystemAlarmSettings SystemAlarms { get { return _SystemAlarms; } }
        public TAlarmRecipients AlarmRecipients { get { return _AlarmRecipients; } }

        public TNBLUnits.eNBLUnitID SamplerPacingUnit { get; set; }
        public byte SamplerPacingFlowSource { get; set; }
        public double SamplerPacingInterval { get; set; }

        public TNBLUnits.eNBLUnitID RainTotalizerUnit { get; set; }
        /// <summary>
        /// Last template CRC read or written. The setter is private, so only the binary loaders,
        /// the savers and Clear change it.
        /// </summary>
        public UInt16 TemplateCRC { get; private set; }

        //V13
        public UnitPreferenceSettings UnitPreferences { get { return _unitPreferences; } }

        /// <summary>
        /// Each call wraps the list in a new read-only collection. Its count cannot change through
        /// the wrapper, but the records it returns are the live objects.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<TLogChannel> LogChannels { get { return _logChannels.AsReadOnly(); } }
        public System.Collections.ObjectModel.ReadOnlyCollection<TFloDarSettings> FloDarSettings { get { return _floDarSettings.AsReadOnly(); } }
        public System.Collections.ObjectModel.ReadOnlyCollection<TFloTote3Settings> FloTote3Settings { get { return _floTote3Settings.AsReadOnly(); } }
        public System.Collections.ObjectModel.ReadOnlyCollection<TAnchoSettings> AnchoSettings { get { return _anchoSettings.AsReadOnly(); } }

        //V6 program Params
        public System.Collections.ObjectModel.ReadOnlyCollection<TIM9001Settings> IM9001Settings { get { return _iM9001Settings.AsReadOnly(); } }

        //V7 program params
        public System.Collections.ObjectModel.ReadOnlyCollection<TUS9000Settings> US9000Settings { get { return _uS9000Settings.AsReadOnly(); } }

        public System.Collections.ObjectModel.ReadOnlyCollection<TFlowSettings> FlowSettings { get { return _flowSettings.AsReadOnly(); } }
        public System.Collections.ObjectModel.ReadOnlyCollection<TChannelAlarmSettings> ChannelAlarms { get { return _channelAlarms.AsReadOnly(); } }

        #endregion ========================================================


        /// <summary>
        /// This loads program template parameters from a file
        /// </summary>
        /// <param name="fileName">Path to the file.</param>
        public eProgramTemplateError LoadFromFile(string fileName)
        {
            // Opens the file read-only and closes it after LoadFromStream returns, whatever the
            // result.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return LoadFromStream(fs);
            }
        }

        /// <summary>
        /// This loads program template parameters from a stream.
        /// </summary>
        /// <param name="stream">A stream that will be read from.</param>
        public eProgramTemplateError LoadFromStream(Stream stream)
        {
            // Clear runs first, so a failed load leaves defaults mixed with whatever the version
            // reader filled before it stopped. It also sets InstrumentID to 38, which every reader
            // requires of the image.
            Clear();

            try
            {
                // A stream that cannot be read is reported before anything is touched.
                if (!stream.CanRead)
                    return eProgramTemplateError.StreamReadError;

                // Peeks the version byte and seeks back, because each version reader expects the
                // whole image from its first byte. The stream must support seeking; if Seek
                // throws, the catch below reports a read error.
                Int64 position = stream.Position;
                // ReadByte returns -1 at end of stream, and the byte cast turns that into 255, an
                // unsupported version.
                this.FileVersion = (byte)stream.ReadByte();
                if (stream.Seek(position, SeekOrigin.Begin) != position)
                    return eProgramTemplateError.StreamReadError;

                // Stays FileVersionNotSupported for any version the switch does not list.
                eProgramTemplateError result = eProgramTemplateError.FileVersionNotSupported;
                switch (this.FileVersion)
                {
                    // Each reader reads its fixed length from the rewound position, so the image
                    // only has to start at the stream's current position.
                    case 5: result = LoadVersion5(stream); break;
                    case 6: result = LoadVersion6(stream); break;
                    case 7: result = LoadVersion7(stream); break;
                    case 8: result = LoadVersion8(stream); break;
                    case 9: result = LoadVersion9(stream); break;
                    case 10: result = LoadVersion10(stream); break;
                    case 11: result = LoadVersion11(stream); break;
                    case 12: result = LoadVersion12(stream); break;
                    case 13: result = LoadVersion13(stream); break;
                }

                //File conversion code
                if (result == eProgramTemplateError.Success && this.FileVersion < 13)
                {
                    //V13 removed some unit properties from individual primary devices and moved them to unit preferences.
                    //So for a file read into this file version, we need to migrate those units into the unit preferences.
                    for (byte i = 0; i < PortCount; i++)
                    {
                        // Defaults used when the port's sensor type is none of the four handled
                        // below: inches for level and feet per second for velocity. A US9000 port
                        // supplies only a level unit, so its velocity unit stays at this default.
                        TNBLUnits.eNBLUnitID levelUnit = TNBLUnits.eNBLUnitID.Inches;
                        TNBLUnits.eNBLUnitID velUnit = TNBLUnits.eNBLUnitID.FeetPerSecond;
                        // The port's sensor type comes from the log channel assignments, so the
                        // units are taken from the device record the port actually uses.
                        switch (GetSensorTypeForPort(i))
                        {
                            case TNBLSensorTypes.eSensorTypeID.FloDar:
                                levelUnit = FloDarSettings[i].LevelUnit;
                                velUnit = FloDarSettings[i].VelocityUnit;
                                break;
                            case TNBLSensorTypes.eSensorTypeID.Tote3:
                                levelUnit = FloTote3Settings[i].LevelUnit;
                                velUnit = FloTote3Settings[i].VelocityUnit;
                                break;
                            case TNBLSensorTypes.eSensorTypeID.Ancho:
                                levelUnit = AnchoSettings[i].LevelUnit;
                                velUnit = AnchoSettings[i].VelocityUnit;
                                break;
                            case TNBLSensorTypes.eSensorTypeID.US9000:
                                levelUnit = US9000Settings[i].LevelUnit;
                                break;
                        }

                        // Maps port index 0 to 3 onto the four named preference objects. Flow
                        // units are not touched and stay as Clear left them.
                        switch (i)
                        {
                            case 0:
                                UnitPreferences.Port1UnitPreferences.LevelUnitId = levelUnit;
                                UnitPreferences.Port1UnitPreferences.VelocityUnitId = velUnit;
                                break;
                            case 1:
                                UnitPreferences.Port2UnitPreferences.LevelUnitId = levelUnit;
                                UnitPreferences.Port2UnitPreferences.VelocityUnitId = velUnit;
                                break;
                            case 2:
                                UnitPreferences.Port3UnitPreferences.LevelUnitId = levelUnit;
                                UnitPreferences.Port3UnitPreferences.VelocityUnitId = velUnit;
                                break;
                            case 3:
                                UnitPreferences.Port4UnitPreferences.LevelUnitId = levelUnit;
                                UnitPreferences.Port4UnitPreferences.VelocityUnitId = velUnit;
                                break;
                        }
                    }
                }

                // On failure this returns the reader's own error code; the unit migration above
                // runs only after a successful read.
                return result;
            }
            catch
            {
                // Any exception while reading, seeking or converting becomes a stream read error
                // instead of propagating.
                return eProgramTemplateError.StreamReadError;
            }
        }

        /// <summary>
        /// This saves program template parameters to the given stream in the current file format version.
        /// </summary>
        /// <param name="stream">A stream that will be written to.</param>
        public eProgramTemplateError SaveToStream(Stream stream)
        {
            // Always writes the current format, whatever FileVersion says about the source of the
            // data.
            return SaveToStream(stream, CurrentTemplateVersion);
        }

        /// <summary>
        /// This saves program template parameters to the given stream in the specified file format version.
        /// </summary>
        /// <param name="stream">A stream that will be written to.</param>
        /// <param name="fileVersion">The desired file version</param>
        public eProgramTemplateError SaveToStream(Stream stream, byte fileVersion)
        {
            // Writes the image in the requested format through the matching writer. For formats
            // below 13 it first copies each port's UnitPreferences into the device records. That
            // change to this object's state stays after the save, even if writing then fails.
            try
            {
                // A stream that cannot be written is reported before any state is changed.
                if (!stream.CanWrite)
                    return eProgramTemplateError.StreamWriteError;

                //Below V13, flowstations used unit settings in the individual primary devices.
                //When converting a V13 file to a V5-12 file, we need to migrate the UnitPreferences back into the primary device unit settings
                if (fileVersion < 13)
                {
                    // Every device record on a port gets that port's units, whichever sensor is
                    // really attached. US9000 records receive only the level unit.
                    for (int i = 0; i < PortCount; i++)
                    {
                        // Stays null only for an index outside 0 to 3, which this loop never
                        // reaches.
                        PortUnitPreferences portPrefs = null;
                        switch (i)
                        {
                            case 0: portPrefs = UnitPreferences.Port1UnitPreferences; break;
                            case 1: portPrefs = UnitPreferences.Port2UnitPreferences; break;
                            case 2: portPrefs = UnitPreferences.Port3UnitPreferences; break;
                            case 3: portPrefs = UnitPreferences.Port4UnitPreferences; break;
                        }

                        if (portPrefs != null)
                        {
                            FloDarSettings[i].LevelUnit = portPrefs.LevelUnitId;
                            FloDarSettings[i].VelocityUnit = portPrefs.VelocityUnitId;
                            FloTote3Settings[i].LevelUnit = portPrefs.LevelUnitId;
                            FloTote3Settings[i].VelocityUnit = portPrefs.VelocityUnitId;
                            AnchoSettings[i].LevelUnit = portPrefs.LevelUnitId;
                            AnchoSettings[i].VelocityUnit = portPrefs.VelocityUnitId;
                            US9000Settings[i].LevelUnit = portPrefs.LevelUnitId;
                        }
                    }
                }

                // Versions outside 5 to 13 are refused without writing anything.
                switch (fileVersion)
                {
                    case 5:
                        return SaveVersion5(stream);
                    case 6:
                        return SaveVersion6(stream);
                    case 7:
                        return SaveVersion7(stream);
                    case 8:
                        return SaveVersion8(stream);
                    case 9:
                        return SaveVersion9(stream);
                    case 10:
                        return SaveVersion10(stream);
                    case 11:
                        return SaveVersion11(stream);
                    case 12:
                        return SaveVersion12(stream);
                    case 13:
                        return SaveVersion13(stream);
                    default:
                        return eProgramTemplateError.FileVersionNotSupported;
                }

            }
            catch
            {
                // Exceptions from the writers or the stream become a write error. Any unit
                // copy-back done above stays applied.
                return eProgramTemplateError.StreamWriteError;
            }
        }

        #region === File V5 to V13 Reading and Writing ======================
        //Ver 5
        private eProgramTemplateError LoadVersion5(Stream stream)
        {
            // Reads a format 5 image. After the header come three 15-byte port records at 5, 20
            // and 35, network settings at 50, SMS settings at 313, the site ID at 353 and the
            // basic CRC at 369. Then follow location, coordinates, address, time zone, intervals
            // and flags up to 418, and the program records: 16 log channels from 419, Flo-Dar 67
            // bytes from 515, Flo-Tote 19 from 783, Ancho 22 from 859, flows 275 from 947, alarms
            // 14 from 2047, system alarms at 2271 and recipients at 2277.
            try
            {
                Int16 i;
                Encoding encoder = UTF8Encoding.UTF8;
                // Sized to the exact 2619-byte image. The matching writer emits 2620 bytes, so one
                // pad byte after the image is left unread.
                byte[] bytes = new byte[2619];

                // Fails as a read error if the helper cannot fill all 2619 bytes.
                if (!TStreamHelper.ReadIntoBuffer(stream, bytes, 0, 2619))
                    return eProgramTemplateError.StreamReadError;

                // Header check: the CRC stored at offsets 3 and 4 must match a fresh CRC of the
                // first three bytes, which hold the version, manufacturer and instrument IDs.
                UInt16 crc1 = Utility.MakeWord(bytes[4], bytes[3]);
                UInt16 crc2 = ModbusChecksum.CalculateCrc(bytes, 3);
                if (crc1 != crc2)
                    return eProgramTemplateError.ChecksumError;

                // Template check: the CRC of the 2612 bytes from 5 to 2616 must match the word
                // stored at 2617 and 2618. The basic CRC at 369 and 370 lies inside that range, so
                // it is covered by this check but never verified on its own.
                this.TemplateCRC = Utility.MakeWord(bytes[2618], bytes[2617]);
                crc2 = ModbusChecksum.CalculateCrc(bytes, (uint)HeaderSize, (uint)(BasicSize_V5 + ProgParamSizeV5 - 2));
                if (this.TemplateCRC != crc2)
                    return eProgramTemplateError.ChecksumError;

                // The version byte is checked only after both CRCs pass, so a damaged image
                // reports a checksum error first.
                if (bytes[0] != 5)
                    return eProgramTemplateError.ReadHeader;

                // Byte 1 is read as a signed byte and compared with the ManufactureID already on
                // this object.
                if ((sbyte)bytes[1] != this.ManufactureID)
                    return eProgramTemplateError.InvalidManufactureID;

                // Byte 2 must equal InstrumentID, which Clear has just set to 38.
                if (bytes[2] != this.InstrumentID)
                    return eProgramTemplateError.InvalidInstrumentID;

                // Each sub-record reads its own fixed slice and returns false on failure, which
                // stops the load with a basic-settings error.
                if (!RS232PortSettings.LoadFromBytes(bytes, 5))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!ModemPortSettings.LoadFromBytes(bytes, 20))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!USBPortSettings.LoadFromBytes(bytes, 35))
                    return eProgramTemplateError.ReadBasicSettings;

                // Network settings take bytes 50 to 312 and SMS settings 313 to 352; these two
                // offsets are the same in every format.
                if (!NetworkSettings.LoadFromBytes(bytes, 50, 1))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!SMSSettings.LoadFromBytes(bytes, 313, 0))
                    return eProgramTemplateError.ReadBasicSettings;

                // Site ID and location are decoded as UTF-8 from their fixed widths. Trailing zero
                // padding becomes NUL characters, which the setters strip.
                SiteID = encoder.GetString(bytes, 353, SiteIDSize);
                Location = encoder.GetString(bytes, 371, LocationSize);
                // BitConverter reads these multi-byte values in the machine's byte order, unlike
                // the CRC words, which are stored high byte first.
                GPSLatitude = BitConverter.ToSingle(bytes, 401);
                GPSLongitude = BitConverter.ToSingle(bytes, 405);
                ModbusAddress = bytes[409];
                // In formats 5 to 7 the time zone sits at 410 in the program block. From format 8
                // it moves into the basic block at 369.
                TimeZoneID = (TimeZoneID)bytes[410];

                // Formats 5 to 7 carry three 16-bit call intervals at 411, 413 and 415; from
                // format 8 the SMS interval is no longer stored.
                PrimaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(bytes, 411);
                SecondaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(bytes, 413);
                SMSCallInterval = (eCallInterval)BitConverter.ToUInt16(bytes, 415);
                MemoryMode = (eMemoryMode)bytes[417];
                // Any non-zero byte means the modem is disabled; the writer stores only 1 or 0.
                ModemDisabled = (bytes[418] != 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].LoadFromBytes(bytes, (UInt16)(419 + i * 6)))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].LoadFromBytes(bytes, (UInt16)(515 + i * 67), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].LoadFromBytes(bytes, (UInt16)(783 + i * 19), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].LoadFromBytes(bytes, (UInt16)(859 + i * 22), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].LoadFromBytes(bytes, (UInt16)(947 + i * 275), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].LoadFromBytes(bytes, (UInt16)(2047 + i * 14), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //System Alarms
                if (!SystemAlarms.LoadFromBytes(bytes, 2271, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.LoadFromBytes(bytes, 2277, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Format 5 ends with the pacing flow source at 2608 and an 8-byte double at 2609
                // to 2616. It has no pacing unit or rain unit, so those keep the defaults from
                // Clear.
                SamplerPacingFlowSource = bytes[2608];
                SamplerPacingInterval = BitConverter.ToDouble(bytes, 2609);

                return eProgramTemplateError.Success;
            }
            catch
            {
                // Any exception from the sub-records or the converters, such as a read past the
                // buffer, becomes a stream read error.
                return eProgramTemplateError.StreamReadError;
            }
        }

        private eProgramTemplateError SaveVersion5(Stream stream)
        {
            // Builds a format 5 image in a zeroed buffer: header first, then the basic block and
            // its CRC, then the program records, and the template CRC last. The order matters,
            // because the basic CRC must be in place before the template CRC is computed over a
            // range that includes it.
            try
            {
                // 2620 bytes: the 2619-byte image plus one zero pad byte, the even size
                // GetProgramTemplateSize(5) reports. The pad byte lies outside the template CRC.
                byte[] data = new byte[2620];
                data[0] = 5;
                // The signed manufacturer ID is stored as its raw byte, so -1 becomes 255; the
                // reader casts it back to sbyte.
                data[1] = (byte)this.ManufactureID;
                data[2] = this.InstrumentID;

                // Header CRC of bytes 0 to 2, stored with the high byte at offset 3 and the low
                // byte at offset 4.
                UInt16 crc = ModbusChecksum.CalculateCrc(data, 0, 3);
                data[3] = (byte)(crc >> 8);
                data[4] = (byte)crc;

                // Each sub-record writes its own fixed slice and returns false on failure, which
                // stops the save before anything reaches the stream.
                if (!RS232PortSettings.SaveToBytes(data, 5))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!ModemPortSettings.SaveToBytes(data, 20))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!USBPortSettings.SaveToBytes(data, 35))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!NetworkSettings.SaveToBytes(data, 50, 1))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!SMSSettings.SaveToBytes(data, 313, 0))
                    return eProgramTemplateError.WriteBasicSettings;

                Int32 i;
                // Each character is narrowed to its low byte, characters beyond the 16th are
                // dropped, and unused slots are zeroed. Only characters below 128 read back
                // unchanged, because the reader decodes UTF-8.
                for (i = 0; i < SiteIDSize; i++)
                {
                    if (i < SiteID.Length)
                        data[(353) + i] = (byte)SiteID[i];
                    else
                        data[(353) + i] = 0;
                }

                // Basic CRC of the 364 bytes from 5 to 368, stored high byte first at 369 and 370.
                // In formats 5 to 7 the site ID is the last field it covers.
                crc = ModbusChecksum.CalculateCrc(data, HeaderSize, BasicSize_V5 - 2);
                data[369] = (byte)(crc >> 8);
                data[370] = (byte)crc;

                // Location fills 371 to 400 under the same narrowing, truncation and zero-padding
                // rules as the site ID.
                for (i = 0; i < LocationSize; i++)
                {
                    if (i < Location.Length)
                        data[(371) + i] = (byte)Location[i];
                    else
                        data[(371) + i] = 0;
                }

                // Coordinates are written in the machine's byte order through BitConverter,
                // mirroring how the reader decodes them.
                Array.Copy(BitConverter.GetBytes(GPSLatitude), 0, data, 401, 4);
                Array.Copy(BitConverter.GetBytes(GPSLongitude), 0, data, 405, 4);

                data[409] = ModbusAddress;
                // The time zone is stored in a single byte, so only codes 0 to 255 survive.
                data[410] = (byte)TimeZoneID;

                // Each call interval is written as a 16-bit value at 411, 413 and 415.
                Array.Copy(BitConverter.GetBytes((UInt16)PrimaryServerCallInterval), 0, data, 411, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SecondaryServerCallInterval), 0, data, 413, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SMSCallInterval), 0, data, 415, 2);

                data[417] = (byte)MemoryMode;
                // The modem flag is stored as 1 or 0.
                data[418] = (byte)(ModemDisabled ? 1 : 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                {
                    if (!LogChannels[i].SaveToBytes(data, (UInt16)(419 + i * 6)))
                        return eProgramTemplateError.WriteProgramParameters;
                }

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].SaveToBytes(data, (UInt16)(515 + i * 67), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].SaveToBytes(data, (UInt16)(783 + i * 19), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].SaveToBytes(data, (UInt16)(859 + i * 22), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].SaveToBytes(data, (UInt16)(947 + i * 275), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].SaveToBytes(data, (UInt16)(2047 + i * 14), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //System Alarms
                if (!SystemAlarms.SaveToBytes(data, 2271, 0))
                    return eProgramTemplateError.WriteProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.SaveToBytes(data, 2277, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing flow source at 2608 and the pacing interval as a double at 2609. Format 5
                // stores no pacing unit.
                data[2608] = SamplerPacingFlowSource;
                Array.Copy(BitConverter.GetBytes(SamplerPacingInterval), 0, data, 2609, sizeof(double));

                // Template CRC of bytes 5 to 2616, computed after every other field so it covers
                // their final values. It is stored high byte first at 2617 and 2618, and
                // TemplateCRC keeps the value.
                TemplateCRC = ModbusChecksum.CalculateCrc(data, (uint)HeaderSize, (uint)(BasicSize_V5 + ProgParamSizeV5 - 2));
                data[2617] = (byte)(TemplateCRC >> 8);
                data[2618] = (byte)TemplateCRC;

                // The whole buffer is written, including the trailing pad byte.
                stream.Write(data, 0, data.Length);

                return eProgramTemplateError.Success;
            }
            catch
            {
                // Any exception while filling the buffer or writing becomes a stream write error.
                return eProgramTemplateError.StreamWriteError;
            }
        }

        //Ver 6
        private eProgramTemplateError LoadVersion6(Stream stream)
        {
            // Reads a format 6 image of 2611 bytes. The header, the basic block and the records up
            // to Ancho match format 5. Flows shrink from 275 to 273 bytes each, starting at 947,
            // so alarms start at 2039, system alarms at 2263 and recipients at 2269, followed by
            // the pacing unit, flow source and interval from 2599.
            try
            {
                Int16 i;
                Encoding encoder = UTF8Encoding.UTF8;
                byte[] data = new byte[2611];

                // Fails as a read error unless all 2611 bytes arrive.
                if (!TStreamHelper.ReadIntoBuffer(stream, data, 0, 2611))
                    return eProgramTemplateError.StreamReadError;

                // Same header check as every format: a CRC of bytes 0 to 2 against the word at 3
                // and 4.
                UInt16 crc1 = Utility.MakeWord(data[4], data[3]);
                UInt16 crc2 = ModbusChecksum.CalculateCrc(data, 3);
                if (crc1 != crc2)
                    return eProgramTemplateError.ChecksumError;

                // The template CRC covers 366 + 2240 - 2 = 2604 bytes from offset 5, so it is
                // stored at 2609 and 2610.
                TemplateCRC = Utility.MakeWord(data[2610], data[2609]);
                crc2 = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V5 + ProgParamSizeV6 - 2));
                if (TemplateCRC != crc2)
                    return eProgramTemplateError.ChecksumError;

                // Only an image whose first byte is 6 reaches the field parsing below.
                if (data[0] != 6)
                    return eProgramTemplateError.ReadHeader;

                if ((sbyte)data[1] != ManufactureID)
                    return eProgramTemplateError.InvalidManufactureID;

                if (data[2] != InstrumentID)
                    return eProgramTemplateError.InvalidInstrumentID;

                if (!RS232PortSettings.LoadFromBytes(data, 5))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!ModemPortSettings.LoadFromBytes(data, 20))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!USBPortSettings.LoadFromBytes(data, 35))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!NetworkSettings.LoadFromBytes(data, 50, 1))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!SMSSettings.LoadFromBytes(data, 313, 0))
                    return eProgramTemplateError.ReadBasicSettings;

                // Site ID, location, coordinates, address and time zone use the same offsets as
                // format 5.
                SiteID = encoder.GetString(data, 353, SiteIDSize);
                Location = encoder.GetString(data, 371, LocationSize);
                GPSLatitude = BitConverter.ToSingle(data, 401);
                GPSLongitude = BitConverter.ToSingle(data, 405);
                ModbusAddress = data[409];
                TimeZoneID = (TimeZoneID)data[410];

                PrimaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 411);
                SecondaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 413);
                SMSCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 415);
                MemoryMode = (eMemoryMode)data[417];
                ModemDisabled = (data[418] != 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].LoadFromBytes(data, (UInt16)(419 + i * 6)))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].LoadFromBytes(data, (UInt16)(515 + i * 67), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].LoadFromBytes(data, (UInt16)(783 + i * 19), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].LoadFromBytes(data, (UInt16)(859 + i * 22), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].LoadFromBytes(data, (UInt16)(947 + i * 273), 2))
                        return eProgramTemplateError.ReadProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].LoadFromBytes(data, (UInt16)(2039 + i * 14), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //System Alarms
                if (!SystemAlarms.LoadFromBytes(data, 2263, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.LoadFromBytes(data, 2269, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Format 6 is the first format to store the pacing unit, at 2599, followed by the
                // flow source at 2600 and the interval at 2601 to 2608.
                SamplerPacingUnit = (TNBLUnits.eNBLUnitID)data[2599];
                SamplerPacingFlowSource = data[2600];
                SamplerPacingInterval = BitConverter.ToDouble(data, 2601);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamReadError;
            }
        }

        private eProgramTemplateError SaveVersion6(Stream stream)
        {
            // Writes format 6 the same way as format 5, with the shorter flow records and the
            // added pacing unit byte.
            try
            {
                // 2612 bytes: the 2611-byte image rounded up to even, as GetProgramTemplateSize(6)
                // reports.
                byte[] data = new byte[2612];
                data[0] = 6;
                data[1] = (byte)ManufactureID;
                data[2] = InstrumentID;

                // Header CRC over version, manufacturer and instrument ID, stored high byte first.
                UInt16 crc = ModbusChecksum.CalculateCrc(data, 0, 3);
                data[3] = (byte)(crc >> 8);
                data[4] = (byte)crc;

                if (!RS232PortSettings.SaveToBytes(data, 5))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!ModemPortSettings.SaveToBytes(data, 20))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!USBPortSettings.SaveToBytes(data, 35))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!NetworkSettings.SaveToBytes(data, 50, 1))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!SMSSettings.SaveToBytes(data, 313, 0))
                    return eProgramTemplateError.WriteBasicSettings;

                Int32 i;
                for (i = 0; i < SiteIDSize; i++)
                {
                    if (i < SiteID.Length)
                        data[(353) + i] = (byte)SiteID[i];
                    else
                        data[(353) + i] = 0;
                }

                // Basic CRC over bytes 5 to 368 at 369 and 370, unchanged from format 5.
                crc = ModbusChecksum.CalculateCrc(data, HeaderSize, BasicSize_V5 - 2);
                data[369] = (byte)(crc >> 8);
                data[370] = (byte)crc;

                for (i = 0; i < LocationSize; i++)
                {
                    if (i < Location.Length)
                        data[(371) + i] = (byte)Location[i];
                    else
                        data[(371) + i] = 0;
                }

                Array.Copy(BitConverter.GetBytes(GPSLatitude), 0, data, 401, 4);
                Array.Copy(BitConverter.GetBytes(GPSLongitude), 0, data, 405, 4);

                data[409] = ModbusAddress;
                data[410] = (byte)TimeZoneID;

                Array.Copy(BitConverter.GetBytes((UInt16)PrimaryServerCallInterval), 0, data, 411, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SecondaryServerCallInterval), 0, data, 413, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SMSCallInterval), 0, data, 415, 2);
                data[417] = (byte)MemoryMode;
                data[418] = (byte)(ModemDisabled ? 1 : 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].SaveToBytes(data, (UInt16)(419 + i * 6)))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].SaveToBytes(data, (UInt16)(515 + i * 67), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].SaveToBytes(data, (UInt16)(783 + i * 19), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].SaveToBytes(data, (UInt16)(859 + i * 22), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].SaveToBytes(data,(UInt16)(947 + i * 273), 2))
                        return eProgramTemplateError.WriteProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].SaveToBytes(data, (UInt16)(2039 + i * 14), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //System Alarms
                if (!SystemAlarms.SaveToBytes(data, 2263, 0))
                    return eProgramTemplateError.WriteProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.SaveToBytes(data, 2269, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing unit at 2599 as one byte, then flow source and the double interval.
                data[2599] = (byte)SamplerPacingUnit;
                data[2600] = SamplerPacingFlowSource;
                Array.Copy(BitConverter.GetBytes(SamplerPacingInterval), 0, data, 2601, sizeof(double));

                // Template CRC of bytes 5 to 2608, stored at 2609 and 2610 once every other field
                // is written.
                TemplateCRC = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V5 + ProgParamSizeV6 - 2));
                data[2609] = (byte)(TemplateCRC >> 8);
                data[2610] = (byte)TemplateCRC;

                stream.Write(data, 0, data.Length);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamWriteError;
            }
        }

        //Ver 7
        private eProgramTemplateError LoadVersion7(Stream stream)
        {
            // Reads a format 7 image of 2883 bytes. The basic block is as in format 5, but the
            // device records grow: Flo-Dar 99 bytes from 515, Flo-Tote 35 from 911, Ancho 30 from
            // 1051 and flows 285 from 1171. Alarms then start at 2311, system alarms at 2535 and
            // recipients at 2541, with the pacing fields from 2871.
            try
            {
                Int16 i;
                Encoding encoder = UTF8Encoding.UTF8;
                byte[] data = new byte[2883];

                // Fails as a read error unless all 2883 bytes arrive.
                if (!TStreamHelper.ReadIntoBuffer(stream, data, 0, 2883))
                    return eProgramTemplateError.StreamReadError;

                UInt16 crc1 = Utility.MakeWord(data[4], data[3]);
                UInt16 crc2 = ModbusChecksum.CalculateCrc(data, 3);
                if (crc1 != crc2)
                    return eProgramTemplateError.ChecksumError;

                // 366 + 2512 - 2 = 2876 bytes from offset 5 end at 2880, so the stored CRC is read
                // from 2881 and 2882.
                TemplateCRC = Utility.MakeWord(data[2882], data[2881]);
                crc2 = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V5 + ProgParamSizeV7 - 2));
                if (TemplateCRC != crc2)
                    return eProgramTemplateError.ChecksumError;

                // Only an image whose first byte is 7 is parsed further.
                if (data[0] != 7)
                    return eProgramTemplateError.ReadHeader;

                if ((sbyte)data[1] != ManufactureID)
                    return eProgramTemplateError.InvalidManufactureID;

                if (data[2] != InstrumentID)
                    return eProgramTemplateError.InvalidInstrumentID;

                if (!RS232PortSettings.LoadFromBytes(data, 5))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!ModemPortSettings.LoadFromBytes(data, 20))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!USBPortSettings.LoadFromBytes(data, 35))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!NetworkSettings.LoadFromBytes(data, 50, 1))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!SMSSettings.LoadFromBytes(data, 313, 0))
                    return eProgramTemplateError.ReadBasicSettings;

                SiteID = encoder.GetString(data, 353, SiteIDSize);
                Location = encoder.GetString(data, 371, LocationSize);
                GPSLatitude = BitConverter.ToSingle(data, 401);
                GPSLongitude = BitConverter.ToSingle(data, 405);
                ModbusAddress = data[409];
                // The time zone is still at 410 in format 7, the last format where it sits outside
                // the basic block.
                TimeZoneID = (TimeZoneID)data[410];

                PrimaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 411);
                SecondaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 413);
                SMSCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 415);
                MemoryMode = (eMemoryMode)data[417];
                ModemDisabled = (data[418] != 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].LoadFromBytes(data, (UInt16)(419 + i * 6)))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].LoadFromBytes(data, (UInt16)(515 + i * 99), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].LoadFromBytes(data, (UInt16)(911 + i * 35), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].LoadFromBytes(data, (UInt16)(1051 + i * 30), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].LoadFromBytes(data, (UInt16)(1171 + i * 285), 3))
                        return eProgramTemplateError.ReadProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].LoadFromBytes(data, (UInt16)(2311 + i * 14), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //System Alarms
                if (!SystemAlarms.LoadFromBytes(data, 2535, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.LoadFromBytes(data, 2541, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing unit at 2871, flow source at 2872 and the interval as a double at 2873 to
                // 2880.
                SamplerPacingUnit = (TNBLUnits.eNBLUnitID)data[2871];
                SamplerPacingFlowSource = data[2872];
                SamplerPacingInterval = BitConverter.ToDouble(data, 2873);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamReadError;
            }
        }

        private eProgramTemplateError SaveVersion7(Stream stream)
        {
            // Writes format 7 with the format 5 basic block and the larger device records.
            try
            {
                // 2884 bytes: 2883 rounded up to even, with the last byte left as zero padding.
                byte[] data = new byte[2884];
                data[0] = 7;
                data[1] = (byte)ManufactureID;
                data[2] = InstrumentID;

                UInt16 crc = ModbusChecksum.CalculateCrc(data, 0, 3);
                data[3] = (byte)(crc >> 8);
                data[4] = (byte)crc;

                if (!RS232PortSettings.SaveToBytes(data, 5))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!ModemPortSettings.SaveToBytes(data, 20))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!USBPortSettings.SaveToBytes(data, 35))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!NetworkSettings.SaveToBytes(data, 50, 1))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!SMSSettings.SaveToBytes(data, 313, 0))
                    return eProgramTemplateError.WriteBasicSettings;

                Int32 i;
                for (i = 0; i < SiteIDSize; i++)
                {
                    if (i < SiteID.Length)
                        data[(353) + i] = (byte)SiteID[i];
                    else
                        data[(353) + i] = 0;
                }

                // Basic CRC over bytes 5 to 368 at 369 and 370, as in formats 5 and 6.
                crc = ModbusChecksum.CalculateCrc(data, HeaderSize, BasicSize_V5 - 2);
                data[369] = (byte)(crc >> 8);
                data[370] = (byte)crc;

                for (i = 0; i < LocationSize; i++)
                {
                    if (i < Location.Length)
                        data[(371) + i] = (byte)Location[i];
                    else
                        data[(371) + i] = 0;
                }

                Array.Copy(BitConverter.GetBytes(GPSLatitude), 0, data, 401, 4);
                Array.Copy(BitConverter.GetBytes(GPSLongitude), 0, data, 405, 4);

                data[409] = ModbusAddress;
                data[410] = (byte)TimeZoneID;

                Array.Copy(BitConverter.GetBytes((UInt16)PrimaryServerCallInterval), 0, data, 411, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SecondaryServerCallInterval), 0, data, 413, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SMSCallInterval), 0, data, 415, 2);

                data[417] = (byte)MemoryMode;
                data[418] = (byte)(ModemDisabled ? 1 : 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].SaveToBytes(data, (UInt16)(419 + i * 6)))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].SaveToBytes(data, (UInt16)(515 + i * 99), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].SaveToBytes(data, (UInt16)(911 + i * 35), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].SaveToBytes(data, (UInt16)(1051 + i * 30), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].SaveToBytes(data, (UInt16)(1171 + i * 285), 3))
                        return eProgramTemplateError.WriteProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].SaveToBytes(data, (UInt16)(2311 + i * 14), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //System Alarms
                if (!SystemAlarms.SaveToBytes(data, 2535, 0))
                    return eProgramTemplateError.WriteProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.SaveToBytes(data, 2541, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing unit, flow source and interval at 2871 to 2880.
                data[2871] = (byte)SamplerPacingUnit;
                data[2872] = SamplerPacingFlowSource;
                Array.Copy(BitConverter.GetBytes(SamplerPacingInterval), 0, data, 2873, sizeof(double));

                // Template CRC of bytes 5 to 2880, stored at 2881 and 2882.
                TemplateCRC = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V5 + ProgParamSizeV7 - 2));
                data[2881] = (byte)(TemplateCRC >> 8);
                data[2882] = (byte)TemplateCRC;

                stream.Write(data, 0, data.Length);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamWriteError;
            }
        }

        //Ver 8
        private eProgramTemplateError LoadVersion8(Stream stream)
        {
            // Reads a format 8 image of 2893 bytes. The time zone moves into the basic block at
            // 369, so the basic CRC shifts to 370 and 371 and the location, coordinates and
            // address move to 372, 402, 406 and 410. With the SMS interval gone, memory mode and
            // the modem flag sit at 415 and 416 and log channels start at 417. The device records
            // follow: Flo-Dar from 513, Flo-Tote from 909, Ancho 33 bytes from 1049, flows from
            // 1181.
            try
            {
                Int16 i;
                Encoding encoder = UTF8Encoding.UTF8;
                byte[] data = new byte[2893];

                // Fails as a read error unless all 2893 bytes arrive.
                if (!TStreamHelper.ReadIntoBuffer(stream, data, 0, 2893))
                    return eProgramTemplateError.StreamReadError;

                UInt16 crc1 = Utility.MakeWord(data[4], data[3]);
                UInt16 crc2 = ModbusChecksum.CalculateCrc(data, 3);
                if (crc1 != crc2)
                    return eProgramTemplateError.ChecksumError;

                // 367 + 2521 - 2 = 2886 bytes from offset 5, so the stored CRC is at 2891 and
                // 2892.
                TemplateCRC = Utility.MakeWord(data[2892], data[2891]);
                crc2 = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V8 + ProgParamSizeV8 - 2));
                if (TemplateCRC != crc2)
                    return eProgramTemplateError.ChecksumError;

                // Only an image whose first byte is 8 is parsed further.
                if (data[0] != 8)
                    return eProgramTemplateError.ReadHeader;

                if ((sbyte)data[1] != ManufactureID)
                    return eProgramTemplateError.InvalidManufactureID;

                if (data[2] != InstrumentID)
                    return eProgramTemplateError.InvalidInstrumentID;

                if (!RS232PortSettings.LoadFromBytes(data, 5))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!ModemPortSettings.LoadFromBytes(data, 20))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!USBPortSettings.LoadFromBytes(data, 35))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!NetworkSettings.LoadFromBytes(data, 50, 1))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!SMSSettings.LoadFromBytes(data, 313, 0))
                    return eProgramTemplateError.ReadBasicSettings;

                SiteID = encoder.GetString(data, 353, SiteIDSize);
                // The time zone is read from 369, a byte now covered by the basic CRC.
                TimeZoneID = (TimeZoneID)data[369];
                Location = encoder.GetString(data, 372, LocationSize);
                GPSLatitude = BitConverter.ToSingle(data, 402);
                GPSLongitude = BitConverter.ToSingle(data, 406);
                ModbusAddress = data[410];

                // Only two call intervals are stored from format 8 on; SMSCallInterval keeps its
                // default from Clear.
                PrimaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 411);
                SecondaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 413);
                MemoryMode = (eMemoryMode)data[415];
                ModemDisabled = (data[416] != 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].LoadFromBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].LoadFromBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].LoadFromBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].LoadFromBytes(data, (UInt16)(1049 + i * 33), 2))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].LoadFromBytes(data, (UInt16)(1181 + i * 285), 3))
                        return eProgramTemplateError.ReadProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].LoadFromBytes(data, (UInt16)(2321 + i * 14), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //System Alarms
                if (!SystemAlarms.LoadFromBytes(data, 2545, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.LoadFromBytes(data, 2551, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // After alarms at 2321, system alarms at 2545 and recipients at 2551 come the
                // pacing unit at 2881, the flow source at 2882 and the interval at 2883 to 2890.
                SamplerPacingUnit = (TNBLUnits.eNBLUnitID)data[2881];
                SamplerPacingFlowSource = data[2882];
                SamplerPacingInterval = BitConverter.ToDouble(data, 2883);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamReadError;
            }
        }

        private eProgramTemplateError SaveVersion8(Stream stream)
        {
            // Writes format 8, placing the time zone before the basic CRC is computed so that the
            // CRC covers it.
            try
            {
                // 2894 bytes: 2893 rounded up to even.
                byte[] data = new byte[2894];

                data[0] = 8;
                data[1] = (byte)ManufactureID;
                data[2] = InstrumentID;

                UInt16 crc = ModbusChecksum.CalculateCrc(data, 0, 3);
                data[3] = (byte)(crc >> 8);
                data[4] = (byte)crc;

                if (!RS232PortSettings.SaveToBytes(data, 5))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!ModemPortSettings.SaveToBytes(data, 20))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!USBPortSettings.SaveToBytes(data, 35))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!NetworkSettings.SaveToBytes(data, 50, 1))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!SMSSettings.SaveToBytes(data, 313, 0))
                    return eProgramTemplateError.WriteBasicSettings;

                Int32 i;
                for (i = 0; i < SiteIDSize; i++)
                {
                    if (i < SiteID.Length)
                        data[353 + i] = (byte)SiteID[i];
                    else
                        data[353 + i] = 0;
                }

                // Written before the basic CRC below, which covers bytes 5 to 369 and therefore
                // includes this byte.
                data[369] = (byte)TimeZoneID;
                // BasicSize_V8 - 2 = 365 bytes from offset 5, with the CRC stored at 370 and 371.
                crc = ModbusChecksum.CalculateCrc(data, HeaderSize, BasicSize_V8 - 2);
                data[370] = (byte)(crc >> 8);
                data[371] = (byte)crc;

                // Location now fills 372 to 401, one byte later than in formats 5 to 7.
                for (i = 0; i < LocationSize; i++)
                {
                    if (i < Location.Length)
                        data[(372) + i] = (byte)Location[i];
                    else
                        data[(372) + i] = 0;
                }

                Array.Copy(BitConverter.GetBytes(GPSLatitude), 0, data, 402, 4);
                Array.Copy(BitConverter.GetBytes(GPSLongitude), 0, data, 406, 4);

                data[410] = ModbusAddress;

                // Only the primary and secondary intervals are written; the SMS interval has no
                // slot in this format.
                Array.Copy(BitConverter.GetBytes((UInt16)PrimaryServerCallInterval), 0, data, 411, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SecondaryServerCallInterval), 0, data, 413, 2);

                data[415] = (byte)MemoryMode;
                data[416] = (byte)(ModemDisabled ? 1 : 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].SaveToBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].SaveToBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].SaveToBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].SaveToBytes(data, (UInt16)(1049 + i * 33), 2))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].SaveToBytes(data, (UInt16)(1181 + i * 285), 3))
                        return eProgramTemplateError.WriteProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].SaveToBytes(data, (UInt16)(2321 + i * 14), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //System Alarms
                if (!SystemAlarms.SaveToBytes(data, 2545, 0))
                    return eProgramTemplateError.WriteProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.SaveToBytes(data, 2551, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing unit at 2881, flow source at 2882 and the interval at 2883.
                data[2881] = (byte)SamplerPacingUnit;
                data[2882] = SamplerPacingFlowSource;
                Array.Copy(BitConverter.GetBytes(SamplerPacingInterval), 0, data, 2883, sizeof(double));

                // Template CRC of bytes 5 to 2890, stored at 2891 and 2892.
                TemplateCRC = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V8 + ProgParamSizeV8 - 2));
                data[2891] = (byte)(TemplateCRC >> 8);
                data[2892] = (byte)TemplateCRC;

                stream.Write(data, 0, data.Length);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamWriteError;
            }
        }

        //Ver 9
        private eProgramTemplateError LoadVersion9(Stream stream)
        {
            // Reads a format 9 image of 2966 bytes, laid out like format 8 up to Flo-Tote. Ancho
            // records grow to 45 bytes from 1049, four 5-byte IM9001 records follow at 1229, and
            // flows take 286 bytes each from 1249. Alarms start at 2393, system alarms at 2617 and
            // recipients at 2623, then come the pacing unit at 2953, flow source at 2954, interval
            // at 2955 to 2962 and the new rain totalizer unit at 2963.
            try
            {
                Int16 i;
                Encoding encoder = UTF8Encoding.UTF8;
                // 2966 is already even, so the writer emits exactly this many bytes.
                byte[] data = new byte[2966];

                if (!TStreamHelper.ReadIntoBuffer(stream, data, 0, 2966))
                    return eProgramTemplateError.StreamReadError;

                UInt16 crc1 = Utility.MakeWord(data[4], data[3]);
                UInt16 crc2 = ModbusChecksum.CalculateCrc(data, 3);
                if (crc1 != crc2)
                    return eProgramTemplateError.ChecksumError;

                // 367 + 2594 - 2 = 2959 bytes from offset 5, so the stored CRC is at 2964 and
                // 2965.
                TemplateCRC = Utility.MakeWord(data[2965], data[2964]);
                crc2 = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V9 + ProgParamSizeV9 - 2));
                if (TemplateCRC != crc2)
                    return eProgramTemplateError.ChecksumError;

                // Only an image whose first byte is 9 is parsed further.
                if (data[0] != 9)
                    return eProgramTemplateError.ReadHeader;

                if ((sbyte)data[1] != ManufactureID)
                    return eProgramTemplateError.InvalidManufactureID;

                if (data[2] != InstrumentID)
                    return eProgramTemplateError.InvalidInstrumentID;

                if (!RS232PortSettings.LoadFromBytes(data, 5))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!ModemPortSettings.LoadFromBytes(data, 20))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!USBPortSettings.LoadFromBytes(data, 35))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!NetworkSettings.LoadFromBytes(data, 50, 1))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!SMSSettings.LoadFromBytes(data, 313, 0))
                    return eProgramTemplateError.ReadBasicSettings;

                SiteID = encoder.GetString(data, 353, SiteIDSize);
                // Time zone and basic CRC positions are the same as in format 8.
                TimeZoneID = (TimeZoneID)data[369];
                Location = encoder.GetString(data, 372, LocationSize);
                GPSLatitude = BitConverter.ToSingle(data, 402);
                GPSLongitude = BitConverter.ToSingle(data, 406);
                ModbusAddress = data[410];

                PrimaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 411);
                SecondaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 413);
                MemoryMode = (eMemoryMode)data[415];
                ModemDisabled = (data[416] != 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].LoadFromBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].LoadFromBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].LoadFromBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].LoadFromBytes(data, (UInt16)(1049 + i * 45), 3))
                        return eProgramTemplateError.ReadProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].LoadFromBytes(data, (UInt16)(1229 + i * 5), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].LoadFromBytes(data, (UInt16)(1249 + i * 286), 4))
                        return eProgramTemplateError.ReadProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].LoadFromBytes(data, (UInt16)(2393 + i * 14), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //System Alarms
                if (!SystemAlarms.LoadFromBytes(data, 2617, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.LoadFromBytes(data, 2623, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                SamplerPacingUnit = (TNBLUnits.eNBLUnitID)data[2953];
                SamplerPacingFlowSource = data[2954];
                SamplerPacingInterval = BitConverter.ToDouble(data, 2955);
                // Format 9 is the first format to store the rain totalizer unit.
                RainTotalizerUnit = (TNBLUnits.eNBLUnitID)data[2963];

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamReadError;
            }
        }

        private eProgramTemplateError SaveVersion9(Stream stream)
        {
            // Writes format 9 like format 8, adding the IM9001 records and the rain totalizer
            // unit.
            try
            {
                // 2966 bytes, already even, so no pad byte is added.
                byte[] data = new byte[2966];

                data[0] = 9;
                data[1] = (byte)ManufactureID;
                data[2] = InstrumentID;

                UInt16 crc = ModbusChecksum.CalculateCrc(data, 0, 3);
                data[3] = (byte)(crc >> 8);
                data[4] = (byte)crc;

                if (!RS232PortSettings.SaveToBytes(data, 5))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!ModemPortSettings.SaveToBytes(data, 20))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!USBPortSettings.SaveToBytes(data, 35))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!NetworkSettings.SaveToBytes(data, 50, 1))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!SMSSettings.SaveToBytes(data, 313, 0))
                    return eProgramTemplateError.WriteBasicSettings;

                Int32 i;
                for (i = 0; i < SiteIDSize; i++)
                {
                    if (i < SiteID.Length)
                        data[353 + i] = (byte)SiteID[i];
                    else
                        data[353 + i] = 0;
                }

                // Time zone at 369 goes in before the basic CRC, which covers it.
                data[369] = (byte)TimeZoneID;
                crc = ModbusChecksum.CalculateCrc(data, HeaderSize, BasicSize_V9 - 2);
                data[370] = (byte)(crc >> 8);
                data[371] = (byte)crc;

                for (i = 0; i < LocationSize; i++)
                {
                    if (i < Location.Length)
                        data[(372) + i] = (byte)Location[i];
                    else
                        data[(372) + i] = 0;
                }

                Array.Copy(BitConverter.GetBytes(GPSLatitude), 0, data, 402, 4);
                Array.Copy(BitConverter.GetBytes(GPSLongitude), 0, data, 406, 4);

                data[410] = ModbusAddress;

                Array.Copy(BitConverter.GetBytes((UInt16)PrimaryServerCallInterval), 0, data, 411, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SecondaryServerCallInterval), 0, data, 413, 2);

                data[415] = (byte)MemoryMode;
                data[416] = (byte)(ModemDisabled ? 1 : 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].SaveToBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].SaveToBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].SaveToBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].SaveToBytes(data, (UInt16)(1049 + i * 45), 3))
                        return eProgramTemplateError.WriteProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].SaveToBytes(data, (UInt16)(1229 + i * 5), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].SaveToBytes(data, (UInt16)(1249 + i * 286), 4))
                        return eProgramTemplateError.WriteProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].SaveToBytes(data, (UInt16)(2393 + i * 14), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //System Alarms
                if (!SystemAlarms.SaveToBytes(data, 2617, 0))
                    return eProgramTemplateError.WriteProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.SaveToBytes(data, 2623, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                data[2953] = (byte)SamplerPacingUnit;
                data[2954] = SamplerPacingFlowSource;
                Array.Copy(BitConverter.GetBytes(SamplerPacingInterval), 0, data, 2955, sizeof(double));
                // Rain totalizer unit at 2963, the last field before the template CRC.
                data[2963] = (byte)RainTotalizerUnit;

                // Template CRC of bytes 5 to 2963, stored at 2964 and 2965.
                TemplateCRC = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V9 + ProgParamSizeV9 - 2));
                data[2964] = (byte)(TemplateCRC >> 8);
                data[2965] = (byte)TemplateCRC;

                stream.Write(data, 0, data.Length);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamWriteError;
            }
        }

        //Ver 10
        private eProgramTemplateError LoadVersion10(Stream stream)
        {
            // Reads format 10, 2982 bytes. It is like format 9 except that Ancho records take 49
            // bytes, which pushes IM9001 to 1245, flows to 1265, alarms to 2409, system alarms to
            // 2633, recipients to 2639 and the pacing and rain fields to 2969 through 2979.
            try
            {
                Int16 i;
                Encoding encoder = UTF8Encoding.UTF8;
                byte[] data = new byte[2982];

                // Fails as a read error unless all 2982 bytes arrive.
                if (!TStreamHelper.ReadIntoBuffer(stream, data, 0, 2982))
                    return eProgramTemplateError.StreamReadError;

                UInt16 crc1 = Utility.MakeWord(data[4], data[3]);
                UInt16 crc2 = ModbusChecksum.CalculateCrc(data, 3);
                if (crc1 != crc2)
                    return eProgramTemplateError.ChecksumError;

                // 367 + 2610 - 2 = 2975 bytes from offset 5, so the stored CRC is at 2980 and
                // 2981.
                TemplateCRC = Utility.MakeWord(data[2981], data[2980]);
                crc2 = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V10 + ProgParamSizeV10 - 2));
                if (TemplateCRC != crc2)
                    return eProgramTemplateError.ChecksumError;

                // Only an image whose first byte is 10 is parsed further.
                if (data[0] != 10)
                    return eProgramTemplateError.ReadHeader;

                if ((sbyte)data[1] != ManufactureID)
                    return eProgramTemplateError.InvalidManufactureID;

                if (data[2] != InstrumentID)
                    return eProgramTemplateError.InvalidInstrumentID;

                if (!RS232PortSettings.LoadFromBytes(data, 5))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!ModemPortSettings.LoadFromBytes(data, 20))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!USBPortSettings.LoadFromBytes(data, 35))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!NetworkSettings.LoadFromBytes(data, 50, 1))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!SMSSettings.LoadFromBytes(data, 313, 0))
                    return eProgramTemplateError.ReadBasicSettings;

                SiteID = encoder.GetString(data, 353, SiteIDSize);
                TimeZoneID = (TimeZoneID)data[369];
                Location = encoder.GetString(data, 372, LocationSize);
                GPSLatitude = BitConverter.ToSingle(data, 402);
                GPSLongitude = BitConverter.ToSingle(data, 406);
                ModbusAddress = data[410];

                PrimaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 411);
                SecondaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 413);
                MemoryMode = (eMemoryMode)data[415];
                ModemDisabled = (data[416] != 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].LoadFromBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].LoadFromBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].LoadFromBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].LoadFromBytes(data, (UInt16)(1049 + i * 49), 4))
                        return eProgramTemplateError.ReadProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].LoadFromBytes(data, (UInt16)(1245 + i * 5), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].LoadFromBytes(data, (UInt16)(1265 + i * 286), 4))
                        return eProgramTemplateError.ReadProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].LoadFromBytes(data, (UInt16)(2409 + i * 14), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //System Alarms
                if (!SystemAlarms.LoadFromBytes(data, 2633, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.LoadFromBytes(data, 2639, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing unit at 2969, flow source at 2970, interval at 2971 to 2978 and rain unit
                // at 2979.
                SamplerPacingUnit = (TNBLUnits.eNBLUnitID)data[2969];
                SamplerPacingFlowSource = data[2970];
                SamplerPacingInterval = BitConverter.ToDouble(data, 2971);
                RainTotalizerUnit = (TNBLUnits.eNBLUnitID)data[2979];

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamReadError;
            }
        }

        private eProgramTemplateError SaveVersion10(Stream stream)
        {
            // Writes format 10, identical to format 9 apart from the larger Ancho records and the
            // shifted offsets after them.
            try
            {
                // 2982 bytes, already even.
                byte[] data = new byte[2982];

                data[0] = 10;
                data[1] = (byte)ManufactureID;
                data[2] = InstrumentID;

                UInt16 crc = ModbusChecksum.CalculateCrc(data, 0, 3);
                data[3] = (byte)(crc >> 8);
                data[4] = (byte)crc;

                if (!RS232PortSettings.SaveToBytes(data, 5))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!ModemPortSettings.SaveToBytes(data, 20))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!USBPortSettings.SaveToBytes(data, 35))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!NetworkSettings.SaveToBytes(data, 50, 1))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!SMSSettings.SaveToBytes(data, 313, 0))
                    return eProgramTemplateError.WriteBasicSettings;

                Int32 i;
                for (i = 0; i < SiteIDSize; i++)
                {
                    if (i < SiteID.Length)
                        data[353 + i] = (byte)SiteID[i];
                    else
                        data[353 + i] = 0;
                }

                data[369] = (byte)TimeZoneID;
                // Basic CRC over 365 bytes from 5, the same range as formats 8 and 9.
                crc = ModbusChecksum.CalculateCrc(data, HeaderSize, BasicSize_V10 - 2);
                data[370] = (byte)(crc >> 8);
                data[371] = (byte)crc;

                for (i = 0; i < LocationSize; i++)
                {
                    if (i < Location.Length)
                        data[(372) + i] = (byte)Location[i];
                    else
                        data[(372) + i] = 0;
                }

                Array.Copy(BitConverter.GetBytes(GPSLatitude), 0, data, 402, 4);
                Array.Copy(BitConverter.GetBytes(GPSLongitude), 0, data, 406, 4);

                data[410] = ModbusAddress;

                Array.Copy(BitConverter.GetBytes((UInt16)PrimaryServerCallInterval), 0, data, 411, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SecondaryServerCallInterval), 0, data, 413, 2);

                data[415] = (byte)MemoryMode;
                data[416] = (byte)(ModemDisabled ? 1 : 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].SaveToBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].SaveToBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].SaveToBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].SaveToBytes(data, (UInt16)(1049 + i * 49), 4))
                        return eProgramTemplateError.WriteProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].SaveToBytes(data, (UInt16)(1245 + i * 5), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].SaveToBytes(data, (UInt16)(1265 + i * 286), 4))
                        return eProgramTemplateError.WriteProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].SaveToBytes(data, (UInt16)(2409 + i * 14), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //System Alarms
                if (!SystemAlarms.SaveToBytes(data, 2633, 0))
                    return eProgramTemplateError.WriteProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.SaveToBytes(data, 2639, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing and rain fields at 2969 to 2979.
                data[2969] = (byte)SamplerPacingUnit;
                data[2970] = SamplerPacingFlowSource;
                Array.Copy(BitConverter.GetBytes(SamplerPacingInterval), 0, data, 2971, sizeof(double));
                data[2979] = (byte)RainTotalizerUnit;

                // Template CRC of bytes 5 to 2979, stored at 2980 and 2981.
                TemplateCRC = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V10 + ProgParamSizeV10 - 2));
                data[2980] = (byte)(TemplateCRC >> 8);
                data[2981] = (byte)TemplateCRC;

                stream.Write(data, 0, data.Length);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamWriteError;
            }
        }

        //Ver 11
        private eProgramTemplateError LoadVersion11(Stream stream)
        {
            // Reads format 11, 2994 bytes. Ancho records take 53 bytes, IM9001 sits at 1261, flows
            // take 285 bytes from 1281, alarms start at 2421, system alarms at 2645 and recipients
            // at 2651, with the pacing and rain fields from 2981 to 2991.
            try
            {
                Int16 i;
                Encoding encoder = UTF8Encoding.UTF8;
                byte[] data = new byte[2994];

                // Fails as a read error unless all 2994 bytes arrive.
                if (!TStreamHelper.ReadIntoBuffer(stream, data, 0, 2994))
                    return eProgramTemplateError.StreamReadError;

                UInt16 crc1 = Utility.MakeWord(data[4], data[3]);
                UInt16 crc2 = ModbusChecksum.CalculateCrc(data, 3);
                if (crc1 != crc2)
                    return eProgramTemplateError.ChecksumError;

                // 367 + 2622 - 2 = 2987 bytes from offset 5, so the stored CRC is at 2992 and
                // 2993.
                TemplateCRC = Utility.MakeWord(data[2993], data[2992]);
                crc2 = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V11 + ProgParamSizeV11 - 2));
                if (TemplateCRC != crc2)
                    return eProgramTemplateError.ChecksumError;

                // Only an image whose first byte is 11 is parsed further.
                if (data[0] != 11)
                    return eProgramTemplateError.ReadHeader;

                if ((sbyte)data[1] != ManufactureID)
                    return eProgramTemplateError.InvalidManufactureID;

                if (data[2] != InstrumentID)
                    return eProgramTemplateError.InvalidInstrumentID;

                if (!RS232PortSettings.LoadFromBytes(data, 5))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!ModemPortSettings.LoadFromBytes(data, 20))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!USBPortSettings.LoadFromBytes(data, 35))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!NetworkSettings.LoadFromBytes(data, 50, 1))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!SMSSettings.LoadFromBytes(data, 313, 0))
                    return eProgramTemplateError.ReadBasicSettings;

                SiteID = encoder.GetString(data, 353, SiteIDSize);
                TimeZoneID = (TimeZoneID)data[369];
                Location = encoder.GetString(data, 372, LocationSize);
                GPSLatitude = BitConverter.ToSingle(data, 402);
                GPSLongitude = BitConverter.ToSingle(data, 406);
                ModbusAddress = data[410];

                PrimaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 411);
                SecondaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 413);
                MemoryMode = (eMemoryMode)data[415];
                ModemDisabled = (data[416] != 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].LoadFromBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].LoadFromBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].LoadFromBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].LoadFromBytes(data, (UInt16)(1049 + i * 53), 5))
                        return eProgramTemplateError.ReadProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].LoadFromBytes(data, (UInt16)(1261 + i * 5), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].LoadFromBytes(data, (UInt16)(1281 + i * 285), 5))
                        return eProgramTemplateError.ReadProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].LoadFromBytes(data, (UInt16)(2421 + i * 14), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //System Alarms
                if (!SystemAlarms.LoadFromBytes(data, 2645, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.LoadFromBytes(data, 2651, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing unit at 2981, flow source at 2982, interval at 2983 to 2990 and rain unit
                // at 2991.
                SamplerPacingUnit = (TNBLUnits.eNBLUnitID)data[2981];
                SamplerPacingFlowSource = data[2982];
                SamplerPacingInterval = BitConverter.ToDouble(data, 2983);
                RainTotalizerUnit = (TNBLUnits.eNBLUnitID)data[2991];

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamReadError;
            }
        }

        private eProgramTemplateError SaveVersion11(Stream stream)
        {
            // Writes format 11, with the larger Ancho records and the shorter flow records it
            // uses.
            try
            {
                // 2994 bytes, already even.
                byte[] data = new byte[2994];

                data[0] = 11;
                data[1] = (byte)ManufactureID;
                data[2] = InstrumentID;

                UInt16 crc = ModbusChecksum.CalculateCrc(data, 0, 3);
                data[3] = (byte)(crc >> 8);
                data[4] = (byte)crc;

                if (!RS232PortSettings.SaveToBytes(data, 5))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!ModemPortSettings.SaveToBytes(data, 20))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!USBPortSettings.SaveToBytes(data, 35))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!NetworkSettings.SaveToBytes(data, 50, 1))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!SMSSettings.SaveToBytes(data, 313, 0))
                    return eProgramTemplateError.WriteBasicSettings;

                Int32 i;
                for (i = 0; i < SiteIDSize; i++)
                {
                    if (i < SiteID.Length)
                        data[353 + i] = (byte)SiteID[i];
                    else
                        data[353 + i] = 0;
                }

                data[369] = (byte)TimeZoneID;
                // Basic CRC over bytes 5 to 369, stored at 370 and 371.
                crc = ModbusChecksum.CalculateCrc(data, HeaderSize, BasicSize_V11 - 2);
                data[370] = (byte)(crc >> 8);
                data[371] = (byte)crc;

                for (i = 0; i < LocationSize; i++)
                {
                    if (i < Location.Length)
                        data[(372) + i] = (byte)Location[i];
                    else
                        data[(372) + i] = 0;
                }

                Array.Copy(BitConverter.GetBytes(GPSLatitude), 0, data, 402, 4);
                Array.Copy(BitConverter.GetBytes(GPSLongitude), 0, data, 406, 4);

                data[410] = ModbusAddress;

                Array.Copy(BitConverter.GetBytes((UInt16)PrimaryServerCallInterval), 0, data, 411, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SecondaryServerCallInterval), 0, data, 413, 2);

                data[415] = (byte)MemoryMode;
                data[416] = (byte)(ModemDisabled ? 1 : 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].SaveToBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].SaveToBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].SaveToBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].SaveToBytes(data, (UInt16)(1049 + i * 53), 5))
                        return eProgramTemplateError.WriteProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].SaveToBytes(data, (UInt16)(1261 + i * 5), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].SaveToBytes(data, (UInt16)(1281 + i * 285), 5))
                        return eProgramTemplateError.WriteProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].SaveToBytes(data, (UInt16)(2421 + i * 14), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //System Alarms
                if (!SystemAlarms.SaveToBytes(data, 2645, 0))
                    return eProgramTemplateError.WriteProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.SaveToBytes(data, 2651, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing and rain fields at 2981 to 2991.
                data[2981] = (byte)SamplerPacingUnit;
                data[2982] = SamplerPacingFlowSource;
                Array.Copy(BitConverter.GetBytes(SamplerPacingInterval), 0, data, 2983, sizeof(double));
                data[2991] = (byte)RainTotalizerUnit;

                // Template CRC of bytes 5 to 2991, stored at 2992 and 2993.
                TemplateCRC = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V11 + ProgParamSizeV11 - 2));
                data[2992] = (byte)(TemplateCRC >> 8);
                data[2993] = (byte)TemplateCRC;

                stream.Write(data, 0, data.Length);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamWriteError;
            }
        }

        //Ver 12
        private eProgramTemplateError LoadVersion12(Stream stream)
        {
            // Reads format 12, 3118 bytes. It is format 11 plus four 30-byte US9000 records at
            // 1281, which pushes flows (286 bytes each) to 1401, alarms to 2545, system alarms to
            // 2769, recipients to 2775 and the pacing and rain fields to 3105 through 3115.
            try
            {
                Int16 i;
                Encoding encoder = UTF8Encoding.UTF8;
                byte[] data = new byte[3118];

                // Fails as a read error unless all 3118 bytes arrive.
                if (!TStreamHelper.ReadIntoBuffer(stream, data, 0, 3118))
                    return eProgramTemplateError.StreamReadError;

                UInt16 crc1 = Utility.MakeWord(data[4], data[3]);
                UInt16 crc2 = ModbusChecksum.CalculateCrc(data, 3);
                if (crc1 != crc2)
                    return eProgramTemplateError.ChecksumError;

                // 367 + 2746 - 2 = 3111 bytes from offset 5, so the stored CRC is at 3116 and
                // 3117.
                TemplateCRC = Utility.MakeWord(data[3117], data[3116]);
                crc2 = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V12 + ProgParamSizeV12 - 2));
                if (TemplateCRC != crc2)
                    return eProgramTemplateError.ChecksumError;

                // Only an image whose first byte is 12 is parsed further.
                if (data[0] != 12)
                    return eProgramTemplateError.ReadHeader;

                if ((sbyte)data[1] != ManufactureID)
                    return eProgramTemplateError.InvalidManufactureID;

                if (data[2] != InstrumentID)
                    return eProgramTemplateError.InvalidInstrumentID;

                if (!RS232PortSettings.LoadFromBytes(data, 5))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!ModemPortSettings.LoadFromBytes(data, 20))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!USBPortSettings.LoadFromBytes(data, 35))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!NetworkSettings.LoadFromBytes(data, 50, 1))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!SMSSettings.LoadFromBytes(data, 313, 0))
                    return eProgramTemplateError.ReadBasicSettings;

                SiteID = encoder.GetString(data, 353, SiteIDSize);
                TimeZoneID = (TimeZoneID)data[369];
                Location = encoder.GetString(data, 372, LocationSize);
                GPSLatitude = BitConverter.ToSingle(data, 402);
                GPSLongitude = BitConverter.ToSingle(data, 406);
                ModbusAddress = data[410];

                PrimaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 411);
                SecondaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 413);
                MemoryMode = (eMemoryMode)data[415];
                ModemDisabled = (data[416] != 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].LoadFromBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].LoadFromBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].LoadFromBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].LoadFromBytes(data, (UInt16)(1049 + i * 53), 5))
                        return eProgramTemplateError.ReadProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].LoadFromBytes(data, (UInt16)(1261 + i * 5), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //US9000 Ports
                for (i = 0; i < PortCount; i++)
                    if (!US9000Settings[i].LoadFromBytes(data, (UInt16)(1281 + i * 30), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].LoadFromBytes(data, (UInt16)(1401 + i * 286), 6))
                        return eProgramTemplateError.ReadProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].LoadFromBytes(data, (UInt16)(2545 + i * 14), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //System Alarms
                if (!SystemAlarms.LoadFromBytes(data, 2769, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.LoadFromBytes(data, 2775, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing unit at 3105, flow source at 3106, interval at 3107 to 3114 and rain unit
                // at 3115.
                SamplerPacingUnit = (TNBLUnits.eNBLUnitID)data[3105];
                SamplerPacingFlowSource = data[3106];
                SamplerPacingInterval = BitConverter.ToDouble(data, 3107);
                RainTotalizerUnit = (TNBLUnits.eNBLUnitID)data[3115];

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamReadError;
            }
        }

        private eProgramTemplateError SaveVersion12(Stream stream)
        {
            // Writes format 12, the first format whose image includes the US9000 records.
            try
            {
                // 3118 bytes, already even.
                byte[] data = new byte[3118];

                data[0] = 12;
                data[1] = (byte)ManufactureID;
                data[2] = InstrumentID;

                UInt16 crc = ModbusChecksum.CalculateCrc(data, 0, 3);
                data[3] = (byte)(crc >> 8);
                data[4] = (byte)crc;

                if (!RS232PortSettings.SaveToBytes(data, 5))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!ModemPortSettings.SaveToBytes(data, 20))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!USBPortSettings.SaveToBytes(data, 35))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!NetworkSettings.SaveToBytes(data, 50, 1))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!SMSSettings.SaveToBytes(data, 313, 0))
                    return eProgramTemplateError.WriteBasicSettings;

                Int32 i;
                for (i = 0; i < SiteIDSize; i++)
                {
                    if (i < SiteID.Length)
                        data[353 + i] = (byte)SiteID[i];
                    else
                        data[353 + i] = 0;
                }

                data[369] = (byte)TimeZoneID;
                // Basic CRC over bytes 5 to 369, stored at 370 and 371.
                crc = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V12 - 2));
                data[370] = (byte)(crc >> 8);
                data[371] = (byte)crc;

                for (i = 0; i < LocationSize; i++)
                {
                    if (i < Location.Length)
                        data[(372) + i] = (byte)Location[i];
                    else
                        data[(372) + i] = 0;
                }

                Array.Copy(BitConverter.GetBytes(GPSLatitude), 0, data, 402, 4);
                Array.Copy(BitConverter.GetBytes(GPSLongitude), 0, data, 406, 4);

                data[410] = ModbusAddress;

                Array.Copy(BitConverter.GetBytes((UInt16)PrimaryServerCallInterval), 0, data, 411, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SecondaryServerCallInterval), 0, data, 413, 2);

                data[415] = (byte)MemoryMode;
                data[416] = (byte)(ModemDisabled ? 1 : 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].SaveToBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].SaveToBytes(data, (UInt16)(513 + i * 99), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].SaveToBytes(data, (UInt16)(909 + i * 35), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].SaveToBytes(data, (UInt16)(1049 + i * 53), 5))
                        return eProgramTemplateError.WriteProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].SaveToBytes(data, (UInt16)(1261 + i * 5), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //US9000 Ports
                for (i = 0; i < PortCount; i++)
                    if (!US9000Settings[i].SaveToBytes(data, (UInt16)(1281 + i * 30), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].SaveToBytes(data, (UInt16)(1401 + i * 286), 6))
                        return eProgramTemplateError.WriteProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].SaveToBytes(data, (UInt16)(2545 + i * 14), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //System Alarms
                if (!SystemAlarms.SaveToBytes(data, 2769, 0))
                    return eProgramTemplateError.WriteProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.SaveToBytes(data, 2775, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing and rain fields at 3105 to 3115.
                data[3105] = (byte)SamplerPacingUnit;
                data[3106] = SamplerPacingFlowSource;
                Array.Copy(BitConverter.GetBytes(SamplerPacingInterval), 0, data, 3107, sizeof(double));
                data[3115] = (byte)RainTotalizerUnit;

                // Template CRC of bytes 5 to 3115, stored at 3116 and 3117.
                TemplateCRC = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V12 + ProgParamSizeV12 - 2));
                data[3116] = (byte)(TemplateCRC >> 8);
                data[3117] = (byte)TemplateCRC;

                stream.Write(data, 0, data.Length);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamWriteError;
            }
        }

        //Ver 13
        private eProgramTemplateError LoadVersion13(Stream stream)
        {
            // Reads a format 13 image, the only format that carries UnitPreferences. Its Flo-Dar,
            // Flo-Tote and Ancho records are each 2 bytes shorter than in format 12 and its US9000
            // records 1 byte shorter. These are the same devices whose level and velocity units,
            // or level unit only for US9000, LoadFromStream moves into UnitPreferences when the
            // image is older.
            try
            {
                Int16 i;
                Encoding encoder = UTF8Encoding.UTF8;
                // 3014 bytes. Up to the log channels the layout matches format 8. Then come 12
                // bytes of unit preferences at 513, Flo-Dar 97 bytes from 525, Flo-Tote 33 from
                // 913, Ancho 51 from 1045, IM9001 from 1249, US9000 29 from 1269, flows 264 from
                // 1385, alarms from 2441, system alarms at 2665, recipients at 2671, and the
                // pacing and rain fields from 3001 to 3011.
                byte[] data = new byte[3014];

                // Fails as a read error unless all 3014 bytes arrive.
                if (!TStreamHelper.ReadIntoBuffer(stream, data, 0, 3014))
                    return eProgramTemplateError.StreamReadError;

                UInt16 crc1 = Utility.MakeWord(data[4], data[3]);
                UInt16 crc2 = ModbusChecksum.CalculateCrc(data, 3);
                if (crc1 != crc2)
                    return eProgramTemplateError.ChecksumError;

                // 367 + 2642 - 2 = 3007 bytes from offset 5, so the stored CRC is at 3012 and
                // 3013.
                TemplateCRC = Utility.MakeWord(data[3013], data[3012]);
                crc2 = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V13 + ProgParamSizeV13 - 2));
                if (TemplateCRC != crc2)
                    return eProgramTemplateError.ChecksumError;

                // Only an image whose first byte is 13 is parsed further. LoadFromStream then
                // skips the unit migration for this version.
                if (data[0] != 13)
                    return eProgramTemplateError.ReadHeader;

                if ((sbyte)data[1] != ManufactureID)
                    return eProgramTemplateError.InvalidManufactureID;

                if (data[2] != InstrumentID)
                    return eProgramTemplateError.InvalidInstrumentID;

                if (!RS232PortSettings.LoadFromBytes(data, 5))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!ModemPortSettings.LoadFromBytes(data, 20))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!USBPortSettings.LoadFromBytes(data, 35))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!NetworkSettings.LoadFromBytes(data, 50, 1))
                    return eProgramTemplateError.ReadBasicSettings;

                if (!SMSSettings.LoadFromBytes(data, 313, 0))
                    return eProgramTemplateError.ReadBasicSettings;

                SiteID = encoder.GetString(data, 353, SiteIDSize);
                // Time zone at 369 inside the basic block, as in formats 8 to 12.
                TimeZoneID = (TimeZoneID)data[369];
                Location = encoder.GetString(data, 372, LocationSize);
                GPSLatitude = BitConverter.ToSingle(data, 402);
                GPSLongitude = BitConverter.ToSingle(data, 406);
                ModbusAddress = data[410];

                PrimaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 411);
                SecondaryServerCallInterval = (eCallInterval)BitConverter.ToUInt16(data, 413);
                MemoryMode = (eMemoryMode)data[415];
                ModemDisabled = (data[416] != 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].LoadFromBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.ReadProgramParameters;

                //V13 unit preferences
                if (!UnitPreferences.LoadFromBytes(data, 513, 1))
                    return eProgramTemplateError.ReadProgramParameters;

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].LoadFromBytes(data, (UInt16)(513 + 12 + i * 97), 2))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].LoadFromBytes(data, (UInt16)(909 + 4 + i * 33), 2))
                        return eProgramTemplateError.ReadProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].LoadFromBytes(data, (UInt16)(1045 + i * 51), 6))
                        return eProgramTemplateError.ReadProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].LoadFromBytes(data, (UInt16)(1249 + i * 5), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //US9000 Ports
                for (i = 0; i < PortCount; i++)
                    if (!US9000Settings[i].LoadFromBytes(data, (UInt16)(1269 + i * 29), 1))
                        return eProgramTemplateError.ReadProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].LoadFromBytes(data, (UInt16)(1385 + i * 264), 7))
                        return eProgramTemplateError.ReadProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].LoadFromBytes(data, (UInt16)(2441 + i * 14), 0))
                        return eProgramTemplateError.ReadProgramParameters;

                //System Alarms
                if (!SystemAlarms.LoadFromBytes(data, 2665, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.LoadFromBytes(data, 2671, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing unit at 3001, flow source at 3002, interval at 3003 to 3010 and rain unit
                // at 3011.
                SamplerPacingUnit = (TNBLUnits.eNBLUnitID)data[3001];
                SamplerPacingFlowSource = data[3002];
                SamplerPacingInterval = BitConverter.ToDouble(data, 3003);
                RainTotalizerUnit = (TNBLUnits.eNBLUnitID)data[3011];

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamReadError;
            }
        }

        private eProgramTemplateError SaveVersion13(Stream stream)
        {
            // Writes format 13. SaveToStream skips the unit copy-back for this version, so the
            // device records are written as they stand and the port units come from
            // UnitPreferences at 513.
            try
            {
                // 3014 bytes, already even, so there is no pad byte.
                byte[] data = new byte[3014];

                data[0] = 13;
                data[1] = (byte)ManufactureID;
                data[2] = InstrumentID;

                UInt16 crc = ModbusChecksum.CalculateCrc(data, 0, 3);
                data[3] = (byte)(crc >> 8);
                data[4] = (byte)crc;

                if (!RS232PortSettings.SaveToBytes(data, 5))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!ModemPortSettings.SaveToBytes(data, 20))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!USBPortSettings.SaveToBytes(data, 35))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!NetworkSettings.SaveToBytes(data, 50, 1))
                    return eProgramTemplateError.WriteBasicSettings;

                if (!SMSSettings.SaveToBytes(data, 313, 0))
                    return eProgramTemplateError.WriteBasicSettings;

                Int32 i;
                for (i = 0; i < SiteIDSize; i++)
                {
                    if (i < SiteID.Length)
                        data[353 + i] = (byte)SiteID[i];
                    else
                        data[353 + i] = 0;
                }

                data[369] = (byte)TimeZoneID;
                // Basic CRC over bytes 5 to 369, stored at 370 and 371 before the program records
                // are written.
                crc = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V13 - 2));
                data[370] = (byte)(crc >> 8);
                data[371] = (byte)crc;

                for (i = 0; i < LocationSize; i++)
                {
                    if (i < Location.Length)
                        data[(372) + i] = (byte)Location[i];
                    else
                        data[(372) + i] = 0;
                }

                Array.Copy(BitConverter.GetBytes(GPSLatitude), 0, data, 402, 4);
                Array.Copy(BitConverter.GetBytes(GPSLongitude), 0, data, 406, 4);

                data[410] = ModbusAddress;

                Array.Copy(BitConverter.GetBytes((UInt16)PrimaryServerCallInterval), 0, data, 411, 2);
                Array.Copy(BitConverter.GetBytes((UInt16)SecondaryServerCallInterval), 0, data, 413, 2);

                data[415] = (byte)MemoryMode;
                data[416] = (byte)(ModemDisabled ? 1 : 0);

                //Log Channels
                for (i = 0; i < LogChannelCount; i++)
                    if (!LogChannels[i].SaveToBytes(data, (UInt16)(417 + i * 6)))
                        return eProgramTemplateError.WriteProgramParameters;

                //V13 unit preferences
                UnitPreferences.SaveToBytes(data, 513, 1);

                //Flo-Dar Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloDarSettings[i].SaveToBytes(data, (UInt16)(513 + 12 + i * 97), 2))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flo-Tote Ports
                for (i = 0; i < PortCount; i++)
                    if (!FloTote3Settings[i].SaveToBytes(data, (UInt16)(909 + 4 + i * 33), 2))
                        return eProgramTemplateError.WriteProgramParameters;

                //Ancho Ports
                for (i = 0; i < PortCount; i++)
                    if (!AnchoSettings[i].SaveToBytes(data, (UInt16)(1045 + i * 51), 6))
                        return eProgramTemplateError.WriteProgramParameters;

                //IM9001 Ports
                for (i = 0; i < PortCount; i++)
                    if (!IM9001Settings[i].SaveToBytes(data, (UInt16)(1249 + i * 5), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //US9000 Ports
                for (i = 0; i < PortCount; i++)
                    if (!US9000Settings[i].SaveToBytes(data, (UInt16)(1269 + i * 29), 1))
                        return eProgramTemplateError.WriteProgramParameters;

                //Flows
                for (i = 0; i < FlowSettingCount; i++)
                    if (!FlowSettings[i].SaveToBytes(data, (UInt16)(1385 + i * 264), 7))
                        return eProgramTemplateError.WriteProgramParameters;

                //Channel Alarms
                for (i = 0; i < ChannelAlarmCount; i++)
                    if (!ChannelAlarms[i].SaveToBytes(data, (UInt16)(2441 + i * 14), 0))
                        return eProgramTemplateError.WriteProgramParameters;

                //System Alarms
                if (!SystemAlarms.SaveToBytes(data, 2665, 0))
                    return eProgramTemplateError.WriteProgramParameters;

                //Recipient Alerts
                if (!AlarmRecipients.SaveToBytes(data, 2671, 0))
                    return eProgramTemplateError.ReadProgramParameters;

                // Pacing and rain fields at 3001 to 3011.
                data[3001] = (byte)SamplerPacingUnit;
                data[3002] = SamplerPacingFlowSource;
                Array.Copy(BitConverter.GetBytes(SamplerPacingInterval), 0, data, 3003, sizeof(double));
                data[3011] = (byte)RainTotalizerUnit;

                // Template CRC of bytes 5 to 3011, computed after every field including the unit
                // preferences, and stored at 3012 and 3013.
                TemplateCRC = ModbusChecksum.CalculateCrc(data, (UInt32)HeaderSize, (UInt32)(BasicSize_V13 + ProgParamSizeV13 - 2));
                data[3012] = (byte)(TemplateCRC >> 8);
                data[3013] = (byte)TemplateCRC;

                // The full 3014-byte buffer goes to the stream in one write.
                stream.Write(data, 0, data.Length);

                return eProgramTemplateError.Success;
            }
            catch
            {
                return eProgramTemplateError.StreamWriteError;
            }
        }
        #endregion
    }
}
