using System;
using System.IO;
using System.Text;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.GeneralSettings
{
    /// <summary>
    /// Class that implements a AS950 General Settings File
    /// </summary>
    public class GeneralSettings : IGeneralSettings
    {
        // internal use
        private byte _version;
        private UInt16? _bodyCrc;
        private UInt16? _headerCrc;

        // values
        private UInt16 _rs485InputBufferSize;
        private UInt16 _rs485OutputBufferSize;
        private UInt16 _rs485MinimumTimeout;
        private UInt16 _rs485MaximumTimeout;
        private EndianOrderType _rs485RegisterDataOrder;
        private UInt16 _usbInputBufferSize;
        private UInt16 _usbOutputBufferSize;
        private UInt16 _usbMinimumTimeout;
        private UInt16 _usbMaximumTimeout;
        private EndianOrderType _usbRegisterDataOrder;
        private BaudRateType _rs485BaudRate;
        private ParityType _rs485Parity;
        private bool _rs485Enabled;
        private byte _languageId;
        private String _siteId;
        private byte _modbusAddress;
        private TimeZoneType _timeZone;
        private float _awrsRefrigerationSetpoint;
        private float _awrsRefrigerationCalibrationOffset;
        private bool _liquidSensorEnabled;
        private byte _intakeRinses;
        private AuxConnectorConfigurationType _auxConnectorConfiguration;
        private AuxFlowPacingModeType _auxFlowPacingMode;
        private AuxPortModeType _auxPortMode;
        private UInt32 _auxPulseWidthMaxTimeout;
        private TimeFormatType _timeFormat;
        private byte _sampleRetries;
        private BacklightIntensityLevelType _backlightIntensityLevel;
        private OptionalConnectorConfigurationType _optionalConnectorConfiguration;
        private UInt16 _userPasswordforUiSecurity;
        private uint _tubingLifeCycleLimit;
        private byte _pressurizedSamplingValveCycleTime;

        /// <summary>
        /// A 14-byte header: file number [0], manufacturer id [1..2], instrument id [3..4], version
        /// [5], body size [6..9], body CRC [10..11], header CRC [12..13]. All versions share this
        /// header layout.
        /// </summary>
        private const Int32 Version1HeaderSize = 14;
        /// <summary>
        /// Body sizes follow from the fields each version adds. Version 2 adds the 2-byte password
        /// (59+2=61). Version 3 adds the 4-byte tubing limit and 1-byte valve time (61+5=66).
        /// Version 4 adds the 4-byte aux pulse width (66+4=70).
        /// </summary>
        private const Int32 Version1BodySize = 59;
        private const Int32 Version2HeaderSize = 14;
        private const Int32 Version2BodySize = 61;
        private const Int32 Version3HeaderSize = 14;
        private const Int32 Version3BodySize = 66;
        private const Int32 Version4HeaderSize = 14;
        private const Int32 Version4BodySize = 70;

        /// <summary>
        /// Create a new General Settings File object.
        /// </summary>
        public GeneralSettings()
        {
            // The constructor fills the defaults without raising OnDataChanged, since no handler
            // can be attached yet.
            Clear(false);
        }

        /// <summary>
        /// Retrieve the current required version of the AS950 General Settings File.
        /// </summary>
        public byte CurrentVersion { get { return 4; } }

        /// <summary>
        /// Retrieves the file's number.
        /// </summary>
        public byte FileNumber { get; private set; }

        /// <summary>
        /// Retrieves the file's manufacturer id.
        /// </summary>       
        public ManufacturerIdType ManufacturerId { get; private set; }

        /// <summary>
        /// Retrieves the file's instrument id.
        /// </summary>
        public InstrumentIdType InstrumentId { get; private set; }

        /// <summary>
        /// Retrieves or sets the file's version.
        /// </summary>
        public byte Version
        {
            get
            {
                return _version;
            }
            set
            {
                // invalidate the body crc since the version can change it.
                _version = value;
                // Only the body CRC is cleared here. HeaderCrc covers it, so it is recomputed
                // as well.
                _bodyCrc = null;
                DoDataChanged("Version");
            }
        }

        /// <summary>
        /// Retrieves the body crc of the file.
        /// </summary>
        public UInt16 BodyCrc
        {
            get
            {
                // A null cache means a value changed since the last save or load. The CRCs are
                // then recomputed by serializing to memory with the current Version.
                if (_bodyCrc == null)
                {
                    // force calculation.
                    _bodyCrc = 0;
                    try { this.FinalizeFile(); }
                    catch { _bodyCrc = 0; _headerCrc = 0; }
                }
                return _bodyCrc.Value;
            }
        }

        /// <summary>
        /// Retrieves the header crc of the file.
        /// </summary>
        public UInt16 HeaderCrc
        {
            get
            {
                if (_headerCrc == null || _bodyCrc == null)
                {
                    // force calculation.
                    _headerCrc = 0;
                    // FinalizeFile recomputes the body CRC as well, so reading HeaderCrc also
                    // refreshes BodyCrc.
                    try { this.FinalizeFile(); }
                    catch { _headerCrc = 0; }
                }
                return _headerCrc.Value;
            }
        }

        /// <summary>
        /// Retrieves or sets the rs485 input buffer size of the file.
        /// </summary>
        public UInt16 Rs485InputBufferSize
        {
            get
            {
                return _rs485InputBufferSize;
            }
            set
            {
                _rs485InputBufferSize = value;
                // Any setter clears the cached body CRC so that the next BodyCrc read reflects the
                // new value. The event fires after the field is stored, so handlers see the new
                // value.
                _bodyCrc = null;
                DoDataChanged("Rs485InputBufferSize");
            }
        }

        /// <summary>
        /// Retrieves or sets the rs485 output buffer size of the file.
        /// </summary>
        public UInt16 Rs485OutputBufferSize
        {
            get
            {
                return _rs485OutputBufferSize;
            }
            set
            {
                _rs485OutputBufferSize = value;
                _bodyCrc = null;
                DoDataChanged("Rs485OutputBufferSize");
            }
        }

        /// <summary>
        /// Retrieves or sets the rs485 transaction minimum timeout (in ms).
        /// </summary>
        public UInt16 Rs485MinimumTimeout
        {
            get
            {
                return this._rs485MinimumTimeout;
            }
            set
            {
                this._rs485MinimumTimeout = value;
                _bodyCrc = null;
                DoDataChanged("Rs485MinimumTimeout");
            }
        }
        
        /// <summary>
        /// Retrieves or sets the rs485 transaction maximum timeout (in ms).
        /// </summary>
        public UInt16 Rs485MaximumTimeout 
        {
            get
            {
                return this._rs485MaximumTimeout;
            }
            set
            {
                this._rs485MaximumTimeout = value;
                _bodyCrc = null;
                DoDataChanged("Rs485MaximumTimeout");
            }
        }

        /// <summary>
        /// Retrieves or sets the rs485 port endian order.
        /// </summary>
        public EndianOrderType Rs485RegisterDataOrder 
        {
            get
            {
                return this._rs485RegisterDataOrder;
            }
            set
            {
                this._rs485RegisterDataOrder = value;
                _bodyCrc = null;
                DoDataChanged("Rs485RegisterDataOrder");
            }
        }

        /// <summary>
        /// Retrieves or sets the usb input buffer size of the file.
        /// </summary>
        public UInt16 UsbInputBufferSize
        {
            get
            {
                return _usbInputBufferSize;
            }
            set
            {
                _usbInputBufferSize = value;
                _bodyCrc = null;
                DoDataChanged("UsbInputBufferSize");
            }
        }

        /// <summary>
        /// Retrieves or sets the usb output buffer size of the file.
        /// </summary>
        public UInt16 UsbOutputBufferSize
        {
            get
            {
                return _usbOutputBufferSize;
            }
            set
            {
                _usbOutputBufferSize = value;
                _bodyCrc = null;
                DoDataChanged("UsbOutputBufferSize");
            }
        }

        /// <summary>
        /// Retrieves or sets the usb transaction minimum timeout (in ms).
        /// </summary>
        public UInt16 UsbMinimumTimeout
        {
            get
            {
                return _usbMinimumTimeout;
            }
            set
            {
                _usbMinimumTimeout = value;
                _bodyCrc = null;
                DoDataChanged("UsbMinimumTimeout");
            }
        }

        /// <summary>
        /// Retrieves or sets the usb transaction maximum timeout (in ms).
        /// </summary>
        public UInt16 UsbMaximumTimeout
        {
            get
            {
                return _usbMaximumTimeout;
            }
            set
            {
                _usbMaximumTimeout = value;
                _bodyCrc = null;
                DoDataChanged("UsbMaximumTimeout");
            }
        }

        /// <summary>
        /// Retrieves or sets the usb port endian order.
        /// </summary>
        public EndianOrderType UsbRegisterDataOrder 
        {
            get
            {
                return _usbRegisterDataOrder;
            }
            set
            {
                _usbRegisterDataOrder = value;
                _bodyCrc = null;
                DoDataChanged("UsbRegisterDataOrder");
            }
        }

        /// <summary>
        /// Retrieves or sets the RS485 Modbus baud rate.
        /// </summary>
        public BaudRateType Rs485BaudRate
        {
            get
            {
                return _rs485BaudRate;
            }
            set
            {
                _rs485BaudRate = value;
                _bodyCrc = null;
                DoDataChanged("Rs485BaudRate");
            }
        }

        /// <summary>
        /// Retrieves or sets the RS485 Modbus parity.
        /// </summary>
        public ParityType Rs485Parity
        {
            get
            {
                return _rs485Parity;
            }
            set
            {
                _rs485Parity = value;
                _bodyCrc = null;
                DoDataChanged("Rs485Parity");
            }
        }

        /// <summary>
        /// Retrieves or sets the enabled state of the rs485 Modbus port.
        /// </summary>
        public bool Rs485Enabled
        {
            get
            {
                return _rs485Enabled;
            }
            set
            {
                _rs485Enabled = value;
                _bodyCrc = null;
                DoDataChanged("Rs485Enabled");
            }
        }

        /// <summary>
        /// Retrieves or sets the language id of the AS950 device.
        /// </summary>
        public byte LanguageId
        {
            get
            {
                return _languageId;
            }
            set
            {
                _languageId = value;
                _bodyCrc = null;
                DoDataChanged("LanguageId");
            }
        }

        /// <summary>
        /// Gets or sets the AS950's site id.
        /// </summary>
        public String SiteId
        {
            get
            {
                return _siteId;
            }
            set
            {
                _siteId = value;
                _bodyCrc = null;
                DoDataChanged("SiteId");
            }
        }

        /// <summary>
        /// Gets or sets the AS950's modbus address.
        /// 
        /// 0 will disable modbus.
        /// </summary>
        public byte ModbusAddress
        {
            get
            {
                return _modbusAddress;
            }
            set
            {
                _modbusAddress = value;
                _bodyCrc = null;
                DoDataChanged("ModbusAddress");
            }
        }

        /// <summary>
        /// Gets or sets the AS950's time zone.
        /// </summary>
        public TimeZoneType TimeZone
        {
            get
            {
                return _timeZone;
            }
            set
            {
                _timeZone = value;
                _bodyCrc = null;
                DoDataChanged("TimeZone");
            }
        }

        /// <summary>
        /// Gets or sets the chiller's sample cooling setpoint.
        /// </summary>
        public float AwrsRefrigerationSetpoint
        {
            get
            {
                return _awrsRefrigerationSetpoint;
            }
            set
            {
                _awrsRefrigerationSetpoint = value;
                _bodyCrc = null;
                DoDataChanged("AwrsRefrigerationSetpoint");
            }
        }

        /// <summary>
        /// Gets or sets the chiller's sample cooling temperature calibration offset.
        /// </summary>
        public float AwrsRefrigerationCalibrationOffset
        {
            get
            {
                return _awrsRefrigerationCalibrationOffset;
            }
            set
            {
                _awrsRefrigerationCalibrationOffset = value;
                _bodyCrc = null;
                DoDataChanged("AwrsRefrigerationCalibrationOffset");
            }
        }

        /// <summary>
        /// Gets or sets whether the optional conductivity sensor is used or not.
        /// </summary>
        public bool LiquidSensorEnabled
        {
            get
            {
                return _liquidSensorEnabled;
            }
            set
            {
                _liquidSensorEnabled = value;
                _bodyCrc = null;
                DoDataChanged("LiquidSensorEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the number of rinses to perform before each sample intake.
        /// </summary>
        public byte IntakeRinses
        {
            get
            {
                return _intakeRinses;
            }
            set
            {
                _intakeRinses = value;
                _bodyCrc = null;
                DoDataChanged("IntakeRinses");
            }
        }

        /// <summary>
        /// Gets or sets the aux connector configuration of the AS950 device.
        /// </summary>
        public AuxConnectorConfigurationType AuxConnectorConfiguration
        {
            get
            {
                return _auxConnectorConfiguration;
            }
            set
            {
                _auxConnectorConfiguration = value;
                _bodyCrc = null;
                DoDataChanged("AuxConnectorConfiguration");
            }
        }

        /// <summary>
        /// Gets or sets the aux flow pacing mode of the AS950 device.
        /// </summary>
        public AuxFlowPacingModeType AuxFlowPacingMode
        {
            get
            {
                return _auxFlowPacingMode;
            }
            set
            {
                _auxFlowPacingMode = value;
                _bodyCrc = null;
                DoDataChanged("AuxFlowPacingMode");
            }
        }

        /// <summary>
        /// Gets or sets the aux port mode of the AS950 device.
        /// </summary>
        public AuxPortModeType AuxPortMode
        {
            get
            {
                return _auxPortMode;
            }
            set
            {
                _auxPortMode = value;
                _bodyCrc = null;
                DoDataChanged("AuxPortMode");
            }
        }

        /// <summary>
        /// Gets or sets the aux port maximum pulse width in max 1 sample  mode.
        /// </summary>
        public UInt32 AuxPulseWidthMaxTimeout
        {
            get
            {
                return _auxPulseWidthMaxTimeout;
            }
            set
            {
                _auxPulseWidthMaxTimeout = value;
                _bodyCrc = null;
                DoDataChanged("AuxPulseWidthMaxTimeout");
            }
        }

        /// <summary>
        /// Gets or sets the current time format of the AS950 device.
        /// </summary>
        public TimeFormatType TimeFormat
        {
            get
            {
                return _timeFormat;
            }
            set
            {
                _timeFormat = value;
                _bodyCrc = null;
                DoDataChanged("TimeFormat");
            }
        }

        /// <summary>
        /// Gets or sets the number of sampling retries after the first incomplete sampling.
        /// </summary>
        public byte SampleRetries
        {
            get
            {
                return _sampleRetries;
            }
            set
            {
                _sampleRetries = value;
                _bodyCrc = null;
                DoDataChanged("SampleRetries");
            }
        }

        /// <summary>
        /// Gets or sets the AS950's backlight intensity level
        /// </summary>
        public BacklightIntensityLevelType BacklightIntensityLevel
        {
            get
            {
                return _backlightIntensityLevel;
            }
            set
            {
                _backlightIntensityLevel = value;
                _bodyCrc = null;
                DoDataChanged("BacklightIntensityLevel");
            }
        }

        /// <summary>
        /// Gets or sets the optional connector configuration of the AS950 device
        /// </summary>
        public OptionalConnectorConfigurationType OptionalConnectorConfiguration
        {
            get
            {
                return _optionalConnectorConfiguration;
            }
            set
            {
                _optionalConnectorConfiguration = value;
                _bodyCrc = null;
                DoDataChanged("OptionalConnectorConfiguration");
            }
        }

        /// <summary>
        /// Gets or sets the User password for UI Security
        /// </summary>
        public UInt16 UserPasswordforUiSecurity 
        {
            get
            {
                return _userPasswordforUiSecurity;
            }
            set
            {
                _userPasswordforUiSecurity = value;
                _bodyCrc = null;
                DoDataChanged("UserPasswordforUiSecurity");
            }
        }

        /// <summary>
        /// Gets or sets the Tubing Life Cycle Limit
        /// </summary>
        public UInt32 TubingLifeCycleLimit 
        {
            get
            {
                return _tubingLifeCycleLimit;
            }
            set
            {
                _tubingLifeCycleLimit = value;
                _bodyCrc = null;
                DoDataChanged("TubingLifeCycleLimit");
            }
        }

        /// <summary>
        /// Gets or sets the Pressurized Sampling Valve CycleTime
        /// </summary>
        public byte PressurizedSamplingValveCycleTime
        {
            get
            {
                return this._pressurizedSamplingValveCycleTime;
            }
            set
            {
                this._pressurizedSamplingValveCycleTime = value;
                this._bodyCrc = null;
                DoDataChanged("PressurizedSamplingValveCycleTime");
            }
        }

        /// <summary>
        /// Event that will fire whenever a data value is changed.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Protected function to call when you need to raise the OnDataChanged event.
        /// </summary>
        protected virtual void DoDataChanged(String dataName)
        {
            // call handler if it's not null.
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        /// <summary>
        /// Clear the settings file of any data.
        /// </summary>
        public void Clear()
        {
            // The public overload always raises a single OnDataChanged with an empty name after
            // every field is reset.
            Clear(true);
        }

        /// <summary>
        /// Clear the settings file of any data, and optionally call the data changed event.
        /// </summary>
        /// <param name="callDataChangedEvent">Whether to call the data changed event or not.</param>
        private void Clear(Boolean callDataChangedEvent)
        {
            // set the file number
            FileNumber = 27;

            // set manufacturer and unit id
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.AS950;

            // set the version, rs485 and usb displays, modbus section, time zone section, and chiller section.
            _version = CurrentVersion;
            _rs485InputBufferSize = 255;
            _rs485OutputBufferSize = 255;
            _rs485MinimumTimeout = 30;
            _rs485MaximumTimeout = 1000;
            _rs485RegisterDataOrder = EndianOrderType.Little;
            _usbInputBufferSize = 255;
            _usbOutputBufferSize = 255;
            _usbMinimumTimeout = 30;
            _usbMaximumTimeout = 1000;
            _usbRegisterDataOrder = EndianOrderType.Little;
            _rs485BaudRate = BaudRateType.Baud115200;
            _rs485Parity = ParityType.None;
            _rs485Enabled = false;
            _siteId = String.Empty;
            // 2 is the default Modbus address. 0 disables Modbus according to the property's
            // documentation.
            _modbusAddress = 2;
            _timeZone = TimeZoneType.Mountain_Time;
            _awrsRefrigerationSetpoint = 4f;
            _awrsRefrigerationCalibrationOffset = 0f;
            _liquidSensorEnabled = true; // set back to default if user uses factory reset
            _intakeRinses = 0; // set back to default if user uses factory reset
            _auxConnectorConfiguration = AuxConnectorConfigurationType.AuxPort;
            _auxFlowPacingMode = AuxFlowPacingModeType.FlowPulse;
            _auxPortMode = AuxPortModeType.SampleEvent;
            _auxPulseWidthMaxTimeout = 200; // default is 200s
            _timeFormat = TimeFormatType.MonthDayYear24Hour; // default
            _sampleRetries = 0; // default to 0 retry.
            _backlightIntensityLevel = BacklightIntensityLevelType.Percent50;
            _optionalConnectorConfiguration = OptionalConnectorConfigurationType.Rain;
            _userPasswordforUiSecurity = 0;
            _tubingLifeCycleLimit = 0;
            _pressurizedSamplingValveCycleTime = 10;

            // set the checksums.
            _bodyCrc = null;
            _headerCrc = null;

            // if true, call the data changed event.
            if (callDataChangedEvent)
                DoDataChanged("");
        }

        /// <summary>
        /// Finalize the file so that accurate checksums can be calculated.
        /// </summary>
        private void FinalizeFile()
        {
            // finalize the file in calculating the checksums.
            using (MemoryStream ms = new MemoryStream())
            {
                // save the file to the stream.
                this.SaveToStream(ms, Version);
            }
        }

        /// <summary>
        /// Loads the settings file from a file.
        /// </summary>
        /// <param name="fileName">The file name to load from.</param>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown when an error occurs while loading from the file.
        /// </exception>
        public void LoadFromFile(String fileName)
        {
            try
            {
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    this.LoadFromStream(fileStream);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the InvalidOperationExceptions from LoadFromStream, is
                // wrapped once more so the message carries the file name.
                throw new InvalidOperationException(string.Format("Error loading general settings from file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Loads the settings file from a stream.
        /// </summary>
        /// <param name="stream">The stream to load from.</param>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown when an error occurs while loading from the stream.
        /// </exception>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Defaults are restored first so that fields absent from older versions keep their
                // default values. For example, a version 1 file leaves TubingLifeCycleLimit at 0,
                // PressurizedSamplingValveCycleTime at 10 and AuxPulseWidthMaxTimeout at 200. No
                // event fires here; one event fires only after a successful load.
                Clear(false);

                long startingStreamPosition = stream.Position;

                // move to the version position, read it, and return reset the position.
                int version;
                try
                {
                    // This peeks at the version byte at offset 5 of the header (after file number
                    // 1, manufacturer 2 and instrument 2 bytes), relative to wherever the stream
                    // currently is. The stream must support Seek, and the file may start at any
                    // position inside it.
                    if (stream.Seek(5, SeekOrigin.Current) != startingStreamPosition + 5)
                        throw new InvalidOperationException("Error moving stream position.");
                    version = stream.ReadByte();
                    // The position is restored so the version-specific loader reads the whole
                    // file, header included, from its first byte.
                    if (stream.Seek(startingStreamPosition, SeekOrigin.Begin) != startingStreamPosition)
                        throw new InvalidOperationException("Error moving stream position.");
                }
                catch (Exception ex)
                {
                    // Any seek or read failure while peeking is reported as an unreadable version,
                    // with the cause kept as the inner exception.
                    throw new InvalidOperationException("Could not read the general settings version.", ex);
                }

                // retrieve the version and load to parse accordingly.
                switch (version)
                {
                    case 1:
                        LoadFromStreamVersion1(stream);
                        break;
                    case 2:
                        LoadFromStreamVersion2(stream);
                        break;
                    case 3:
                        LoadFromStreamVersion3(stream);
                        break;
                    case 4:
                        LoadFromStreamVersion4(stream);
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("General settings version '{0}' is not supported.", version));
                }

                // call OnDataChanged to indicate file is ready to use.
                DoDataChanged("");

            }
            catch (Exception ex)
            {
                // if it is already an invalid operation, simply re-throw, otherwise wrap then throw.
                if (ex is InvalidOperationException)
                    throw;

                throw new InvalidOperationException("Could not load data from stream.", ex);
            }
        }

        /// <summary>
        /// Save the settings data to a file using the current version.
        /// </summary>
        /// <param name="fileName">The filename to save to.</param>
        public void SaveToFile(String fileName)
        {
            // A parameterless save always writes CurrentVersion, regardless of the Version
            // property.
            SaveToFile(fileName, CurrentVersion);
        }

        /// <summary>
        /// Save the settings data to a stream using the current version.
        /// </summary>
        /// <param name="stream">The stream to save to.</param>
        public void SaveToStream(Stream stream)
        {
            SaveToStream(stream, CurrentVersion);
        }

        /// <summary>
        /// Save the settings data to a file using a specific version.
        /// </summary>
        /// <param name="fileName">The filename to save to.</param>
        /// <param name="version">The version to save as.</param>
        public void SaveToFile(String fileName, byte version)
        {
            try
            {
                // FileMode.Create replaces any existing file, so the old contents are lost even if
                // the save later fails.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    this.SaveToStream(fileStream, version);
                }
            }
            catch (Exception ex)
            {
                // All save failures are wrapped with the file name, so callers see a single
                // exception type.
                throw new InvalidOperationException(string.Format("Error saving the general settings to file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Save the settings data to a stream using a specific version.
        /// </summary>
        /// <param name="stream">The stream to save to.</param>
        /// <param name="version">The version to save as.</param>
        public void SaveToStream(Stream stream, byte version)
        {
            try
            {
                // switch on version and call specific save function.
                switch (version)
                {
                    case 1:
                        SaveToStreamVersion1(stream);
                        break;
                    case 2:
                        SaveToStreamVersion2(stream);
                        break;
                    case 3:
                        SaveToStreamVersion3(stream);
                        break;
                    case 4:
                        SaveToStreamVersion4(stream);
                        break;
                    default:
                        // Versions outside 1–4 throw here. The BodyCrc and HeaderCrc getters rely
                        // on this exception to fall back to 0.
                        throw new InvalidOperationException(string.Format("General settings version '{0}' not supported.", version));
                }
            }
            catch (Exception ex)
            {
                // if it is already an invalid operation, simply re-throw, otherwise wrap then throw.
                if (ex is InvalidOperationException)
                    throw;

                throw new InvalidOperationException("Error saving the general settings to stream.", ex);
            }
        }

        /// <summary>
        /// Load the settings from a stream using version 1 file format.
        /// </summary>
        /// <param name="stream"></param>
        private void LoadFromStreamVersion1(Stream stream)
        {
            // read the entire rest of the file into memory.
            Byte[] buffer = new Byte[Version1HeaderSize + Version1BodySize];
            stream.Read(buffer, 0, Version1HeaderSize + Version1BodySize);

            // check the header crc.
            _headerCrc = BitConverter.ToUInt16(buffer, 12);
            // The header CRC covers the first 12 bytes (1+1+2+2+4+1+1): file number, manufacturer
            // id, instrument id, version, body size and the stored body CRC at 10..11. A damaged
            // body CRC therefore fails the header check first.
            UInt16 calcHeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 1 + 1 + 2 + 2 + 4 + 1 + 1));
            // The stored CRC is widened to a nullable Int32 and the calculated one to an Int32, so
            // the two are compared as numbers.
            if (((Int32?)_headerCrc) != ((Int32)calcHeaderCrc))
                throw new InvalidOperationException("File header CRC mismatch.");

            // check the data crc.
            _bodyCrc = BitConverter.ToUInt16(buffer, 10);
            // The body spans from offset 14 (the header size) for Version1BodySize bytes. For
            // version 1 that is 14..72, so the last field is at 72 = 14 + 59 - 1.
            UInt16 calcBodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version1HeaderSize, Version1BodySize));
            if (((Int32?)_bodyCrc) != ((Int32)calcBodyCrc))
                throw new InvalidOperationException("File body CRC mismatch.");

            // validate the file number, manufacturer id, instrument id, and version.
            FileNumber = buffer[0];
            // The identity fields are checked only after both CRCs match, so a mismatch here means
            // a well-formed file of another kind, not corruption.
            if (FileNumber != 27)
                throw new InvalidOperationException("File number mismatch.");

            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(buffer, 1);
            if (ManufacturerId != ManufacturerIdType.Garlavia)
                throw new InvalidOperationException("Manufacturer mismatch.");

            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(buffer, 3);
            if (InstrumentId != InstrumentIdType.AS950)
                throw new InvalidOperationException("Device mismatch.");

            _version = buffer[5];
            if (_version != 1)
                throw new InvalidOperationException("File version mismatch.");

            // validate size.
            UInt32 size;
            // The body size at 6..9 must equal the fixed size for this version. A file declaring a
            // different size is rejected even if its CRCs match.
            size = BitConverter.ToUInt32(buffer, 6);
            if (size != Version1BodySize)
                throw new InvalidOperationException("File body size mismatch.");

            // copy all values to their local members.
            _rs485InputBufferSize = BitConverter.ToUInt16(buffer, 14);
            // Multi-byte body fields use BitConverter in the machine's byte order (see
            // BitConverter.IsLittleEndian). The field offsets are packed with no alignment: single
            // bytes sit between words, for example the UInt16 at 23 following the byte at 22.
            _rs485OutputBufferSize = BitConverter.ToUInt16(buffer, 16);
            _rs485MinimumTimeout = BitConverter.ToUInt16(buffer, 18);
            _rs485MaximumTimeout = BitConverter.ToUInt16(buffer, 20);
            _rs485RegisterDataOrder = (EndianOrderType)buffer[22];
            _usbInputBufferSize = BitConverter.ToUInt16(buffer, 23);
            _usbOutputBufferSize = BitConverter.ToUInt16(buffer, 25);
            _usbMinimumTimeout = BitConverter.ToUInt16(buffer, 27);
            _usbMaximumTimeout = BitConverter.ToUInt16(buffer, 29);
            _usbRegisterDataOrder = (EndianOrderType)buffer[31];
            // The baud rate is read as a 4-byte unsigned value, and the save methods write the
            // same 4 bytes from an Int32 cast. The enum value is carried through unchanged either
            // way.
            _rs485BaudRate = (BaudRateType)BitConverter.ToUInt32(buffer, 32);
            _rs485Parity = (ParityType)buffer[36];
            // Only version 1 stores Rs485Enabled, at byte 37. Later versions use that byte for
            // LanguageId.
            _rs485Enabled = (buffer[37] != 0) ? true : false;
            // All 16 site id bytes are decoded, and the zero padding written by the save methods
            // is trimmed off.
            _siteId = Encoding.UTF8.GetString(buffer, 38, 16).TrimEnd('\0');
            _modbusAddress = buffer[54];
            _timeZone = (TimeZoneType)buffer[55];
            // The floats are 4-byte IEEE 754 single-precision values at 56..59 and 60..63, in
            // BitConverter's byte order.
            _awrsRefrigerationSetpoint = BitConverter.ToSingle(buffer, 56);
            _awrsRefrigerationCalibrationOffset = BitConverter.ToSingle(buffer, 60);
            _liquidSensorEnabled = buffer[64] != 0;
            _intakeRinses = buffer[65];
            _auxConnectorConfiguration = (AuxConnectorConfigurationType)buffer[66];
            _auxFlowPacingMode = (AuxFlowPacingModeType)buffer[67];
            _auxPortMode = (AuxPortModeType)buffer[68];
            _timeFormat = (TimeFormatType)buffer[69];
            _sampleRetries = buffer[70];
            _backlightIntensityLevel = (BacklightIntensityLevelType)buffer[71];
            _optionalConnectorConfiguration = (OptionalConnectorConfigurationType)buffer[72];
        }

        /// <summary>
        /// Save the settings data to a stream using version 1 file format.
        /// </summary>
        /// <param name="stream"></param>
        private void SaveToStreamVersion1(Stream stream)
        {
            // set the size for version 1 including CRC bytes.
            byte[] buffer = new Byte[Version1HeaderSize + Version1BodySize];

            // set the values in the settings file class.
            FileNumber = 27;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.AS950;
            // The version byte written is fixed to this format regardless of what Version held,
            // which keeps the layout and the version byte consistent.
            _version = 1;

            // save the values to the file data array.
            buffer[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, buffer, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, buffer, 3, 2);
            buffer[5] = _version;
            // The constant is an Int32, so GetBytes yields exactly the 4 bytes needed for the size
            // field.
            Array.Copy(BitConverter.GetBytes(Version1BodySize), 0, buffer, 6, 4);
            Array.Copy(BitConverter.GetBytes(Rs485InputBufferSize), 0, buffer, 14, 2);
            Array.Copy(BitConverter.GetBytes(Rs485OutputBufferSize), 0, buffer, 16, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MinimumTimeout), 0, buffer, 18, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MaximumTimeout), 0, buffer, 20, 2);
            buffer[22] = ((byte)Rs485RegisterDataOrder);
            Array.Copy(BitConverter.GetBytes(UsbInputBufferSize), 0, buffer, 23, 2);
            Array.Copy(BitConverter.GetBytes(UsbOutputBufferSize), 0, buffer, 25, 2);
            Array.Copy(BitConverter.GetBytes(UsbMinimumTimeout), 0, buffer, 27, 2);
            Array.Copy(BitConverter.GetBytes(UsbMaximumTimeout), 0, buffer, 29, 2);
            buffer[31] = ((byte)UsbRegisterDataOrder);
            Array.Copy(BitConverter.GetBytes((Int32)Rs485BaudRate), 0, buffer, 32, 4);
            buffer[36] = (byte)Rs485Parity;
            // Byte 37 is the RS485 enabled flag only in this version. LanguageId is not written in
            // version 1.
            buffer[37] = (byte)((Rs485Enabled) ? 0x01 : 0x00);
            // SiteId occupies exactly 16 bytes at 38..53. A UTF-8 encoding longer than 16 bytes is
            // cut at byte 16, and a shorter one is padded with zeros. For example, "Plant A" (7
            // bytes) is followed by 9 zero bytes.
            var siteIdEncoding = Encoding.UTF8.GetBytes(SiteId);
            for (int siteIdIndex = 0; siteIdIndex < 16; siteIdIndex++)
            {
                if (siteIdIndex < siteIdEncoding.Length)
                    buffer[38 + siteIdIndex] = siteIdEncoding[siteIdIndex]; // write character or null terminator.
                else
                    buffer[38 + siteIdIndex] = 0x00; // fill the rest of the site id with 0x00
            }
            buffer[54] = ModbusAddress;
            buffer[55] = (byte)TimeZone;
            Array.Copy(BitConverter.GetBytes(AwrsRefrigerationSetpoint), 0, buffer, 56, 4);
            Array.Copy(BitConverter.GetBytes(AwrsRefrigerationCalibrationOffset), 0, buffer, 60, 4);
            buffer[64] = (byte)((LiquidSensorEnabled) ? 0x01 : 0x00);
            buffer[65] = IntakeRinses;
            buffer[66] = (byte)AuxConnectorConfiguration;
            buffer[67] = (byte)AuxFlowPacingMode;
            buffer[68] = (byte)AuxPortMode;
            buffer[69] = (byte)TimeFormat;
            buffer[70] = SampleRetries;
            buffer[71] = (byte)BacklightIntensityLevel;
            buffer[72] = (byte)OptionalConnectorConfiguration;

            // calculate the checksums and set them in the buffer.
            _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version1HeaderSize, Version1BodySize));
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, buffer, 10, 2);
            // The header CRC covers bytes 0..11, which include the body CRC just written at
            // 10..11. The body CRC must be placed before this line runs, or the header CRC would
            // be computed over zeros. Both CRCs are stored byte-reversed from what ModbusChecksum
            // returns, and loading reverses the calculated ones to match before comparing.
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 1 + 1 + 2 + 2 + 4 + 1 + 1));
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, buffer, 12, 2);

            // write the file to the stream.
            stream.Write(buffer, 0, Version1HeaderSize + Version1BodySize);
            // After the CRC-covered bytes, versions 1 and 2 write one extra zero byte. It is part
            // of neither CRC, and the loaders do not read it.
            stream.WriteByte(0x00);
        }

        /// <summary>
        /// Load the settings from a stream using version 2 file format.
        /// </summary>
        /// <param name="stream"></param>
        private void LoadFromStreamVersion2(Stream stream)
        {
            // read the entire rest of the file into memory.
            Byte[] buffer = new Byte[Version2HeaderSize + Version2BodySize];
            stream.Read(buffer, 0, Version2HeaderSize + Version2BodySize);

            // check the header crc.
            _headerCrc = BitConverter.ToUInt16(buffer, 12);
            UInt16 calcHeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 1 + 1 + 2 + 2 + 4 + 1 + 1));
            if (((Int32?)_headerCrc) != ((Int32)calcHeaderCrc))
                throw new InvalidOperationException("File header CRC mismatch.");

            // check the data crc.
            _bodyCrc = BitConverter.ToUInt16(buffer, 10);
            UInt16 calcBodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version2HeaderSize, Version2BodySize));
            if (((Int32?)_bodyCrc) != ((Int32)calcBodyCrc))
                throw new InvalidOperationException("File body CRC mismatch.");

            // validate the file number, manufacturer id, instrument id, and version.
            FileNumber = buffer[0];
            if (FileNumber != 27)
                throw new InvalidOperationException("File number mismatch.");

            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(buffer, 1);
            if (ManufacturerId != ManufacturerIdType.Garlavia)
                throw new InvalidOperationException("Manufacturer mismatch.");

            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(buffer, 3);
            if (InstrumentId != InstrumentIdType.AS950)
                throw new InvalidOperationException("Device mismatch.");

            _version = buffer[5];
            if (_version != 2)
                throw new InvalidOperationException("File version mismatch.");

            // validate size.
            UInt32 size;
            size = BitConverter.ToUInt32(buffer, 6);
            if (size != Version2BodySize)
                throw new InvalidOperationException("File body size mismatch.");

            // copy all values to their local members.
            _rs485InputBufferSize = BitConverter.ToUInt16(buffer, 14);
            _rs485OutputBufferSize = BitConverter.ToUInt16(buffer, 16);
            _rs485MinimumTimeout = BitConverter.ToUInt16(buffer, 18);
            _rs485MaximumTimeout = BitConverter.ToUInt16(buffer, 20);
            _rs485RegisterDataOrder = (EndianOrderType)buffer[22];
            _usbInputBufferSize = BitConverter.ToUInt16(buffer, 23);
            _usbOutputBufferSize = BitConverter.ToUInt16(buffer, 25);
            _usbMinimumTimeout = BitConverter.ToUInt16(buffer, 27);
            _usbMaximumTimeout = BitConverter.ToUInt16(buffer, 29);
            _usbRegisterDataOrder = (EndianOrderType)buffer[31];
            _rs485BaudRate = (BaudRateType)BitConverter.ToUInt32(buffer, 32);
            _rs485Parity = (ParityType)buffer[36];
            // From version 2 on, byte 37 holds LanguageId. In version 1, the same byte held
            // Rs485Enabled. Rs485Enabled is not stored in versions 2–4, so after loading one of
            // those it keeps its cleared value of false.
            _languageId = buffer[37];
            _siteId = Encoding.UTF8.GetString(buffer, 38, 16).TrimEnd('\0');
            _modbusAddress = buffer[54];
            _timeZone = (TimeZoneType)buffer[55];
            _awrsRefrigerationSetpoint = BitConverter.ToSingle(buffer, 56);
            _awrsRefrigerationCalibrationOffset = BitConverter.ToSingle(buffer, 60);
            _liquidSensorEnabled = buffer[64] != 0;
            _intakeRinses = buffer[65];
            _auxConnectorConfiguration = (AuxConnectorConfigurationType)buffer[66];
            _auxFlowPacingMode = (AuxFlowPacingModeType)buffer[67];
            _auxPortMode = (AuxPortModeType)buffer[68];
            _timeFormat = (TimeFormatType)buffer[69];
            _sampleRetries = buffer[70];
            _backlightIntensityLevel = (BacklightIntensityLevelType)buffer[71];
            _optionalConnectorConfiguration = (OptionalConnectorConfigurationType)buffer[72];
            // The password at 73..74 ends the version 2 body: 14 + 61 = 75 bytes in total.
            _userPasswordforUiSecurity = BitConverter.ToUInt16(buffer, 73);
        }

        /// <summary>
        /// Save the settings data to a stream using version 2 file format.
        /// </summary>
        /// <param name="stream"></param>
        private void SaveToStreamVersion2(Stream stream)
        {
            // set the size for version 2 including CRC bytes.
            byte[] buffer = new Byte[Version2HeaderSize + Version2BodySize];

            // set the values in the settings file class.
            FileNumber = 27;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.AS950;
            _version = 2;

            // save the values to the file data array.
            buffer[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, buffer, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, buffer, 3, 2);
            buffer[5] = _version;
            Array.Copy(BitConverter.GetBytes(Version2BodySize), 0, buffer, 6, 4);
            Array.Copy(BitConverter.GetBytes(Rs485InputBufferSize), 0, buffer, 14, 2);
            Array.Copy(BitConverter.GetBytes(Rs485OutputBufferSize), 0, buffer, 16, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MinimumTimeout), 0, buffer, 18, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MaximumTimeout), 0, buffer, 20, 2);
            buffer[22] = ((byte)Rs485RegisterDataOrder);
            Array.Copy(BitConverter.GetBytes(UsbInputBufferSize), 0, buffer, 23, 2);
            Array.Copy(BitConverter.GetBytes(UsbOutputBufferSize), 0, buffer, 25, 2);
            Array.Copy(BitConverter.GetBytes(UsbMinimumTimeout), 0, buffer, 27, 2);
            Array.Copy(BitConverter.GetBytes(UsbMaximumTimeout), 0, buffer, 29, 2);
            buffer[31] = ((byte)UsbRegisterDataOrder);
            Array.Copy(BitConverter.GetBytes((Int32)Rs485BaudRate), 0, buffer, 32, 4);
            buffer[36] = (byte)Rs485Parity;
            // Byte 37 now carries LanguageId. Rs485Enabled has no place in this layout and is not
            // saved.
            buffer[37] = LanguageId;
            var siteIdEncoding = Encoding.UTF8.GetBytes(SiteId);
            for (int siteIdIndex = 0; siteIdIndex < 16; siteIdIndex++)
            {
                if (siteIdIndex < siteIdEncoding.Length)
                    buffer[38 + siteIdIndex] = siteIdEncoding[siteIdIndex]; // write character or null terminator.
                else
                    buffer[38 + siteIdIndex] = 0x00; // fill the rest of the site id with 0x00
            }
            buffer[54] = ModbusAddress;
            buffer[55] = (byte)TimeZone;
            Array.Copy(BitConverter.GetBytes(AwrsRefrigerationSetpoint), 0, buffer, 56, 4);
            Array.Copy(BitConverter.GetBytes(AwrsRefrigerationCalibrationOffset), 0, buffer, 60, 4);
            buffer[64] = (byte)((LiquidSensorEnabled) ? 0x01 : 0x00);
            buffer[65] = IntakeRinses;
            buffer[66] = (byte)AuxConnectorConfiguration;
            buffer[67] = (byte)AuxFlowPacingMode;
            buffer[68] = (byte)AuxPortMode;
            buffer[69] = (byte)TimeFormat;
            buffer[70] = SampleRetries;
            buffer[71] = (byte)BacklightIntensityLevel;
            buffer[72] = (byte)OptionalConnectorConfiguration;
            Array.Copy(BitConverter.GetBytes(UserPasswordforUiSecurity), 0, buffer, 73, 2);

            // calculate the checksums and set them in the buffer.
            _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version2HeaderSize, Version2BodySize));
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, buffer, 10, 2);
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 1 + 1 + 2 + 2 + 4 + 1 + 1));
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, buffer, 12, 2);

            // write the file to the stream.
            stream.Write(buffer, 0, Version2HeaderSize + Version2BodySize);
            stream.WriteByte(0x00);
        }

        /// <summary>
        /// Load the settings from a stream using version 3 file format.
        /// </summary>
        /// <param name="stream"></param>
        private void LoadFromStreamVersion3(Stream stream)
        {
            // read the entire rest of the file into memory.
            Byte[] buffer = new Byte[Version3HeaderSize + Version3BodySize];
            stream.Read(buffer, 0, Version3HeaderSize + Version3BodySize);

            // check the header crc.
            _headerCrc = BitConverter.ToUInt16(buffer, 12);
            UInt16 calcHeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 1 + 1 + 2 + 2 + 4 + 1 + 1));
            if (((Int32?)_headerCrc) != ((Int32)calcHeaderCrc))
                throw new InvalidOperationException("File header CRC mismatch.");

            // check the data crc.
            _bodyCrc = BitConverter.ToUInt16(buffer, 10);
            UInt16 calcBodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version3HeaderSize, Version3BodySize));
            if (((Int32?)_bodyCrc) != ((Int32)calcBodyCrc))
                throw new InvalidOperationException("File body CRC mismatch.");

            // validate the file number, manufacturer id, instrument id, and version.
            FileNumber = buffer[0];
            if (FileNumber != 27)
                throw new InvalidOperationException("File number mismatch.");

            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(buffer, 1);
            if (ManufacturerId != ManufacturerIdType.Garlavia)
                throw new InvalidOperationException("Manufacturer mismatch.");

            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(buffer, 3);
            if (InstrumentId != InstrumentIdType.AS950)
                throw new InvalidOperationException("Device mismatch.");

            _version = buffer[5];
            if (_version != 3)
                throw new InvalidOperationException("File version mismatch.");

            // validate size.
            UInt32 size;
            size = BitConverter.ToUInt32(buffer, 6);
            if (size != Version3BodySize)
                throw new InvalidOperationException("File body size mismatch.");

            // copy all values to their local members.
            _rs485InputBufferSize = BitConverter.ToUInt16(buffer, 14);
            _rs485OutputBufferSize = BitConverter.ToUInt16(buffer, 16);
            _rs485MinimumTimeout = BitConverter.ToUInt16(buffer, 18);
            _rs485MaximumTimeout = BitConverter.ToUInt16(buffer, 20);
            _rs485RegisterDataOrder = (EndianOrderType)buffer[22];
            _usbInputBufferSize = BitConverter.ToUInt16(buffer, 23);
            _usbOutputBufferSize = BitConverter.ToUInt16(buffer, 25);
            _usbMinimumTimeout = BitConverter.ToUInt16(buffer, 27);
            _usbMaximumTimeout = BitConverter.ToUInt16(buffer, 29);
            _usbRegisterDataOrder = (EndianOrderType)buffer[31];
            _rs485BaudRate = (BaudRateType)BitConverter.ToUInt32(buffer, 32);
            _rs485Parity = (ParityType)buffer[36];
            _languageId = buffer[37];
            _siteId = Encoding.UTF8.GetString(buffer, 38, 16).TrimEnd('\0');
            _modbusAddress = buffer[54];
            _timeZone = (TimeZoneType)buffer[55];
            _awrsRefrigerationSetpoint = BitConverter.ToSingle(buffer, 56);
            _awrsRefrigerationCalibrationOffset = BitConverter.ToSingle(buffer, 60);
            _liquidSensorEnabled = buffer[64] != 0;
            _intakeRinses = buffer[65];
            _auxConnectorConfiguration = (AuxConnectorConfigurationType)buffer[66];
            _auxFlowPacingMode = (AuxFlowPacingModeType)buffer[67];
            _auxPortMode = (AuxPortModeType)buffer[68];
            _timeFormat = (TimeFormatType)buffer[69];
            _sampleRetries = buffer[70];
            _backlightIntensityLevel = (BacklightIntensityLevelType)buffer[71];
            _optionalConnectorConfiguration = (OptionalConnectorConfigurationType)buffer[72];
            _userPasswordforUiSecurity = BitConverter.ToUInt16(buffer, 73);
            // The tubing limit at 75..78 and the valve cycle time at 79 end the version 3 body: 14
            // + 66 = 80 bytes.
            _tubingLifeCycleLimit = BitConverter.ToUInt32(buffer, 75);
            _pressurizedSamplingValveCycleTime = buffer[79];
        }

        /// <summary>
        /// Save the settings data to a stream using version 3 file format.
        /// </summary>
        /// <param name="stream"></param>
        private void SaveToStreamVersion3(Stream stream)
        {
            // set the size for version 3 including CRC bytes.
            byte[] buffer = new Byte[Version3HeaderSize + Version3BodySize];

            // set the values in the settings file class.
            FileNumber = 27;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.AS950;
            _version = 3;

            // save the values to the file data array.
            buffer[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, buffer, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, buffer, 3, 2);
            buffer[5] = _version;
            Array.Copy(BitConverter.GetBytes(Version3BodySize), 0, buffer, 6, 4);
            Array.Copy(BitConverter.GetBytes(Rs485InputBufferSize), 0, buffer, 14, 2);
            Array.Copy(BitConverter.GetBytes(Rs485OutputBufferSize), 0, buffer, 16, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MinimumTimeout), 0, buffer, 18, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MaximumTimeout), 0, buffer, 20, 2);
            buffer[22] = ((byte)Rs485RegisterDataOrder);
            Array.Copy(BitConverter.GetBytes(UsbInputBufferSize), 0, buffer, 23, 2);
            Array.Copy(BitConverter.GetBytes(UsbOutputBufferSize), 0, buffer, 25, 2);
            Array.Copy(BitConverter.GetBytes(UsbMinimumTimeout), 0, buffer, 27, 2);
            Array.Copy(BitConverter.GetBytes(UsbMaximumTimeout), 0, buffer, 29, 2);
            buffer[31] = ((byte)UsbRegisterDataOrder);
            Array.Copy(BitConverter.GetBytes((Int32)Rs485BaudRate), 0, buffer, 32, 4);
            buffer[36] = (byte)Rs485Parity;
            buffer[37] = LanguageId;
            var siteIdEncoding = Encoding.UTF8.GetBytes(SiteId);
            for (int siteIdIndex = 0; siteIdIndex < 16; siteIdIndex++)
            {
                if (siteIdIndex < siteIdEncoding.Length)
                    buffer[38 + siteIdIndex] = siteIdEncoding[siteIdIndex]; // write character or null terminator.
                else
                    buffer[38 + siteIdIndex] = 0x00; // fill the rest of the site id with 0x00
            }
            buffer[54] = ModbusAddress;
            buffer[55] = (byte)TimeZone;
            Array.Copy(BitConverter.GetBytes(AwrsRefrigerationSetpoint), 0, buffer, 56, 4);
            Array.Copy(BitConverter.GetBytes(AwrsRefrigerationCalibrationOffset), 0, buffer, 60, 4);
            buffer[64] = (byte)((LiquidSensorEnabled) ? 0x01 : 0x00);
            buffer[65] = IntakeRinses;
            buffer[66] = (byte)AuxConnectorConfiguration;
            buffer[67] = (byte)AuxFlowPacingMode;
            buffer[68] = (byte)AuxPortMode;
            buffer[69] = (byte)TimeFormat;
            buffer[70] = SampleRetries;
            buffer[71] = (byte)BacklightIntensityLevel;
            buffer[72] = (byte)OptionalConnectorConfiguration;
            Array.Copy(BitConverter.GetBytes(UserPasswordforUiSecurity), 0, buffer, 73, 2);
            // The 4-byte tubing limit is placed directly after the 2-byte password (73..74), at
            // 75..78.
            Array.Copy(BitConverter.GetBytes(TubingLifeCycleLimit), 0, buffer, 75, 4);
            buffer[79] = PressurizedSamplingValveCycleTime;

            // calculate the checksums and set them in the buffer.
            _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version3HeaderSize, Version3BodySize));
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, buffer, 10, 2);
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 1 + 1 + 2 + 2 + 4 + 1 + 1));
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, buffer, 12, 2);

            // write the file to the stream.
            stream.Write(buffer, 0, Version3HeaderSize + Version3BodySize);
        }

        /// <summary>
        /// Load the settings from a stream using version 4 file format.
        /// </summary>
        /// <param name="stream"></param>
        private void LoadFromStreamVersion4(Stream stream)
        {
            // read the entire rest of the file into memory.
            Byte[] buffer = new Byte[Version4HeaderSize + Version4BodySize];
            stream.Read(buffer, 0, Version4HeaderSize + Version4BodySize);

            // check the header crc.
            _headerCrc = BitConverter.ToUInt16(buffer, 12);
            UInt16 calcHeaderCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 1 + 1 + 2 + 2 + 4 + 1 + 1));
            if (((Int32?)_headerCrc) != ((Int32)calcHeaderCrc))
                throw new InvalidOperationException("File header CRC mismatch.");

            // check the data crc.
            _bodyCrc = BitConverter.ToUInt16(buffer, 10);
            UInt16 calcBodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version4HeaderSize, Version4BodySize));
            if (((Int32?)_bodyCrc) != ((Int32)calcBodyCrc))
                throw new InvalidOperationException("File body CRC mismatch.");

            // validate the file number, manufacturer id, instrument id, and version.
            FileNumber = buffer[0];
            if (FileNumber != 27)
                throw new InvalidOperationException("File number mismatch.");

            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(buffer, 1);
            if (ManufacturerId != ManufacturerIdType.Garlavia)
                throw new InvalidOperationException("Manufacturer mismatch.");

            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(buffer, 3);
            if (InstrumentId != InstrumentIdType.AS950)
                throw new InvalidOperationException("Device mismatch.");

            _version = buffer[5];
            if (_version != 4)
                throw new InvalidOperationException("File version mismatch.");

            // validate size.
            UInt32 size;
            size = BitConverter.ToUInt32(buffer, 6);
            if (size != Version4BodySize)
                throw new InvalidOperationException("File body size mismatch.");

            // copy all values to their local members.
            _rs485InputBufferSize = BitConverter.ToUInt16(buffer, 14);
            _rs485OutputBufferSize = BitConverter.ToUInt16(buffer, 16);
            _rs485MinimumTimeout = BitConverter.ToUInt16(buffer, 18);
            _rs485MaximumTimeout = BitConverter.ToUInt16(buffer, 20);
            _rs485RegisterDataOrder = (EndianOrderType)buffer[22];
            _usbInputBufferSize = BitConverter.ToUInt16(buffer, 23);
            _usbOutputBufferSize = BitConverter.ToUInt16(buffer, 25);
            _usbMinimumTimeout = BitConverter.ToUInt16(buffer, 27);
            _usbMaximumTimeout = BitConverter.ToUInt16(buffer, 29);
            _usbRegisterDataOrder = (EndianOrderType)buffer[31];
            _rs485BaudRate = (BaudRateType)BitConverter.ToUInt32(buffer, 32);
            _rs485Parity = (ParityType)buffer[36];
            _languageId = buffer[37];
            _siteId = Encoding.UTF8.GetString(buffer, 38, 16).TrimEnd('\0');
            _modbusAddress = buffer[54];
            _timeZone = (TimeZoneType)buffer[55];
            _awrsRefrigerationSetpoint = BitConverter.ToSingle(buffer, 56);
            _awrsRefrigerationCalibrationOffset = BitConverter.ToSingle(buffer, 60);
            _liquidSensorEnabled = buffer[64] != 0;
            _intakeRinses = buffer[65];
            _auxConnectorConfiguration = (AuxConnectorConfigurationType)buffer[66];
            _auxFlowPacingMode = (AuxFlowPacingModeType)buffer[67];
            _auxPortMode = (AuxPortModeType)buffer[68];
            // In version 4, the 4-byte aux pulse width is inserted at 69. Every later field moves
            // 4 bytes past its version 3 offset: time format moves 69→73, and the valve cycle time
            // moves 79→83.
            _auxPulseWidthMaxTimeout = BitConverter.ToUInt32(buffer, 69);
            _timeFormat = (TimeFormatType)buffer[73];
            _sampleRetries = buffer[74];
            _backlightIntensityLevel = (BacklightIntensityLevelType)buffer[75];
            _optionalConnectorConfiguration = (OptionalConnectorConfigurationType)buffer[76];
            _userPasswordforUiSecurity = BitConverter.ToUInt16(buffer, 77);
            _tubingLifeCycleLimit = BitConverter.ToUInt32(buffer, 79);
            // The valve cycle time at 83 is the last body byte: 14 + 70 = 84.
            _pressurizedSamplingValveCycleTime = buffer[83];
        }

        /// <summary>
        /// Save the settings data to a stream using version 4 file format.
        /// </summary>
        /// <param name="stream"></param>
        private void SaveToStreamVersion4(Stream stream)
        {
            // set the size for version 4 including CRC bytes.
            byte[] buffer = new Byte[Version4HeaderSize + Version4BodySize];

            // set the values in the settings file class.
            FileNumber = 27;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.AS950;
            _version = 4;

            // save the values to the file data array.
            buffer[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, buffer, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, buffer, 3, 2);
            buffer[5] = _version;
            Array.Copy(BitConverter.GetBytes(Version4BodySize), 0, buffer, 6, 4);
            Array.Copy(BitConverter.GetBytes(Rs485InputBufferSize), 0, buffer, 14, 2);
            Array.Copy(BitConverter.GetBytes(Rs485OutputBufferSize), 0, buffer, 16, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MinimumTimeout), 0, buffer, 18, 2);
            Array.Copy(BitConverter.GetBytes(Rs485MaximumTimeout), 0, buffer, 20, 2);
            buffer[22] = ((byte)Rs485RegisterDataOrder);
            Array.Copy(BitConverter.GetBytes(UsbInputBufferSize), 0, buffer, 23, 2);
            Array.Copy(BitConverter.GetBytes(UsbOutputBufferSize), 0, buffer, 25, 2);
            Array.Copy(BitConverter.GetBytes(UsbMinimumTimeout), 0, buffer, 27, 2);
            Array.Copy(BitConverter.GetBytes(UsbMaximumTimeout), 0, buffer, 29, 2);
            buffer[31] = ((byte)UsbRegisterDataOrder);
            Array.Copy(BitConverter.GetBytes((Int32)Rs485BaudRate), 0, buffer, 32, 4);
            buffer[36] = (byte)Rs485Parity;
            buffer[37] = LanguageId;
            var siteIdEncoding = Encoding.UTF8.GetBytes(SiteId);
            for (int siteIdIndex = 0; siteIdIndex < 16; siteIdIndex++)
            {
                if (siteIdIndex < siteIdEncoding.Length)
                    buffer[38 + siteIdIndex] = siteIdEncoding[siteIdIndex]; // write character or null terminator.
                else
                    buffer[38 + siteIdIndex] = 0x00; // fill the rest of the site id with 0x00
            }
            buffer[54] = ModbusAddress;
            buffer[55] = (byte)TimeZone;
            Array.Copy(BitConverter.GetBytes(AwrsRefrigerationSetpoint), 0, buffer, 56, 4);
            Array.Copy(BitConverter.GetBytes(AwrsRefrigerationCalibrationOffset), 0, buffer, 60, 4);
            buffer[64] = (byte)((LiquidSensorEnabled) ? 0x01 : 0x00);
            buffer[65] = IntakeRinses;
            buffer[66] = (byte)AuxConnectorConfiguration;
            buffer[67] = (byte)AuxFlowPacingMode;
            buffer[68] = (byte)AuxPortMode;
            // These four bytes occupy where TimeFormat sat in versions 1–3, so the offsets from
            // here on must match LoadFromStreamVersion4, not the older layouts.
            Array.Copy(BitConverter.GetBytes(AuxPulseWidthMaxTimeout), 0, buffer, 69, 4);
            buffer[73] = (byte)TimeFormat;
            buffer[74] = SampleRetries;
            buffer[75] = (byte)BacklightIntensityLevel;
            buffer[76] = (byte)OptionalConnectorConfiguration;
            Array.Copy(BitConverter.GetBytes(UserPasswordforUiSecurity), 0, buffer, 77, 2);
            Array.Copy(BitConverter.GetBytes(TubingLifeCycleLimit), 0, buffer, 79, 4);
            buffer[83] = PressurizedSamplingValveCycleTime;
            // calculate the checksums and set them in the buffer.
            _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, Version4HeaderSize, Version4BodySize));
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, buffer, 10, 2);
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 1 + 1 + 2 + 2 + 4 + 1 + 1));
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, buffer, 12, 2);

            // write the file to the stream.
            stream.Write(buffer, 0, Version4HeaderSize + Version4BodySize);
        }
    }
}
