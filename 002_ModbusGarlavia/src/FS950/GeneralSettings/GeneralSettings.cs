/*
 * Holds the settings of one FS950 instrument and converts them between live properties, an XML
 * document and a fixed binary record of 425 bytes: a 14-byte header followed by a 411-byte body.
 * The tracked setters store a value, mark the cached body CRC stale and raise OnDataChanged.
 * Reading BodyCrc or HeaderCrc then serializes the whole object into a scratch stream to recompute
 * both CRCs. Loading a binary stream first peeks at the version byte; the version 1 reader then
 * checks both CRCs and the identity fields before copying values out of the buffer. SetXMLString
 * and LoadFromStream both clear the object first, and the network and SMS sub-objects read and
 * write their own spans of the same byte buffer.
 */
namespace Modbus.Garlavia.FS950.GeneralSettings
{
    using System;
    using System.Text;
    using System.Xml;
    using System.IO;
    using Modbus.Garlavia.FS950.Enumerations;

    /// <summary>
    /// The version 1 reader and writer each hard-code the same byte offsets. If a field moves in
    /// one but not the other, the CRCs still match but values come back in the wrong properties, so
    /// both sides must be changed together.
    /// </summary>
    public class GeneralSettings : IGeneralSettings
    {
        /// <summary>
        /// Byte length of the SiteId slot at body offsets 52 to 67. On save the text is cut or
        /// zero-padded to exactly this length.
        /// </summary>
        private const byte SiteIdSize = 16;
        /// <summary>
        /// Byte length of the Location slot at offsets 375 to 404, which sits between the SMS block
        /// and the GPS floats.
        /// </summary>
        private const byte LocationSize = 30;
        
        /// <summary>
        /// 14 = file number (1) + manufacturer id (2) + instrument id (2) + version (1) + body
        /// length (4) + body CRC (2) + header CRC (2), so the body begins at offset 14.
        /// </summary>
        private const int Version1HeaderSize = 14; 
        /// <summary>
        /// Body length written into header bytes 6 to 9 and checked on load. Together with the
        /// header the record spans offsets 0 to 424, and the last body field, the UTC offset at 421
        /// to 424, ends exactly there.
        /// </summary>
        private const int Version1BodySize = 411;

        /// <summary>
        /// Created lazily and used by the XML overloads that take no culture. Numbers such as the
        /// GPS floats are therefore written and read with a '.' decimal separator whatever the
        /// machine's culture, so 40.5 stays "40.5" rather than "40,5".
        /// </summary>
        private System.Globalization.CultureInfo _enUS = null;
        private System.Globalization.CultureInfo enUS
        {
            get
            {
                return _enUS ?? (_enUS = new System.Globalization.CultureInfo("en-US"));
            }
        }

        /// <summary>
        /// Shared argument for TrimEnd in the SiteId and Location setters, so only trailing NUL
        /// characters are stripped.
        /// </summary>
        private readonly char[] _nullTrimParam = new char[] { '\0' };

        /// <summary>
        /// Backing field for Version. Clear and the binary writer also set it directly to 1,
        /// without raising a change event.
        /// </summary>
        private byte _version;
        /// <summary>
        /// Cached body CRC, where null means stale. The tracked setters set it to null, and the
        /// BodyCrc and HeaderCrc getters refill it by serializing the object.
        /// </summary>
        private ushort? _bodyCrc;
        /// <summary>
        /// Cached header CRC. The header CRC covers the stored body CRC, so HeaderCrc also treats
        /// this value as stale whenever _bodyCrc is null.
        /// </summary>
        private ushort? _headerCrc;

        private ushort _rs485InputBufferSize;
        private ushort _rs485OutputBufferSize;
        private ushort _rs485MinimumTimeout;
        private ushort _rs485MaximumTimeout;
        private EndianOrderType _rs485RegisterDataOrder;

        private ushort _usbInputBufferSize;
        private ushort _usbOutputBufferSize;
        private ushort _usbMinimumTimeout;
        private ushort _usbMaximumTimeout;
        private EndianOrderType _usbRegisterDataOrder;

        private ushort _modemInputBufferSize;
        private ushort _modemOutputBufferSize;
        private ushort _modemMinimumTimeout;
        private ushort _modemMaximumTimeout;
        private EndianOrderType _modemRegisterDataOrder;

        private BaudRateType _rs485BaudRate;
        private ParityType _rs485Parity;

        private BaudRateType _modemBaudRate;
        private ParityType _modemParity;

        private byte _languageId;
        private string _siteId;
        private string _location;
        private byte _modbusAddress;
        private TimeZoneType _timeZone;
        private TimeFormatType _timeFormat;
        private BacklightIntensityLevelType _backlightIntensityLevel;
        private ushort _userPasswordforUiSecurity;
        /// <summary>
        /// The initial slide show values (enabled, with logged channels, alarms and totalizers
        /// shown and a duration of 5) are the same ones Clear assigns.
        /// </summary>
        private byte _slideShowEnable = 1;
        private byte _slideShowDisplayLoggedChannels = 1;
        private byte _slideShowDisplayAlarms = 1;
        private byte _slideShowDisplayTotalizers = 1;
        private byte _slideShowSlideDuration = 5;


        /// <summary>
        /// Stored as a signed 32-bit value in the last four body bytes. In XML it is written under
        /// BasicSettings.
        /// </summary>
        private int _timeOffsetWithRespectToUTC;

        /// <summary>
        /// A public constructor to clear General Settings flags and initialize them to default settings
        /// </summary>
        public GeneralSettings()
        {
            // Both sub-objects must exist before Clear runs, because Clear calls Clear on each of
            // them.
            SmsServerSettings = new SmsSettings();
            ServerSettings = new NetworkSettings();
            // Passing false keeps construction from raising OnDataChanged.
            this.Clear(false);
        }
        /// <summary>
        /// Gets the type of file (0x19 for all General Settings files)
        /// </summary>
        public byte FileNumber { get; private set; }

        /// <summary>
        /// Gets the manufacturer ID (Garlavia).
        /// </summary>
        public ManufacturerIdType ManufacturerId { get; private set; }

        /// <summary>
        /// Gets the device type (FS950).
        /// </summary>
        public InstrumentIdType InstrumentId { get; private set; }

        /// <summary>
        /// Gets the device template version of the file.
        /// 1 is the current version.  This layout is fixed in order to preserve
        /// backwards compatibility.  Changes to a template can only be made via
        /// the addition of new versions.
        /// </summary>
        public byte CurrentVersion { get { return 1; } }

        /// <summary>
        /// Get the version of the file, defaults to the latest version.
        /// </summary>
        public byte Version
        {
            get { return _version; }
            // Changing the version only marks the CRCs stale. The value also selects the layout
            // FinalizeFile serializes with, and only version 1 has a writer, so any other value
            // makes both CRC getters return 0.
            set { _version = value; _bodyCrc = null; this.DoDataChanged("Version"); }
        }

        /// <summary>
        /// The calculated CRC of the body.  Can only be changed by changing the
        /// file version or value within the file.  Control will initiate a full
        /// load, store and recalculation of the CRC in order to report total
        /// global changes.  Generally this value is ignored.
        /// </summary>
        public ushort BodyCrc
        {
            get
            {
                // The CRC is computed on demand. FinalizeFile writes the whole record into a
                // scratch stream, and the version 1 writer fills both _bodyCrc and _headerCrc as a
                // side effect.
                if (_bodyCrc == null)
                {
                    _bodyCrc = 0;
                    try
                    {
                        // Serializing also resets FileNumber, ManufacturerId, InstrumentId and
                        // _version to their version 1 values, so reading a CRC can change those
                        // properties.
                        FinalizeFile();
                    } catch
                    {
                        // On failure both caches hold 0, so the getters return 0 instead of
                        // throwing. No retry happens until a setter clears _bodyCrc again.
                        _bodyCrc = 0;
                        _headerCrc = 0;
                    }
                }
                return _bodyCrc.Value;
            }
        }

        /// <summary>
        /// The calculated CRC of the header.  Can only be changed by changing the
        /// file version or value within the file.  Control will initiate a full
        /// load, store and recalculation of the CRC in order to report total
        /// global changes.  Generally this value is ignored.
        /// </summary>
        public ushort HeaderCrc
        {
            get
            {
                // Setters only null _bodyCrc, and the header CRC covers it, so a null body CRC
                // forces this to be recomputed too.
                if (_headerCrc == null || _bodyCrc == null)
                {
                    // Only this cache is zeroed before the attempt. If serialization fails,
                    // _bodyCrc may still be null, and then the next read tries again.
                    _headerCrc = 0;
                    try
                    {
                        FinalizeFile();
                    } catch
                    {
                        _headerCrc = 0;
                    }
                }
                return _headerCrc.Value;
            }
        }

        public ushort Rs485InputBufferSize
        {
            get { return _rs485InputBufferSize; }
            // The tracked setters all follow this pattern: store the value, mark the body CRC
            // stale so both CRC getters recompute, then raise OnDataChanged with the property
            // name. No equality check is made, so assigning the current value still raises the
            // event.
            set { _rs485InputBufferSize = value; _bodyCrc = null; this.DoDataChanged("Rs485InputBufferSize"); }
        }
        public ushort Rs485OutputBufferSize
        {
            get { return _rs485OutputBufferSize; }
            set { _rs485OutputBufferSize = value; _bodyCrc = null; this.DoDataChanged("Rs485OutputBufferSize"); }
        }
        public ushort Rs485MinimumTimeout
        {
            get { return _rs485MinimumTimeout; }
            set { _rs485MinimumTimeout = value; _bodyCrc = null; this.DoDataChanged("Rs485MinimumTimeout"); }
        }
        public ushort Rs485MaximumTimeout
        {
            get { return _rs485MaximumTimeout; }
            set { _rs485MaximumTimeout = value; _bodyCrc = null; this.DoDataChanged("Rs485MaximumTimeout"); }
        }
        public EndianOrderType Rs485RegisterDataOrder
        {
            get { return _rs485RegisterDataOrder; }
            set { _rs485RegisterDataOrder = value; _bodyCrc = null; this.DoDataChanged("Rs485RegisterDataOrder"); }
        }

        public ushort UsbInputBufferSize
        {
            get { return _usbInputBufferSize; }
            set { _usbInputBufferSize = value; _bodyCrc = null; this.DoDataChanged("UsbInputBufferSize"); }
        }
        public ushort UsbOutputBufferSize
        {
            get { return _usbOutputBufferSize; }
            set { _usbOutputBufferSize = value; _bodyCrc = null; this.DoDataChanged("UsbOutputBufferSize"); }
        }
        public ushort UsbMinimumTimeout
        {
            get { return _usbMinimumTimeout; }
            set { _usbMinimumTimeout = value; _bodyCrc = null; this.DoDataChanged("UsbMinimumTimeout"); }
        }
        public ushort UsbMaximumTimeout
        {
            get { return _usbMaximumTimeout; }
            set { _usbMaximumTimeout = value; _bodyCrc = null; this.DoDataChanged("UsbMaximumTimeout"); }
        }
        public EndianOrderType UsbRegisterDataOrder
        {
            get { return _usbRegisterDataOrder; }
            set { _usbRegisterDataOrder = value; _bodyCrc = null; this.DoDataChanged("UsbRegisterDataOrder"); }
        }

        public ushort ModemInputBufferSize
        {
            get { return _modemInputBufferSize; }
            set { _modemInputBufferSize = value; _bodyCrc = null; this.DoDataChanged("ModemInputBufferSize"); }
        }
        public ushort ModemOutputBufferSize
        {
            get { return _modemOutputBufferSize; }
            set { _modemOutputBufferSize = value; _bodyCrc = null; this.DoDataChanged("ModemOutputBufferSize"); }
        }
        public ushort ModemMinimumTimeout
        {
            get { return _modemMinimumTimeout; }
            set { _modemMinimumTimeout = value; _bodyCrc = null; this.DoDataChanged("ModemMinimumTimeout"); }
        }
        public ushort ModemMaximumTimeout
        {
            get { return _modemMaximumTimeout; }
            set { _modemMaximumTimeout = value; _bodyCrc = null; this.DoDataChanged("ModemMaximumTimeout"); }
        }
        public EndianOrderType ModemRegisterDataOrder
        {
            get { return _modemRegisterDataOrder; }
            set { _modemRegisterDataOrder = value; _bodyCrc = null; this.DoDataChanged("ModemRegisterDataOrder"); }
        }

        public BaudRateType Rs485BaudRate
        {
            get { return _rs485BaudRate; }
            set { _rs485BaudRate = value; _bodyCrc = null; this.DoDataChanged("Rs485BaudRate"); }
        }
        public ParityType Rs485Parity
        {
            get { return _rs485Parity; }
            set { _rs485Parity = value; _bodyCrc = null; this.DoDataChanged("Rs485Parity"); }
        }

        public BaudRateType ModemBaudRate
        {
            get { return _modemBaudRate; }
            set { _modemBaudRate = value; _bodyCrc = null; this.DoDataChanged("ModemBaudRate"); }
        }

        public ParityType ModemParity
        {
            get { return _modemParity; }
            set { _modemParity = value; _bodyCrc = null; this.DoDataChanged("ModemParity"); }
        }

        public byte LanguageId
        {
            get { return _languageId; }
            set { _languageId = value; _bodyCrc = null; this.DoDataChanged("LanguageId"); }
        }
        
        public string SiteId
        {
            get { return _siteId; }
            // Trailing NUL characters, such as the zero padding of the binary slot, are removed
            // before storing, and a null value throws from TrimEnd. Text longer than 16 bytes is
            // accepted here and only cut when the record is saved.
            set { _siteId = value.TrimEnd(_nullTrimParam); _bodyCrc = null; this.DoDataChanged("SiteId"); }
        }
        
        public string Location
        {
            get { return _location; }
            // Trailing NULs are trimmed here too. On save the UTF-8 text is cut or padded to the
            // 30-byte slot.
            set { _location = value.TrimEnd(_nullTrimParam); }
        }
        
        public byte ModbusAddress
        {
            get { return _modbusAddress; }
            set { _modbusAddress = value; _bodyCrc = null; this.DoDataChanged("ModbusAddress"); }
        }
        
        public TimeZoneType TimeZone
        {
            get { return _timeZone; }
            set { _timeZone = value; _bodyCrc = null; this.DoDataChanged("TimeZone"); }
        }
        
        public TimeFormatType TimeFormat
        {
            get { return _timeFormat; }
            set { _timeFormat = value; _bodyCrc = null; this.DoDataChanged("TimeFormat"); }
        }
        
        public BacklightIntensityLevelType BacklightIntensityLevel
        {
            get { return _backlightIntensityLevel; }
            set { _backlightIntensityLevel = value; _bodyCrc = null; this.DoDataChanged("BacklightIntensityLevel"); }
        }
        
        public NetworkSettings ServerSettings { get; private set; }

        public SmsSettings SmsServerSettings { get; private set; }
        
        public float GpsLatitude { get; set; }
        
        public float GpsLongitude { get; set; }
        
        public bool Io9000Enabled { get; set; }
        
        public ushort UserPasswordforUiSecurity
        {
            get { return _userPasswordforUiSecurity; }
            set { _userPasswordforUiSecurity = value; _bodyCrc = null; this.DoDataChanged("UserPasswordforUiSecurity"); }
        }

        public byte SlideShowEnable
        {
            get { return _slideShowEnable; }
            set { _slideShowEnable = value; _bodyCrc = null; this.DoDataChanged("SlideShowEnable"); }
        }

        public byte SlideShowDisplayLoggedChannels
        {
            get { return _slideShowDisplayLoggedChannels; }
            set { _slideShowDisplayLoggedChannels = value; _bodyCrc = null; this.DoDataChanged("SlideShowDisplayLoggedChannels"); }
        }

        public byte SlideShowDisplayAlarms
        {
            get { return _slideShowDisplayAlarms; }
            set { _slideShowDisplayAlarms = value; _bodyCrc = null; this.DoDataChanged("SlideShowDisplayAlarms"); }
        }

        public byte SlideShowDisplayTotalizers
        {
            get { return _slideShowDisplayTotalizers; }
            set { _slideShowDisplayTotalizers = value; _bodyCrc = null; this.DoDataChanged("SlideShowDisplayTotalizers"); }
        }

        public byte SlideShowSlideDuration
        {
            get { return _slideShowSlideDuration; }
            set { _slideShowSlideDuration = value; _bodyCrc = null; this.DoDataChanged("SlideShowSlideDuration"); }
        }

        public int TimeOffsetWithRespectToUTC
        {
            get { return _timeOffsetWithRespectToUTC; }
            set { _timeOffsetWithRespectToUTC = value; _bodyCrc = null; this.DoDataChanged("TimeOffsetWithRespectToUTC"); }
        }

        /// <summary>
        /// The argument carries the changed property's name, or an empty string after the public
        /// Clear or a successful stream load to mean the whole set was replaced.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Handlers run synchronously, inside the setter that made the change. The method is
        /// virtual, so a subclass can intercept every notification.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        /// <summary>
        /// Public interface to clear the general settings data.
        /// </summary>
        public void Clear()
        {
            // Resets all fields and then raises a single OnDataChanged with an empty name, rather
            // than one event per field.
            Clear(true);
        }

        /// <summary>
        /// Private method to clear the general settings data, called on construction.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            // The identity values go through private auto-property setters, which raise no events.
            FileNumber = 0x19;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.FS950;
            // Fields are assigned directly rather than through their properties, which is why
            // resetting raises no per-field events.
            _version = CurrentVersion;
            _rs485InputBufferSize = 255;
            _rs485OutputBufferSize = 255;
            _rs485MinimumTimeout = 30;
            _rs485MaximumTimeout = 5000;
            _rs485RegisterDataOrder = EndianOrderType.Little;

            _usbInputBufferSize = 255;
            _usbOutputBufferSize = 255;
            _usbMinimumTimeout = 30;
            _usbMaximumTimeout = 5000;
            _usbRegisterDataOrder = EndianOrderType.Little;

            _modemInputBufferSize = 255;
            _modemOutputBufferSize = 255;
            _modemMinimumTimeout = 30;
            _modemMaximumTimeout = 5000;
            _modemRegisterDataOrder = EndianOrderType.Little;

            _rs485BaudRate = Enumerations.BaudRateType.Baud115200;
            _rs485Parity = ParityType.None;

            _modemBaudRate = Enumerations.BaudRateType.Baud115200;
            _modemParity = ParityType.None;

            _languageId = 0;
            _siteId = string.Empty;
            _modbusAddress = 2;

            _timeZone = TimeZoneType.Mountain_Time;
            _timeFormat = TimeFormatType.MonthDayYear24Hour;
            _backlightIntensityLevel = BacklightIntensityLevelType.Percent50;

            
            _slideShowDisplayAlarms = 1;
            _slideShowDisplayLoggedChannels = 1;
            _slideShowDisplayTotalizers = 1;
            _slideShowEnable = 1;
            _slideShowSlideDuration = 5;


            // Location is set through its property, which only trims the text and raises nothing.
            Location = string.Empty;
            GpsLatitude = 0;
            GpsLongitude = 0;
            Io9000Enabled = false;
            _userPasswordforUiSecurity = 0;

            // Both CRC caches are marked stale, so the next read of BodyCrc or HeaderCrc
            // serializes the default values.
            _bodyCrc = null;
            _headerCrc = null;

            // The network and SMS sub-objects are reset in place rather than replaced, so
            // references callers hold to them stay valid.
            SmsServerSettings.Clear();
            ServerSettings.Clear();
            
            _timeOffsetWithRespectToUTC = 0;

            // The constructor passes false; the public Clear, and SetXMLString through it, pass
            // true.
            if (callDataChangedEvent)
                DoDataChanged(string.Empty); 
        }

        /// <summary>
        /// Returns a string describing the current state of this instance.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder();

            str.AppendFormat("File Version: {0}", Version);

            str.AppendFormat("\r\nManufacture ID: {0}", ManufacturerId);
            str.AppendFormat("\r\nInstrument ID: {0}", InstrumentId);
            
            str.AppendFormat("\r\n\r\nRS485 Port Settings:\r\n");
            str.AppendFormat("\r\nRs485 InputBufferSize: {0}", Rs485InputBufferSize);
            str.AppendFormat("\r\nRs485 OutputBufferSize: {0}", Rs485OutputBufferSize);
            str.AppendFormat("\r\nRs485 BaudRate: {0}", Rs485BaudRate);
            str.AppendFormat("\r\nRs485 Parity: {0}", Rs485Parity);
            str.AppendFormat("\r\nRs485 MinimumTimeout: {0}", Rs485MinimumTimeout);
            str.AppendFormat("\r\nRs485 MaximumTimeout: {0}", Rs485MaximumTimeout);
            str.AppendFormat("\r\nRs485 RegisterDataOrder: {0}", Rs485RegisterDataOrder);

            str.AppendFormat("\r\n\r\nUSB Port Settings:\r\n");
            str.AppendFormat("\r\nUsbInputBufferSize: {0}", UsbInputBufferSize);
            str.AppendFormat("\r\nUsbOutputBufferSize: {0}", UsbOutputBufferSize);
            str.AppendFormat("\r\n UsbMinimumTimeout: {0}", UsbMinimumTimeout);
            str.AppendFormat("\r\nUsbMaximumTimeout: {0}", UsbMaximumTimeout);
            str.AppendFormat("\r\nUsbRegisterDataOrder: {0}", UsbRegisterDataOrder);

            str.AppendFormat("\r\n\r\nModem Port Settings:\r\n");
            str.AppendFormat("\r\nModemInputBufferSize: {0}", ModemInputBufferSize);
            str.AppendFormat("\r\nModemOutputBufferSize: {0}", ModemOutputBufferSize);
            str.AppendFormat("\r\nModemMinimumTimeout: {0}", ModemMinimumTimeout);
            str.AppendFormat("\r\nModemMaximumTimeout: {0}", ModemMaximumTimeout);
            str.AppendFormat("\r\nModemRegisterDataOrder: {0}", ModemRegisterDataOrder);
            str.AppendFormat("\r\nModemBaudRate: {0}", ModemBaudRate);
            str.AppendFormat("\r\nModemParity: {0}", ModemParity);

            str.AppendFormat("\r\n\r\nBasic Settings:\r\n");
            str.AppendFormat("\r\nLanguageId: {0}", LanguageId);
            str.AppendFormat("\r\nSiteId: {0}", SiteId);
            str.AppendFormat("\r\nModbusAddress: {0}", ModbusAddress);
            str.AppendFormat("\r\nTimeZone: {0}", TimeZone);
            str.AppendFormat("\r\nTimeFormat: {0}", TimeFormat);
            str.AppendFormat("\r\nBacklightIntensityLevel: {0}", BacklightIntensityLevel);

            str.AppendFormat("\r\n\r\nNetwork Server Settings:\r\n{0}", ServerSettings);
            str.AppendFormat("\r\n\r\nSMS Server Settings:\r\n{0}", SmsServerSettings);

            str.AppendFormat("\r\n\r\nUser Parameters:\r\n");
            str.AppendFormat("\r\nLocation: {0}", Location);
            str.AppendFormat("\r\nGPSLatitude: {0}", GpsLatitude);
            str.AppendFormat("\r\nGPSLongitude: {0}", GpsLongitude);
            str.AppendFormat("\r\nIO9000 Enabled: {0}", Io9000Enabled);
            str.AppendFormat("\r\nUser Password: {0}", UserPasswordforUiSecurity);

            // Reading BodyCrc here may serialize the whole object to refresh the cache, which also
            // stamps the identity fields and version with their version 1 values.
            str.AppendFormat("\r\n\r\nTemplateCRC: 0x{0:X4}", BodyCrc);
            return str.ToString();
        }

        /// <summary>
        /// Returns an XML string containing all data from this instance and
        /// sub instances to this contains.  This is for general configuration
        /// of all settings that are stored on the Device as a general setting
        /// control.  It is recommended that the user should store this XML data
        /// as a configuration file only using this data.
        /// </summary>
        public string GetXMLString()
        {
            // Defaults to en-US so the XML text does not depend on the machine's culture.
            return GetXMLString(this.enUS);
        }

        /// <summary>
        /// Returns an XML string containing all data from this instance and
        /// sub instances to this contains.  This is for general configuration
        /// of all settings that are stored on the Device as a general setting
        /// control.  It is recommended that the user should store this XML data
        /// as a configuration file only using this data.
        /// </summary>
        /// <param name="cInfo">The culture info to provide to default data</param>
        /// <returns>A string containing the XML of this instance of <see cref="GeneralSettings"/></returns>
        public string GetXMLString(System.Globalization.CultureInfo cInfo)
        {
            // cInfo becomes the StringWriter's format provider, but every number is already
            // formatted with cInfo before it reaches the XML writer. StringWriter reports UTF-16
            // as its encoding, so the XML declaration names utf-16.
            using (System.IO.StringWriter sw = new StringWriter(cInfo))
            {
                using (XmlTextWriter writer = new XmlTextWriter(sw))
                {
                    writer.Formatting = Formatting.Indented;

                    // Passing true writes standalone="yes" into the declaration.
                    writer.WriteStartDocument(true);
                    // The nesting is GeneralSettings, then Site, then one element per section.
                    // SetXMLString takes the root's first child as Site, so this order must stay.
                    writer.WriteStartElement("GeneralSettings");
                    writer.WriteStartElement("Site");

                    writer.WriteStartElement("FileHeader");
                    // The numeric and enum settings are written as numbers through casts.
                    // ManufacturerId and InstrumentId are the exception: they are written as enum
                    // names and parsed back with Enum.Parse.
                    writer.WriteAttributeString("FileVersion", this.Version.ToString(cInfo));
                    writer.WriteAttributeString("ManufactureID", this.ManufacturerId.ToString());
                    writer.WriteAttributeString("InstrumentID", this.InstrumentId.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("RS485PortSettings");
                    writer.WriteAttributeString("InBufferSize", ((short)this.Rs485InputBufferSize).ToString(cInfo));
                    writer.WriteAttributeString("OutBufferSize", ((short)this.Rs485OutputBufferSize).ToString(cInfo));
                    writer.WriteAttributeString("MinResponseTime", this.Rs485MinimumTimeout.ToString(cInfo));
                    writer.WriteAttributeString("MaxResponseTime", this.Rs485MaximumTimeout.ToString(cInfo));
                    writer.WriteAttributeString("EndianOrder", ((short)this.Rs485RegisterDataOrder).ToString(cInfo));
                    writer.WriteAttributeString("Baud", ((int)this.Rs485BaudRate).ToString(cInfo));
                    writer.WriteAttributeString("Parity", ((short)this.Rs485Parity).ToString(cInfo));
                    writer.WriteEndElement();

                    // The USB section has no Baud or Parity attributes, and the reader does not
                    // look for any.
                    writer.WriteStartElement("USBPortSettings");
                    writer.WriteAttributeString("InBufferSize", ((short)this.UsbInputBufferSize).ToString(cInfo));
                    writer.WriteAttributeString("OutBufferSize", ((short)this.UsbOutputBufferSize).ToString(cInfo));
                    writer.WriteAttributeString("MinResponseTime", this.UsbMinimumTimeout.ToString(cInfo));
                    writer.WriteAttributeString("MaxResponseTime", this.UsbMaximumTimeout.ToString(cInfo));
                    writer.WriteAttributeString("EndianOrder", ((short)this.UsbRegisterDataOrder).ToString(cInfo));
                    writer.WriteEndElement();

                    writer.WriteStartElement("ModemPortSettings");
                    writer.WriteAttributeString("InBufferSize", ((short)this.ModemInputBufferSize).ToString(cInfo));
                    writer.WriteAttributeString("OutBufferSize", ((short)this.ModemOutputBufferSize).ToString(cInfo));
                    writer.WriteAttributeString("MinResponseTime", this.ModemMinimumTimeout.ToString(cInfo));
                    writer.WriteAttributeString("MaxResponseTime", this.ModemMaximumTimeout.ToString(cInfo));
                    writer.WriteAttributeString("EndianOrder", ((short)this.ModemRegisterDataOrder).ToString(cInfo));
                    writer.WriteAttributeString("Baud", ((int)this.ModemBaudRate).ToString(cInfo));
                    writer.WriteAttributeString("Parity", ((short)this.ModemParity).ToString(cInfo));
                    writer.WriteEndElement();

                    writer.WriteStartElement("BasicSettings");
                    writer.WriteAttributeString("Language", this.LanguageId.ToString(cInfo));
                    writer.WriteAttributeString("SiteID", this.SiteId);
                    writer.WriteAttributeString("ModbusAddress", this.ModbusAddress.ToString(cInfo));
                    writer.WriteAttributeString("TimeZoneID", ((short)this.TimeZone).ToString(cInfo));
                    // Written under BasicSettings, although in the binary record it occupies the
                    // last body bytes, away from the other time fields.
                    writer.WriteAttributeString("TimeOffsetWithRespectToUTC", this.TimeOffsetWithRespectToUTC.ToString(cInfo));
                    writer.WriteAttributeString("TimeDateFormat", ((short)this.TimeFormat).ToString(cInfo));
                    writer.WriteAttributeString("BacklightLevel", ((short)this.BacklightIntensityLevel).ToString(cInfo));
                    writer.WriteEndElement();

                    writer.WriteStartElement("NetworkSettings");
                    // The four modem parameters go out as P1 to P4 from indices 0 to 3.
                    // SetXMLString feeds them back to the same indices.
                    writer.WriteAttributeString("P1", this.ServerSettings.GetModemParameterString(0));
                    writer.WriteAttributeString("P2", this.ServerSettings.GetModemParameterString(1));
                    writer.WriteAttributeString("P3", this.ServerSettings.GetModemParameterString(2));
                    writer.WriteAttributeString("P4", this.ServerSettings.GetModemParameterString(3));
                    // ModemFrequency is written through a byte cast and read back through
                    // Convert.ToInt16, so its numeric value must fit in a byte to round-trip
                    // unchanged.
                    writer.WriteAttributeString("ModemFrequency", ((byte)ServerSettings.ModemFrequency).ToString(cInfo));
                    writer.WriteAttributeString("ServerIP", this.ServerSettings.ServerIPAddress);
                    writer.WriteAttributeString("ServerPort", this.ServerSettings.ServerPortNumber.ToString(cInfo));
                    writer.WriteEndElement();

                    writer.WriteStartElement("SMSSettings");
                    writer.WriteAttributeString("ServiceCenterAddress", this.SmsServerSettings.ServiceCenterAddress);
                    writer.WriteAttributeString("EmailGateway", this.SmsServerSettings.EmailGateway);
                    writer.WriteEndElement();

                    writer.WriteStartElement("UserParameters");
                    writer.WriteAttributeString("Location", this.Location);
                    // Floats are formatted with cInfo, so with the default en-US culture a
                    // latitude of -33.25 is written as "-33.25".
                    writer.WriteAttributeString("GPSLatitude", this.GpsLatitude.ToString(cInfo));
                    writer.WriteAttributeString("GPSLongitude", this.GpsLongitude.ToString(cInfo));
                    // Boolean formatting ignores the provider and gives "True" or "False", which
                    // Convert.ToBoolean parses back.
                    writer.WriteAttributeString("Io9000Enable", this.Io9000Enabled.ToString(cInfo));
                    writer.WriteAttributeString("UserPassword", this.UserPasswordforUiSecurity.ToString(cInfo));
                    writer.WriteEndElement();
                    // The slide show settings form a separate sibling section after
                    // UserParameters, still inside Site.
                    writer.WriteStartElement("StatusDisplaySetup");
                    writer.WriteAttributeString("SlideShowEnable", this.SlideShowEnable.ToString(cInfo));
                    writer.WriteAttributeString("SlideShowDisplayLoggedChannels", this.SlideShowDisplayLoggedChannels.ToString(cInfo));
                    writer.WriteAttributeString("SlideShowDisplayAlarms", this.SlideShowDisplayAlarms.ToString(cInfo));
                    writer.WriteAttributeString("SlideShowDisplayTotalizers", this.SlideShowDisplayTotalizers.ToString(cInfo));
                    writer.WriteAttributeString("SlideShowSlideDuration", this.SlideShowSlideDuration.ToString(cInfo));
                    writer.WriteEndElement();

                    // These close Site and then GeneralSettings, balancing the two elements opened
                    // at the start.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    // Flush pushes the writer's buffered text into the StringWriter before its
                    // contents are read.
                    return sw.ToString();
                }
            }
        }

        /// <summary>
        /// Sets the XML string from an XML setup document of <see cref="GeneralSettings"/> data.
        /// This will clear the <see cref="GeneralSettings"/> instance prior to
        /// setting the new data/values.
        /// </summary>
        /// <param name="xmlString">An XML document to configure this instance of <see cref="GeneralSettings"/></param>
        public void SetXMLString(string xmlString)
        {
            // Parses with en-US, matching what the parameterless GetXMLString writes.
            this.SetXMLString(this.enUS, xmlString);
        }

        /// <summary>
        /// Sets the XML string from an XML setup document of <see cref="GeneralSettings"/> data.
        /// This will clear the <see cref="GeneralSettings"/> instance prior to
        /// setting the new data/values.
        /// </summary>
        /// <param name="cInfo">The Format provider to use when dealing with default data in the calculations</param>
        /// <param name="xmlString">An XML document to configure this instance of <see cref="GeneralSettings"/></param>
        public void SetXMLString(System.Globalization.CultureInfo cInfo, string xmlString)
        {
            // Clearing first raises one OnDataChanged with an empty name, and each property
            // assignment below then raises its own event. If parsing fails partway, the sections
            // not yet read keep their defaults.
            this.Clear();

            XmlDocument readXML = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the document are not
            // fetched.
            readXML.XmlResolver = null;
            // LoadXml throws XmlException when the text is not well-formed XML.
            readXML.LoadXml(xmlString);

            if (readXML == null || readXML.DocumentElement == null)
            {
                throw new InvalidOperationException("XML data is invalid.");
            }

            // The first child of the root is expected to be the Site element holding all the
            // sections; a missing section makes the lookup yield null and the attribute read throw.
            XmlNode page = readXML.DocumentElement.FirstChild;

            // The indexer returns the first child element with that name, or null when the section
            // is missing.
            XmlElement element = page["FileHeader"];
            // Setting Version through its property marks the CRCs stale. Any byte is accepted
            // here, but only 1 can be serialized later.
            this.Version = Convert.ToByte(element.GetAttribute("FileVersion"), cInfo);
            // Enum.Parse accepts a member name or a number and throws ArgumentException for an
            // unknown name. These identity values are overwritten with Garlavia and FS950 by the
            // next save or CRC read.
            this.ManufacturerId = (ManufacturerIdType)Enum.Parse(typeof(ManufacturerIdType), element.GetAttribute("ManufactureID"));
            this.InstrumentId = (InstrumentIdType)Enum.Parse(typeof(InstrumentIdType), element.GetAttribute("InstrumentID"));

            element = page["RS485PortSettings"];
            // A missing attribute comes back from GetAttribute as an empty string, which the
            // numeric conversions reject with FormatException. An out-of-range value such as 70000
            // for a ushort throws OverflowException.
            this.Rs485InputBufferSize = Convert.ToUInt16(element.GetAttribute("InBufferSize"), cInfo);
            this.Rs485OutputBufferSize = Convert.ToUInt16(element.GetAttribute("OutBufferSize"), cInfo);
            // Baud is parsed as a full Int32 because it is written as an int. The enum cast
            // accepts any number, whether or not it names a member.
            this.Rs485BaudRate = (BaudRateType)Convert.ToInt32(element.GetAttribute("Baud"), cInfo);
            this.Rs485Parity = (ParityType)Convert.ToInt16(element.GetAttribute("Parity"), cInfo);
            this.Rs485MinimumTimeout = Convert.ToUInt16(element.GetAttribute("MinResponseTime"), cInfo);
            this.Rs485MaximumTimeout = Convert.ToUInt16(element.GetAttribute("MaxResponseTime"), cInfo);
            this.Rs485RegisterDataOrder = (EndianOrderType)Convert.ToInt16(element.GetAttribute("EndianOrder"), cInfo);

            element = page["USBPortSettings"];
            this.UsbInputBufferSize = Convert.ToUInt16(element.GetAttribute("InBufferSize"), cInfo);
            this.UsbOutputBufferSize = Convert.ToUInt16(element.GetAttribute("OutBufferSize"), cInfo);
            this.UsbMinimumTimeout = Convert.ToUInt16(element.GetAttribute("MinResponseTime"), cInfo);
            this.UsbMaximumTimeout = Convert.ToUInt16(element.GetAttribute("MaxResponseTime"), cInfo);
            this.UsbRegisterDataOrder = (EndianOrderType)Convert.ToInt16(element.GetAttribute("EndianOrder"), cInfo);

            element = page["ModemPortSettings"];
            this.ModemInputBufferSize = Convert.ToUInt16(element.GetAttribute("InBufferSize"), cInfo);
            this.ModemOutputBufferSize = Convert.ToUInt16(element.GetAttribute("OutBufferSize"), cInfo);
            this.ModemMinimumTimeout = Convert.ToUInt16(element.GetAttribute("MinResponseTime"), cInfo);
            this.ModemMaximumTimeout = Convert.ToUInt16(element.GetAttribute("MaxResponseTime"), cInfo);
            this.ModemRegisterDataOrder = (EndianOrderType)Convert.ToInt16(element.GetAttribute("EndianOrder"), cInfo);      
            this.ModemBaudRate = (BaudRateType)Convert.ToInt32(element.GetAttribute("Baud"), cInfo);
            this.ModemParity = (ParityType)Convert.ToInt16(element.GetAttribute("Parity"), cInfo);

            element = page["BasicSettings"];
            // These BasicSettings conversions take no provider, so they format and parse with the
            // current thread culture rather than cInfo.
            this.LanguageId = Convert.ToByte(element.GetAttribute("Language"));
            this.SiteId = element.GetAttribute("SiteID");
            this.ModbusAddress = Convert.ToByte(element.GetAttribute("ModbusAddress"));
            // Time zone, format and backlight values are read as numbers and cast straight to
            // their enum types.
            this.TimeZone = (TimeZoneType)Convert.ToInt16(element.GetAttribute("TimeZoneID"));
            this.TimeOffsetWithRespectToUTC = Convert.ToInt32(element.GetAttribute("TimeOffsetWithRespectToUTC"));
            this.TimeFormat = (TimeFormatType)Convert.ToInt16(element.GetAttribute("TimeDateFormat"));
            this.BacklightIntensityLevel = (BacklightIntensityLevelType)Convert.ToInt16(element.GetAttribute("BacklightLevel"));

            element = page["NetworkSettings"];
            
            this.ServerSettings.SetModemParameterString(0, element.GetAttribute("P1"));
            this.ServerSettings.SetModemParameterString(1, element.GetAttribute("P2"));
            this.ServerSettings.SetModemParameterString(2, element.GetAttribute("P3"));
            this.ServerSettings.SetModemParameterString(3, element.GetAttribute("P4"));
            // The frequency number is cast to the NetworkSettings enum without checking that it
            // names a member.
            this.ServerSettings.ModemFrequency = (NetworkSettings.eFrequencyID)Convert.ToInt16(element.GetAttribute("ModemFrequency"), cInfo);
            this.ServerSettings.ServerIPAddress = element.GetAttribute("ServerIP");
            this.ServerSettings.ServerPortNumber = Convert.ToUInt16(element.GetAttribute("ServerPort"), cInfo);

            element = page["SMSSettings"];
            this.SmsServerSettings.ServiceCenterAddress = element.GetAttribute("ServiceCenterAddress");
            this.SmsServerSettings.EmailGateway = element.GetAttribute("EmailGateway");

            element = page["UserParameters"];
            // Goes through the Location setter, which trims trailing NULs from the attribute text.
            this.Location = element.GetAttribute("Location");
            this.GpsLatitude = Convert.ToSingle(element.GetAttribute("GPSLatitude"), cInfo);
            this.GpsLongitude = Convert.ToSingle(element.GetAttribute("GPSLongitude"), cInfo);
            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
            // FormatException otherwise, including for the empty string a missing attribute
            // yields.
            this.Io9000Enabled = Convert.ToBoolean(element.GetAttribute("Io9000Enable"));
            this.UserPasswordforUiSecurity = Convert.ToUInt16(element.GetAttribute("UserPassword"));

            element = page["StatusDisplaySetup"];
            this.SlideShowEnable = Convert.ToByte(element.GetAttribute("SlideShowEnable"), cInfo);
            this.SlideShowDisplayLoggedChannels = Convert.ToByte(element.GetAttribute("SlideShowDisplayLoggedChannels"), cInfo);
            this.SlideShowDisplayAlarms = Convert.ToByte(element.GetAttribute("SlideShowDisplayAlarms"), cInfo);
            this.SlideShowDisplayTotalizers = Convert.ToByte(element.GetAttribute("SlideShowDisplayTotalizers"), cInfo);
            this.SlideShowSlideDuration = Convert.ToByte(element.GetAttribute("SlideShowSlideDuration"), cInfo);
        }

        /// <summary>
        /// Private method to finalize this instance, adding checksums where appropriate.
        /// </summary>
        private void FinalizeFile()
        {
            // The scratch stream is discarded; only the CRC fields the writer leaves behind are
            // wanted.
            using (MemoryStream ms = new MemoryStream())
            {
                // Uses the current Version, so an unsupported version makes SaveToStream throw,
                // and the CRC getters turn that failure into 0.
                SaveToStream(ms, this.Version);    
            }
        }

        /// <summary>
        /// Opens the file and loads its general settings into this instance.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            try
            {
                // Opens the file read-only, and the file must already exist.
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    LoadFromStream(fs);
                }
            }
            catch (Exception ex)
            {
                // Every failure is wrapped once more with the file name, including the
                // InvalidOperationException raised for a bad CRC or version, which then becomes
                // the inner exception.
                throw new InvalidOperationException(string.Format("Error loading general settings from file: '{0}'.", fileName), ex);
            }
        }
        
        /// <summary>
        /// Loads the general settings from the provided stream into this instance.
        /// </summary>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Fields are reset without an event. A failed load raises nothing and leaves the
                // object cleared or only partly filled.
                Clear(false);

                // The record may start anywhere in the stream. Its version byte sits 5 bytes past
                // this position, and the stream is returned here before the version reader runs.
                long position = stream.Position;

                int version;

                try
                {
                    // The seek must land exactly 5 bytes ahead. A stream that cannot seek throws
                    // NotSupportedException, which is rewrapped below.
                    if (stream.Seek(5, SeekOrigin.Current) != position + 5)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                    // ReadByte returns -1 at the end of the stream, which then fails the version
                    // test and is reported as version '-1'.
                    version = stream.ReadByte();
                    // Returns to the record start so the version reader sees the header from its
                    // first byte.
                    if (stream.Seek(position, SeekOrigin.Begin) != position)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Could not read the general settings version.", ex);
                }

                // Only version 1 has a reader, and the version byte is checked once more inside
                // it.
                if (version == 1)
                {
                    LoadFromStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("General settings version '{0}' is not supported.", version));
                }

                // Raised only after a complete load, with an empty name to signal that every value
                // changed.
                DoDataChanged(string.Empty);
            }
            catch (Exception ex)
            {
                // An InvalidOperationException passes through unchanged, so specific messages such
                // as a CRC mismatch reach the caller. Any other exception is wrapped.
                if (ex is InvalidOperationException)
                    throw;
                else
                    throw new InvalidOperationException("Could not load data from stream.", ex);
            }
        }


        /// <summary>
        /// Saves this data to a file (Using the current version).
        /// </summary>
        /// <param name="fileName"></param>
        public void SaveToFile(string fileName)
        {
            // Writes CurrentVersion, which is 1, rather than the Version property.
            SaveToFile(fileName, CurrentVersion);
        }

        /// <summary>
        /// Saves this data to a Stream (using the current version).
        /// </summary>
        /// <param name="stream"></param>
        public void SaveToStream(Stream stream)
        {
            // Writes at the stream's current position, so the stream must be writable.
            SaveToStream(stream, CurrentVersion);
        }

        /// <summary>
        /// Saves the data to a file using the specified version number.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="version"></param>
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // FileMode.Create replaces any existing file. The record is built in memory before
                // a single write, so an exception while building it leaves an empty file behind.
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    SaveToStream(fs, version);
                }
            }
            catch (Exception ex)
            {
                // Every failure is wrapped with the file name in the message.
                throw new InvalidOperationException(string.Format("Error saving the general settings to file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Saves the data to a stream using the specified version number.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="version"></param>
        public void SaveToStream(Stream stream, byte version)
        {
            try
            {
                if (version == 1)
                {
                    SaveToStreamVersion1(stream);
                }
                else
                {
                    // An unsupported version throws before anything reaches the stream.
                    throw new InvalidOperationException(string.Format("General settings version '{0}' not supported.", version));
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                    throw;
                else
                    throw new InvalidOperationException("Error saving the general settings to stream.", ex);
            }
        }

        /// <summary>
        /// Moves a steam at the provided position to the data and reads all
        /// of the values from that stream assuming version 1 format.
        /// </summary>
        /// <param name="stream"></param>
        private void LoadFromStreamVersion1(Stream stream)
        {
            // Read in the entire structure (including 411 + 14 bytes)
            byte[] fileData = new byte[Version1BodySize + Version1HeaderSize];
            // The count returned by Read is not checked. A short stream leaves the rest of the
            // buffer zero, and the CRC checks below then test that buffer. Afterwards the stream
            // sits just past the 425 bytes.
            stream.Read(fileData, 0, Version1BodySize + Version1HeaderSize);

            // Stored CRCs are byte-reversed on disk, so the freshly calculated value is reversed
            // to match before comparing, as a save caches it.
            _headerCrc = BitConverter.ToUInt16(fileData, 12);

            // The header CRC covers bytes 0 to 11, which include the stored body CRC at 10 and 11,
            // so a damaged body CRC field already fails here.
            ushort calcHeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(fileData, 0, 12));
            if (_headerCrc != calcHeaderCrc)
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            // Both stored CRCs are read with BitConverter in the platform byte order, the same way
            // the writer stores them, and they become the cached values.
            _bodyCrc = BitConverter.ToUInt16(fileData, 10);

            // The body CRC covers the 411 bytes from offset 14 through 424.
            ushort calcBodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(fileData, Version1HeaderSize, Version1BodySize));
            if (_bodyCrc != calcBodyCrc)
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            // The identity checks run only after both CRCs match, so a failure here means an
            // intact record of another kind.
            FileNumber = fileData[0];
            if (FileNumber != 0x19)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            // Manufacturer id must be 0 on disk; the saver writes ManufacturerIdType.Garlavia, so
            // that member is expected to equal 0.
            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(fileData, 1);
            if (ManufacturerId != 0)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            // The instrument id occupies bytes 3 and 4 and must be FS950.
            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(fileData, 3);
            if (InstrumentId != InstrumentIdType.FS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }

            // The version byte was already peeked by LoadFromStream and is checked again here
            // against the buffer.
            _version = fileData[5];
            if (_version != 1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // Header bytes 6 to 9 hold the body length as a 32-bit value, which must equal 411.
            uint length = BitConverter.ToUInt32(fileData, 6);
            if (length != Version1BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }


            // Body fields start at offset 14. Each port block takes 9 bytes, four 16-bit values
            // and one endian-order byte: RS485 at 14 to 22, USB at 23 to 31, modem at 32 to 40.
            // Fields are set directly, so no per-field events fire.
            _rs485InputBufferSize = BitConverter.ToUInt16(fileData, Version1HeaderSize);
            _rs485OutputBufferSize = BitConverter.ToUInt16(fileData, 16);
            _rs485MinimumTimeout = BitConverter.ToUInt16(fileData, 18);
            _rs485MaximumTimeout = BitConverter.ToUInt16(fileData, 20);
            _rs485RegisterDataOrder = (EndianOrderType)fileData[22];

            _usbInputBufferSize = BitConverter.ToUInt16(fileData, 23);
            _usbOutputBufferSize = BitConverter.ToUInt16(fileData, 25);
            _usbMinimumTimeout = BitConverter.ToUInt16(fileData, 27);
            _usbMaximumTimeout = BitConverter.ToUInt16(fileData, 29);
            _usbRegisterDataOrder = (EndianOrderType)fileData[31];

            _modemInputBufferSize = BitConverter.ToUInt16(fileData, 32);
            _modemOutputBufferSize = BitConverter.ToUInt16(fileData, 34);
            _modemMinimumTimeout = BitConverter.ToUInt16(fileData, 36);
            _modemMaximumTimeout = BitConverter.ToUInt16(fileData, 38);
            _modemRegisterDataOrder = (EndianOrderType)fileData[40];

            // Baud rates are 32-bit values at 41 to 44 and 46 to 49, each followed by a one-byte
            // parity.
            _rs485BaudRate = (BaudRateType)BitConverter.ToUInt32(fileData, 41);
            _rs485Parity = (ParityType)fileData[45];

            _modemBaudRate = (BaudRateType)BitConverter.ToUInt32(fileData, 46);
            _modemParity = (ParityType)fileData[50];

            _languageId = fileData[51];
            // Decodes the whole 16-byte SiteId slot, bytes 52 to 67, as UTF-8 straight into the
            // field.
            _siteId = UTF8Encoding.UTF8.GetString(fileData, 52, SiteIdSize);
            // Modbus address, time zone, time format and backlight level are single bytes at
            // offsets 68 to 71.
            _modbusAddress = fileData[68];
            _timeZone = (TimeZoneType)fileData[69];
            // The UTC offset lives in the final four body bytes, 421 to 424, out of order with the
            // neighbouring time fields.
            _timeOffsetWithRespectToUTC = BitConverter.ToInt32(fileData, 421);
            _timeFormat = (TimeFormatType)fileData[70];
            _backlightIntensityLevel = (BacklightIntensityLevelType)fileData[71];

            // The network settings read their own block starting at offset 72. The SMS block
            // starts at 335, which leaves 263 bytes for the network block.
            ServerSettings.LoadFromBytes(fileData, 72, _version);
            // The SMS block ends before Location at 375, which leaves it 40 bytes.
            SmsServerSettings.LoadFromBytes(fileData, 335, _version);

            // Decodes the whole 30-byte Location slot, bytes 375 to 404, straight into the field.
            _location = UTF8Encoding.UTF8.GetString(fileData, 375, LocationSize);

            // The GPS coordinates are 4-byte floats at 405 to 408 and 409 to 412.
            GpsLatitude = BitConverter.ToSingle(fileData, 405);
            GpsLongitude = BitConverter.ToSingle(fileData, 409);

            // Any nonzero byte reads as true.
            Io9000Enabled = Convert.ToBoolean(fileData[413]);

            // The 16-bit password sits at 414 and 415 and is followed by five one-byte slide show
            // values at 416 to 420.
            _userPasswordforUiSecurity = BitConverter.ToUInt16(fileData, 414);

            _slideShowEnable = fileData[416];
            _slideShowDisplayLoggedChannels = fileData[417];
            _slideShowDisplayAlarms = fileData[418];
            _slideShowDisplayTotalizers = fileData[419];
            _slideShowSlideDuration = fileData[420];

        }

        /// <summary>
        /// Saves the current settings to the provided stream using version 1
        /// structure.
        /// </summary>
        /// <param name="stream"></param>
        private void SaveToStreamVersion1(Stream stream)
        {
            // The entire structure (411 + 14 bytes)
            byte[] fileData = new byte[Version1BodySize + Version1HeaderSize];

            // Writing always stamps these identity values and version 1 into the object, so after
            // any save or CRC read they hold them, whatever an earlier XML load set.
            FileNumber = 0x19;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.FS950;
            _version = 1;

            //write the file identification information
            fileData[0] = FileNumber;
            // Multi-byte values go through BitConverter and so are laid out in the platform byte
            // order, which is the order the reader expects.
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, fileData, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, fileData, 3, 2);
            fileData[5] = _version;
            // Version1BodySize is an int, so GetBytes yields exactly the 4 bytes for offsets 6 to
            // 9.
            Array.Copy(BitConverter.GetBytes(Version1BodySize), 0, fileData, 6, 4);


            // Each ushort yields 2 bytes and each enum is narrowed to one byte. Every offset
            // mirrors the reader.
            Array.Copy(BitConverter.GetBytes(Rs485InputBufferSize), 0, fileData, Version1HeaderSize, 2);
            Array.Copy(BitConverter.GetBytes(Rs485OutputBufferSize), 0, fileData, 16, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MinimumTimeout), 0, fileData, 18, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MaximumTimeout), 0, fileData, 20, 2);
            fileData[22] = (byte)Rs485RegisterDataOrder;

            Array.Copy(BitConverter.GetBytes(UsbInputBufferSize), 0, fileData, 23, 2);
            Array.Copy(BitConverter.GetBytes(UsbOutputBufferSize), 0, fileData, 25, 2);
            Array.Copy(BitConverter.GetBytes(UsbMinimumTimeout), 0, fileData, 27, 2);
            Array.Copy(BitConverter.GetBytes(UsbMaximumTimeout), 0, fileData, 29, 2);
            fileData[31] = (byte)UsbRegisterDataOrder;

            Array.Copy(BitConverter.GetBytes(ModemInputBufferSize), 0, fileData,32, 2);
            Array.Copy(BitConverter.GetBytes(ModemOutputBufferSize), 0, fileData, 34, 2);
            Array.Copy(BitConverter.GetBytes(ModemMinimumTimeout), 0, fileData, 36, 2);
            Array.Copy(BitConverter.GetBytes(ModemMaximumTimeout), 0, fileData, 38, 2);
            fileData[40] =(byte)ModemRegisterDataOrder;

            // The cast to uint makes GetBytes produce the 4 bytes the reader expects at 41 to 44.
            Array.Copy(BitConverter.GetBytes((uint)Rs485BaudRate), 0, fileData, 41, 4);
            fileData[45] = (byte)Rs485Parity;

            Array.Copy(BitConverter.GetBytes((uint)ModemBaudRate), 0, fileData, 46, 4);
            fileData[50] = (byte)ModemParity;

            fileData[51] = LanguageId;
            // SiteId is encoded as UTF-8 and copied byte by byte into the 16-byte slot. Shorter
            // text is zero-padded and longer text is cut at 16 bytes, not at a character boundary;
            // for example, "Pump 7" gives 6 bytes followed by 10 zero bytes.
            byte [] chars = UTF8Encoding.UTF8.GetBytes(SiteId);
            for (int i=0; i < SiteIdSize; i++)
            {
                if (i < chars.Length)
                {
                    fileData[52 + i] = chars[i];
                }
                else
                {
                    fileData[52 + i] = 0;
                }
            }
            fileData[68] = ModbusAddress;
            fileData[69] = (byte)TimeZone;
            fileData[70] = (byte)TimeFormat;
            fileData[71] = (byte)BacklightIntensityLevel;

            // The sub-objects write their own blocks into the same buffer, at the offsets the
            // reader uses, 72 and 335.
            ServerSettings.SaveToBytes(fileData, 72, _version);
            SmsServerSettings.SaveToBytes(fileData, 335, _version);


            // Location gets the same encode, cut and zero-pad treatment in its 30-byte slot at
            // 375.
            chars = UTF8Encoding.UTF8.GetBytes(Location);
            for (int i=0; i < LocationSize; i++)
            {
                if (i < chars.Length)
                {
                    fileData[375 + i] = chars[i];
                }
                else
                {
                    fileData[375 + i] = 0;
                }
            }

            // The GPS floats take 4 bytes each at 405 and 409.
            Array.Copy(BitConverter.GetBytes(GpsLatitude), 0, fileData,405, 4);
            Array.Copy(BitConverter.GetBytes(GpsLongitude), 0, fileData, 409, 4);
            // true is written as 1 and false as 0.
            fileData[413] = System.Convert.ToByte(Io9000Enabled);
            Array.Copy(BitConverter.GetBytes(UserPasswordforUiSecurity), 0, fileData, 414, 2);

            fileData[416] = _slideShowEnable;
            fileData[417] = _slideShowDisplayLoggedChannels;
            fileData[418] = _slideShowDisplayAlarms;
            fileData[419] = _slideShowDisplayTotalizers;
            fileData[420] = _slideShowSlideDuration;
            // The UTC offset fills bytes 421 to 424, the end of the body, so every body byte is in
            // place before the CRC below is taken.
            Array.Copy(BitConverter.GetBytes(_timeOffsetWithRespectToUTC), 0, fileData, 421, 4);

            // The body CRC must be computed after all body bytes are written and before the header
            // CRC, because it is stored at 10 and 11, inside the 12 bytes the header CRC covers.
            _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(fileData, Version1HeaderSize, Version1BodySize));
            // The CRC is stored byte-reversed relative to the value CalculateCrc returns; the
            // loader reverses the calculated value the same way before comparing, so both sides
            // must keep the same ReverseBytes step.
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, fileData, 10, 2);

            // The header CRC covers bytes 0 to 11, now including the body CRC, and is stored at 12
            // and 13 with the same byte reversal.
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(fileData, 0, 12));            
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, fileData, 12, 2);

            // The 425-byte record is written in one call at the stream's current position.
            stream.Write(fileData, 0, Version1BodySize + Version1HeaderSize);
            // One extra zero byte follows the record. It lies outside both CRCs, and the reader,
            // which takes 425 bytes, leaves it unread.
            stream.WriteByte(0);
        }
    }
}
