namespace Modbus.Garlavia.AS950.InstrumentDescriptor
{
    #region Dependencies

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Enumerations;

    #endregion

    /// <summary>
    /// Garlavia Company AS950 Modbus slave InstrumentDescriptor class.
    /// </summary>
    /// <remarks>Notes:
    /// This class represents the configuration of the AS950 device
    /// There may be properties that can be get and set - but are not
    /// dynamically updated in the device. These properties provide the
    /// capability to modify the instrument descriptor file of the
    /// device but do not necessarily modify the device configuration.
    /// </remarks>
    public class InstrumentDescriptor : IInstrumentDescriptor
    {
        #region Private members

        private byte _modbusAddress;                        // Modbus primary device address
        private byte _version;                              // Version of the instrument descriptor data structure.  
        private float _applicationFirmwareVersion;          // Application firmware version       
        private float _bootFirmwareVersion;                 // Boot firmware version
        private byte _programTemplateVersion;               // Program template version used to create the instrument descriptor
        private byte _generalSettingsVersion;               // General settings version
        private ushort _deviceBufferSize;                   // The size (in Kbytes) of the device buffer.
        private ushort _maximumResponseTime;                // The maximum response time of the device for Modbus request/response in msec.
        private string _serialNumber;                       // 12 digit (6 byte) device serial number
        private string _siteId;                             // Device site id (user-named)
        private byte _slaveAddress;                         // Device address for secondary devices
        private readonly List<bool> _channelAlarmState;                // Channel alarm state
        private readonly List<bool> _systemAlarmState;                 // System alarm state
        private TimeZoneType _timeZoneId;                   // Time Zone Id
        private readonly List<DateTime> _lastMeasurementTimestamps;    // Timestamp of most recent channel measurement
        private readonly List<SensorType> _portSensors;                // Sensor Types detected on each port
        private bool _sensorConfigurationError;             // Sensor configuration error state
        private PowerSupplyStatusType _powerSupplyStatus;   // Power supply status
        private bool _isIoModuleDetected;                   // Flag to indicate that the IO module is connected
        private bool _isRainConnectorDetected;              // Flag to indicate that a rain gauge is connected
        private float _dataLogPercentFull;                  // Indicates how full the memory (aka "device buffer") is - Percentage from 0.00-100.00
        private float _powerSupplyVoltage;                  // Indicates the current value of the DC power supply

        private ushort? _crc;                               // Internal use only.

        private const int Version1Size = 115;               // Size in bytes of the version 1 instrument descriptor.
        private const int Version2Size = 120;               // Size in bytes of the version 2 instrument descriptor.

        #endregion

        #region Constructor

        /// <summary>
        /// Each list is filled to its fixed length here because Clear and the loaders assign by
        /// index and never add. That is 16 timestamps, 2 ports, and 16 channel plus 16 system
        /// alarms.
        /// </summary>
        public InstrumentDescriptor()
        {
            _lastMeasurementTimestamps = new List<DateTime>();

            for (int i = 0; i < 16; i++)
            {
                _lastMeasurementTimestamps.Add(Y2KTime.Y2K);
            }

            _portSensors = new List<SensorType>();

            for (int i = 0; i < 2; i++)
            {
                _portSensors.Add(SensorType.NotDetected);
            }

            _channelAlarmState = new List<bool>();

            _systemAlarmState = new List<bool>();

            for (int i = 0; i < 16; i++)
            {
                _channelAlarmState.Add(false);
                _systemAlarmState.Add(false);
            }

            // Clear(false) still raises OnDataChanged twice, because it sets ModbusAddress and
            // Version through their setters. No handler can be attached yet, so nothing fires
            // here.
            Clear(false);
        }

        #endregion

        #region IInstrumentDescriptor Members

        /// <summary>
        /// Get the current version of the instrument descriptor
        /// </summary>
        /// <value>Current file version.</value>
        public byte CurrentVersion
        {
            get { return 2; }
        }

        /// <summary>
        /// Modbus slave device's address
        /// </summary>
        /// <value>Modbus address.</value>
        /// <remarks>Modbus address of the device
        /// The possible addresses are 1-247
        /// </remarks>
        public byte ModbusAddress
        {
            get { return _modbusAddress; }
            set
            {
                _modbusAddress = value;
                // Every setter drops the cached checksum so the next read of Crc serializes the
                // record again with the new value.
                _crc = null;
                DoDataChanged("ModbusAddress");
            }
        }

        /// <summary>
        /// Modbus slave device function code for this data structure
        /// </summary>
        /// <value>Modbus function code.</value>
        public byte FunctionCode { get; private set; }

        /// <summary>
        /// Instrument Descriptor version
        /// </summary>
        /// <value>Version.</value>
        public byte Version
        {
            get { return _version; }
            set
            {
                _version = value;
                _crc = null;
                DoDataChanged("Version");
            }
        }

        /// <summary>
        /// Manufacturer ID (vendor id)
        /// </summary>
        /// <value>Manufacturer enumeration value.</value>
        public ManufacturerIdType ManufacturerId { get; private set; }

        /// <summary>
        /// Instrument ID (product id)
        /// </summary>
        /// <value>Instrument enumeration value.</value>
        public InstrumentIdType InstrumentId { get; private set; }

        /// <summary>
        /// Application firmware version
        /// </summary>
        /// <value>Application firmware version.</value>
        public float ApplicationFirmwareVersion
        {
            get { return _applicationFirmwareVersion; }
            set
            {
                _applicationFirmwareVersion = value;
                _crc = null;
                DoDataChanged("ApplicationFirmwareVersion");
            }
        }

        /// <summary>
        /// Boot firmware version
        /// </summary>
        /// <value>Boot firmware version.</value>
        public float BootFirmwareVersion
        {
            get { return _bootFirmwareVersion; }
            set
            {
                _bootFirmwareVersion = value;
                _crc = null;
                DoDataChanged("BootFirmwareVersion");
            }
        }

        /// <summary>
        /// Program template version
        /// </summary>
        /// <value>Program template version.</value>
        public byte ProgramTemplateVersion
        {
            get
            {
                return _programTemplateVersion;
            }

            set
            {
                _programTemplateVersion = value;
                _crc = null;
                DoDataChanged("ProgramTemplateVersion");
            }
        }

        /// <summary>
        /// General settings version
        /// </summary>
        /// <value>General settings version.</value>
        public byte GeneralSettingsVersion
        {
            get
            {
                return _generalSettingsVersion;
            }

            set
            {
                _generalSettingsVersion = value;
                _crc = null;
                DoDataChanged("GeneralSettingsVersion");
            }
        }

        /// <summary>
        /// The size (in Kbytes) of the device buffer.
        /// </summary>
        /// <value>Device buffer size.</value>
        public ushort DeviceBufferSize
        {
            get { return _deviceBufferSize; }
            set
            {
                _deviceBufferSize = value;
                _crc = null;
                DoDataChanged("DeviceBufferSize");
            }
        }

        /// <summary>
        /// The maximum response time of the device for
        /// Modbus request/response in msec.
        /// </summary>
        /// <value>Maximum response time.</value>
        public ushort MaximumResponseTime
        {
            get { return _maximumResponseTime; }
            set
            {
                _maximumResponseTime = value;
                _crc = null;
                DoDataChanged("MaximumResponseTime");
            }
        }

        /// <summary>
        /// 12 digit (6 byte) device serial number.
        /// </summary>
        /// <value>Serial number.</value>
        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                _serialNumber = value;
                _crc = null;
                DoDataChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Device site id (user-named)
        /// </summary>
        /// <value>Site ID.</value>
        public string SiteId
        {
            get { return _siteId; }
            set
            {
                _siteId = value;
                _crc = null;
                DoDataChanged("SiteId");
            }
        }

        /// <summary>
        /// Device address for secondary devices
        /// </summary>
        /// <value>Slave address.</value>
        /// <remarks>
        /// Reserved for future use
        /// </remarks>
        public byte SlaveAddress
        {
            get { return _slaveAddress; }

            set
            {
                _slaveAddress = value;
                _crc = null;
                DoDataChanged("SlaveAddress");
            }
        }

        /// <summary>
        /// Channel alarm state
        /// </summary>
        /// <value>Array of alarm states.</value>
        public bool[] ChannelAlarmState
        {
            // ToArray returns a copy, so changing the array does not touch the alarm states.
            get { return _channelAlarmState.ToArray(); }
        }

        /// <summary>
        /// System alarm state
        /// </summary>
        /// <value>Array of alarm states.</value>
        public bool[] SystemAlarmState
        {
            get { return _systemAlarmState.ToArray(); }
        }

        /// <summary>
        /// Time Zone Id.
        /// </summary>
        /// <value>Time zone enumeration value.</value>
        public TimeZoneType TimeZoneId
        {
            get { return _timeZoneId; }
            set
            {
                _timeZoneId = value;
                _crc = null;
                DoDataChanged("TimeZoneId");
            }
        }

        /// <summary>
        /// Timestamp of most recent channel measurement.
        /// </summary>
        /// <value>Array of most recent measurement times.</value>
        public DateTime[] LastMeasurementTimestamps
        {
            // ToArray returns a copy; the 16 timestamps can only be replaced by loading a stream.
            get { return _lastMeasurementTimestamps.ToArray(); }
        }

        /// <summary>
        /// Sensor Types detected on each port.
        /// </summary>
        /// <value>Array of sensor type enumeration values.</value>
        public SensorType[] PortSensors
        {
            // ToArray returns a copy of the two port entries; they can only be replaced by loading
            // a stream.
            get { return _portSensors.ToArray(); }
        }

        /// <summary>
        /// Sensor configuration error state.
        /// </summary>
        /// <value>Indicates one or more port configuration problems exist.</value>
        public bool SensorConfigurationError
        {
            get
            {
                return _sensorConfigurationError;
            }

            set
            {
                _sensorConfigurationError = value;
                _crc = null;
                DoDataChanged("SensorConfigurationError");
            }
        }

        /// <summary>
        /// Power supply status.
        /// </summary>
        /// <value>Indicates the device is battery or AC powered.</value>
        public PowerSupplyStatusType PowerSupplyStatus
        {
            get
            {
                return _powerSupplyStatus;
            }

            set
            {
                _powerSupplyStatus = value;
                _crc = null;
                DoDataChanged("PowerSupplyStatus");
            }
        }

        /// <summary>
        /// Indicates that the optional IO module is connected.
        /// </summary>
        /// <value>IO module detect state.</value>
        public bool IsIoModuleDetected
        {
            get
            {
                return _isIoModuleDetected;
            }

            set
            {
                _isIoModuleDetected = value;
                _crc = null;
                DoDataChanged("IsIoModuleDetected");
            }
        }

        /// <summary>
        /// Indicates that a rain gauge is connected to a digital port.
        /// </summary>
        /// <value>Rain connector detect state.</value>
        public bool IsRainConnectorDetected
        {
            get
            {
                return _isRainConnectorDetected;
            }

            set
            {
                _isRainConnectorDetected = value;
                _crc = null;
                DoDataChanged("IsRainConnectorDetected");
            }
        }

        /// <summary>
        /// Indicates how full the memory (aka "device buffer") is - as a percentage from 0.00-100.00.
        /// </summary>
        /// <value>Data log percent full value.</value>
        public float DataLogPercentFull
        {
            get
            {
                return _dataLogPercentFull;
            }

            set
            {
                _dataLogPercentFull = value;
                _crc = null;
                DoDataChanged("DataLogPercentFull");
            }
        }

        /// <summary>
        /// Indicates the current value of the DC power supply.
        /// </summary>
        /// <value>Power supply voltage value.</value>
        public float PowerSupplyVoltage
        {
            get
            {
                return _powerSupplyVoltage;
            }

            set
            {
                _powerSupplyVoltage = value;
                _crc = null;
                DoDataChanged("PowerSupplyVoltage");
            }
        }

        /// <summary>
        /// Return the file's crc value.  If the crc is not available
        /// an attempt to serialize is made.  If any error occurs,
        /// then an invalid crc is return (which might be 0).
        /// </summary>
        /// <returns>Instrument Descriptor file's crc value.</returns>
        public ushort Crc
        {
            get
            {
                if (_crc == null)
                {
                    // _crc is set to 0 before serializing, so any failure leaves 0 and not null,
                    // and the next read does not retry. When FinalizeFile succeeds, the save
                    // routine overwrites _crc with the computed value.
                    _crc = 0;
                    try
                    {
                        // This throws, and Crc returns 0, when Version is neither 1 nor 2 (0 after
                        // Clear) or when SerialNumber is not exactly 12 characters.
                        FinalizeFile();
                    }
                    catch
                    {
                        _crc = 0;
                    }
                }

                // 0 is also a possible real checksum, so a 0 result does not by itself mean
                // serialization failed.
                return _crc.Value;
            }
        }

        #endregion

        #region IPersistable Members

        /// <summary>
        /// The data has changed.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Call to raise the event.
        /// </summary>
        /// <param name="dataName">The data that has changed.</param>
        protected virtual void DoDataChanged(string dataName)
        {
            // Fire the event if it is armed
            if (OnDataChanged != null)
            {
                OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        /// <summary>
        /// Clears the instrument descriptor data.
        /// </summary>
        /// <remarks>
        /// Clear removes ALL deployment information. Use 
        /// caution when calling this API!!
        /// </remarks>
        public void Clear()
        {
            // Call clear with event notification
            Clear(true);
        }

        /// <summary>
        /// Performs a data clear with or without event notification.
        /// </summary>
        /// <param name="callDataChangedEvent">Call the event or not.</param>
        /// <remarks>
        /// Clear removes ALL deployment information. Use 
        /// caution when calling this API!!
        /// </remarks>
        private void Clear(bool callDataChangedEvent)
        {
            // ModbusAddress and Version go through their setters, so each raises OnDataChanged
            // even when callDataChangedEvent is false. All the other fields are set directly and
            // raise nothing.
            ModbusAddress = 0;
            FunctionCode = 0;
            Version = 0;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.AS950;
            _applicationFirmwareVersion = 0.0f;
            _bootFirmwareVersion = 0.0f;
            // Version 1 records carry no general settings version, so after a version 1 load
            // _generalSettingsVersion keeps this value of 1.
            _programTemplateVersion = 1;
            _generalSettingsVersion = 1;
            _deviceBufferSize = 0;
            _maximumResponseTime = 0;
            _serialNumber = string.Empty;
            _siteId = string.Empty;
            _slaveAddress = 0;
            _timeZoneId = TimeZoneType.Mountain_Time;
            _sensorConfigurationError = false;
            _powerSupplyStatus = PowerSupplyStatusType.ACPower;
            _isIoModuleDetected = false;
            // Version 1 records have no rain connector bit, so after a version 1 load this stays
            // false.
            _isRainConnectorDetected = false;
            _dataLogPercentFull = 0.0f;
            _powerSupplyVoltage = 0.0f;

            for (int i = 0; i < 16; i++)
            {
                _lastMeasurementTimestamps[i] = Y2KTime.Y2K;
            }

            for (int i = 0; i < 2; i++)
            {
                _portSensors[i] = SensorType.NotDetected;
            }

            // Version 1 records carry no alarm field, so after a version 1 load every alarm stays
            // false.
            for (int i = 0; i < 16; i++)
            {
                _channelAlarmState[i] = false;
                _systemAlarmState[i] = false;
            }

            // null makes the next read of Crc serialize the record again.
            _crc = null;

            if (callDataChangedEvent)
            {
                // An empty name tells listeners that the whole record may have changed.
                DoDataChanged("");
            }
        }

        /// <summary>
        /// Finalizes the file to setup the crc value.
        /// </summary>
        private void FinalizeFile()
        {
            // The stream is thrown away. The save is done only because it sets _crc as a side
            // effect, using the version currently held in Version.
            using (MemoryStream ms = new MemoryStream())
            {
                // Serialize into the stream using the current version
                SaveToStream(ms, Version);
            }
        }

        /// <summary>
        /// Modbus slave device's Instrument Descriptor file 
        /// can be loaded from a file.
        /// </summary>
        /// <param name="fileName">Instrument Descriptor file</param>
        /// <remarks>The instrument descriptor may be of any version supported</remarks>
        public void LoadFromFile(string fileName)
        {
            try
            {
                using (FileStream fs =
                    new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    LoadFromStream(fs);
                }
            }
            catch (Exception e)
            {
                // Open and read errors, and every load error, come back wrapped once more with the
                // file name.
                throw new InvalidOperationException(
                    string.Format("Error loading instrument descriptor from file: '{0}'.", fileName), e);
            }
        }

        /// <summary>
        /// Modbus slave device's Instrument Descriptor file 
        /// can be loaded from a stream.
        /// </summary>
        /// <param name="stream">Stream to read the Instrument Descriptor file</param>
        /// <remarks>The instrument descriptor may be of any version supported.  The position
        /// indicated on this stream when this method is called shall also be the position
        /// of this stream when this method returns.
        /// </remarks>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Clear the file data, without notification
                Clear(false);

                // Save the current stream position and read in
                // the current descriptor version.  The version field
                // is at a known location.

                long currentPosition = stream.Position;

                // ReadByte returns -1 at end of stream. That value falls to the default case below
                // and is reported as an unsupported version.
                int version;

                try
                {
                    // Move so that we can read the version
                    if (stream.Seek(3, SeekOrigin.Current) != currentPosition + 3)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }

                    version = stream.ReadByte();

                    // The stream goes back to where the record starts, because the version loaders
                    // read the whole record, header included, from there.
                    if (stream.Seek(currentPosition, SeekOrigin.Begin) != currentPosition)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException("Could not read the instrument descriptor version.", e);
                }

                // Deserialize the instrument descriptor using the correct data size.

                switch (version)
                {
                    // The loader is chosen by the version byte alone. Each loader then checks the
                    // byte count, function code and version inside the record again.
                    case 1:
                        LoadFromStreamVersion1(stream);
                        break;

                    case 2:
                        LoadFromStreamVersion2(stream);
                        break;

                    default:
                        throw new InvalidOperationException(string.Format("Instrument descriptor version '{0}' is not supported.", version));
                }

                // Stream has been loaded, so issue the update notificaion
                DoDataChanged(string.Empty);
            }
            catch (Exception e)
            {
                // Don't nest InvalidOperationExceptions we generated (which are thrown for built in checks above)
                if (e is InvalidOperationException)
                {
                    // Errors from the checks above are already InvalidOperationException, so they
                    // pass through unwrapped. Any other exception is wrapped once.
                    throw;
                }

                throw new InvalidOperationException("Could not load data from stream.", e);
            }
        }

        /// <summary>
        /// Instrument Descriptor shall be optionally saved to a file.
        /// </summary>
        /// <param name="fileName">Instrument Descriptor file</param>
        /// <remarks>The instrument descriptor is saved using the current instrument descriptor version.</remarks>
        public void SaveToFile(string fileName)
        {
            // This always writes the newest layout, version 2, whatever the Version property
            // holds.
            SaveToFile(fileName, CurrentVersion);
        }

        /// <summary>
        /// Instrument Descriptor shall be optionally saved to a stream.
        /// </summary>
        /// <param name="stream">Stream to write the Instrument Descriptor file to.</param>
        /// <remarks>The instrument descriptor is saved using the current instrument descriptor version.</remarks>
        public void SaveToStream(Stream stream)
        {
            SaveToStream(stream, CurrentVersion);
        }

        /// <summary>
        /// Instrument Descriptor shall be optionally saved to a file.
        /// </summary>
        /// <param name="fileName">Instrument Descriptor file</param>
        /// <param name="version">The version to save as.</param>
        /// <remarks>The instrument descriptor can be saved to a supported version.  The desired
        /// version must be proved.  The instrument descriptor may also be saved using
        /// the class's current settings, in which case, there should be no side effects
        /// caused implementing a version change - since no corrections are made.
        /// </remarks>
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // Serialize into memory first, so an encoding failure leaves an existing file
                // untouched. FileMode.Create then truncates it before writing.
                using (MemoryStream ms = new MemoryStream())
                {
                    // Serialize into the stream
                    SaveToStream(ms, version);
                    using (FileStream fs =
                        new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        ms.WriteTo(fs);
                    }
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException( 
                    string.Format("Error saving the instrument descriptor to file: '{0}'.", fileName), e);
            }
        }

        /// <summary>
        /// Instrument Descriptor shall be optionally saved to a stream.
        /// </summary>
        /// <param name="stream">Stream to write the Instrument Descriptor file to.</param>
        /// <param name="version">The version to save as.</param>
        /// <remarks>The instrument descriptor can be saved to a supported version.  The desired
        /// version must be proved.  The instrument descriptor may also be saved using
        /// the class's current settings, in which case, there should be no side effects
        /// caused implementing a version change - since no corrections are made.
        /// </remarks>
        public void SaveToStream(Stream stream, byte version)
        {
            // Ensure that the serial number is set properly, since the size depends on it.

            if (SerialNumber.Length != 12)
            {
                throw new InvalidOperationException("Invalid 'SerialNumber'.");
            }

            // Serialize into the stream
            try
            {
                switch (version)
                {
                    case 1:
                        SaveToStreamVersion1(stream);
                        break;

                    case 2:
                        SaveToStreamVersion2(stream);
                        break;

                    default:
                        throw new InvalidOperationException(string.Format("Instrument descriptor version '{0}' not supported.", version));
                }
            }
            catch (Exception e)
            {
                // Don't nest InvalidOperationExceptions we generated (which are thrown for built in checks above)
                if (e is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Error saving the instrument descriptor to stream.", e);
            }
        }

        /// <summary>
        /// Instrument Descriptor assumes the stream is at the correct location for a
        /// version 1 descriptor.  The descriptor is loaded from the stream, starting
        /// at the current position.
        /// </summary>
        /// <param name="stream">Stream to read the Instrument Descriptor file</param>
        private void LoadFromStreamVersion1(Stream stream)
        {
            // Move the data into a byte array
            byte[] idData = new byte[Version1Size];
            // The whole record, 115 bytes, is read in one call starting at the current position,
            // and the checksum covers the first 113 of them.
            stream.Read(idData, 0, Version1Size);

            // Set the crc from the supplied data.  In the event the calculated crc fails below
            // we want the original value - so we can see it.  If we don't set it first, we wind
            // up with the newly calculated crc value.

            _crc = BitConverter.ToUInt16(idData, Version1Size - 2);

            // Calculate the crc for the first bytes of the stream and verify it
            // is the same as the supplied crc.

            ushort calcCrc = ModbusChecksum.CalculateCrc(idData, 0, Version1Size - 2);

            // The checksum is checked before any field is decoded, so a corrupt record changes
            // nothing but _crc and the cleared defaults.
            if (_crc != calcCrc)
            {
                throw new InvalidOperationException("Crc mismatch.");
            }

            StringBuilder sb = new StringBuilder();

            // Modbus address
            _modbusAddress = idData[0];

            // Function code
            FunctionCode = idData[1];

            // Make sure the function code matches ours.
            // Since we shouldn't get here unless the function code is ours from the primary device - we could ignore
            // this test - but its a useful internal mechanism.

            if (FunctionCode != 0x64) // 100 decimal
            {
                throw new InvalidOperationException("Function code mismatch.");
            }

            // Byte count
            // Total size, minus when the modbus primary device code is wrapped
            // 'Modbus Address' + 'Function code'
            if (idData[2] + 5 != Version1Size)
            {
                throw new InvalidOperationException("Data size mismatch.");
            }

            // Version
            _version = idData[3];

            // Ensure that this is a version 1 structure
            if (_version != 1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // Manufacturer ID
            ManufacturerId = (ManufacturerIdType)idData[4];

            // Instrument ID
            InstrumentId = (InstrumentIdType)Utility.MakeWord(idData[6], idData[5]);

            // Application firmware version
            _applicationFirmwareVersion = (float)Math.Round(Utility.MakeWord(idData[8], idData[7]) / 100.0F, 2);

            // Boot firmware version
            _bootFirmwareVersion = (float)Math.Round(Utility.MakeWord(idData[10], idData[9]) / 100.0F, 2);

            // Program template version
            _programTemplateVersion = idData[11];

            // Device buffer size
            _deviceBufferSize = Utility.MakeWord(idData[13], idData[12]);

            // Maximum response time
            _maximumResponseTime = Utility.MakeWord(idData[15], idData[14]);

            // Serial number is 6 bytes.
            sb.Clear();

            // The 6 serial bytes are read from offset 21 down to 16. Writing "0123456789AB" puts
            // 0xAB at offset 16 and 0x01 at offset 21, so the same text comes back.
            for (int i = 5; i >= 0; i--)
            {
                sb.Append(idData[16 + i].ToString("X2"));
            }

            _serialNumber = sb.ToString();

            // Site ID is a 16 character ACSII NULL terminated string
            sb.Clear();

            // The site id field is 16 bytes. Reading stops at the first zero byte, and a
            // 16-character id has no terminator at all.
            for (int i = 0; i < 16; i++)
            {
                char ch = (char)idData[22 + i];

                if (ch == '\0')
                {
                    break;
                }

                sb.Append(ch);
            }

            _siteId = sb.ToString();

            // SlaveAddress
            _slaveAddress = idData[38];

            // Time Zone ID
            _timeZoneId = (TimeZoneType)idData[39];

            // Last Measurement Timestamp
            int timestampOffset = 40;

            // Each timestamp is 4 bytes of seconds passed to Y2KTime, so 16 slots fill offsets 40
            // through 103.
            for (int i = 0; i < 16; i++)
            {
                _lastMeasurementTimestamps[i] = Y2KTime.TimeFromSeconds(Utility.MakeLong(
                    Utility.MakeWord(idData[timestampOffset], idData[1 + timestampOffset]),
                    Utility.MakeWord(idData[2 + timestampOffset], idData[3 + timestampOffset])));

                timestampOffset += 4;
            }

            // Port sensors
            int portSensors = BitConverter.ToInt32(idData, 104);
            // Port 0 is the low byte of the 32-bit field at offset 104 and port 1 the next byte.
            // The upper two bytes are ignored.
            _portSensors[0] = (SensorType)(byte)portSensors;
            _portSensors[1] = (SensorType)(byte)(portSensors >> 8);

            // Device status
            // 0 Sensor configuration error
            // 1-3 Power Supply Status (0= AC Power, 1 = Internal Battery, 6 - External Power)
            // 4 IO Module Detected
            // 5-15 Unused
            int deviceStatus = BitConverter.ToInt16(idData, 108);

            _sensorConfigurationError = ((deviceStatus & 0x0001) != 0);
            _powerSupplyStatus = ((PowerSupplyStatusType)((deviceStatus & 0x000E) >> 1));
            // Version 1 status has no rain connector bit, so _isRainConnectorDetected keeps its
            // cleared value.
            _isIoModuleDetected = ((deviceStatus & 0x0010) != 0);

            // data log percent full
            // 0.00 - 100.00
            _dataLogPercentFull =
                (float)Math.Round(Utility.MakeWord(idData[111], idData[110]) / 100.0F, 2);

            // Power supply voltage
            // Value of battery in tenths of a volt
            // ex: a value of 24 indicates 2.4 volts.
            _powerSupplyVoltage = (float)Math.Round(idData[112] / 10.0F, 1);
        }

        /// <summary>
        /// Instrument Descriptor in stream assumes the stream is at the correct location for a
        /// version 1 descriptor.  The descriptor is saved to the stream, starting
        /// at the current position.
        /// </summary>
        /// <param name="stream">Stream to write the Instrument Descriptor file to.</param>
        /// <remarks>Some errors may just be corrected (since output forces right format) while
        /// others will result in an exception.
        /// </remarks>
        private void SaveToStreamVersion1(Stream stream)
        {
            // Create a buffer of the file size
            byte[] idData = new byte[Version1Size];

            // Modbus address
            idData[0] = _modbusAddress;

            // Function code
            idData[1] = 0x0064;

            // Size of data in struct following crc bytes
            // Since we don't save the crc, but calculate it only, we'll account for the correct size here.
            idData[2] = (byte)(Version1Size - 5);

            // Version 
            idData[3] = 1;

            // Manufacturer ID
            idData[4] = 0x00;

            // Instrument ID
            System.Array.Copy(BitConverter.GetBytes(Utility.ReverseBytes((ushort)InstrumentIdType.AS950)), 0, idData, 5, 2);

            // Application firmware version
            System.Array.Copy(BitConverter.GetBytes(Utility.ReverseBytes((ushort)Math.Round(_applicationFirmwareVersion * 100.0F, 2))), 0, idData, 7, 2);

            // Boot firmware version
            System.Array.Copy(BitConverter.GetBytes(Utility.ReverseBytes((ushort)Math.Round(_bootFirmwareVersion * 100.0F, 2))), 0, idData, 9, 2);

            // Program template version
            idData[11] = _programTemplateVersion;

            // Device buffer size
            System.Array.Copy(BitConverter.GetBytes(Utility.ReverseBytes(_deviceBufferSize)), 0, idData, 12, 2);

            // Maximum response time
            System.Array.Copy(BitConverter.GetBytes(Utility.ReverseBytes(_maximumResponseTime)), 0, idData, 14, 2);

            // Serial number
            for (int i = 5; i >= 0; i--)
            {
                string str;

                try
                {
                    // Substring throws when the serial is too short. SaveToStream has already
                    // required 12 characters, so the fallback "0" is used only if that check is
                    // bypassed.
                    str = string.Format("{0}", _serialNumber.Substring(i * 2, 2));
                }
                catch
                {
                    str = "0";    // use a "0" to make the unsigned int conversion happy.
                }

                // Any pair that is not hex makes byte.Parse throw a FormatException. SaveToStream
                // wraps it as InvalidOperationException.
                idData[21 - i] = byte.Parse(str, NumberStyles.HexNumber);
            }

            // Site Id
            for (int i = 0; i < 16; i++)
            {
                // Only the first 16 characters are written, so a longer site id is cut short. Each
                // character must be below 256, or Convert.ToByte throws.
                if (SiteId.Length > i)
                {
                    idData[22 + i] = Convert.ToByte(_siteId[i]);
                }
                else
                {
                    // Both branches write zero. The buffer is new and already zeroed, so every
                    // unused byte after the id is 0.
                    if (i == SiteId.Length)
                    {
                        // the initial NULL terminator
                        idData[22 + i] = 0;
                    }
                    else
                    {
                        // cleanup any trailing "garbage" that might be left over from a "larger" string
                        idData[22 + i] = 0;
                    }
                }
            }

            // SlaveAddress
            idData[38] = _slaveAddress;

            // Time Zone ID
            idData[39] = (byte)_timeZoneId;

            // Last Measurement Timestamp
            int timestampOffset = 40;

            for (int i = 0; i < 16; i++)
            {
                // Each timestamp takes 4 bytes starting at offset 40, in the order of the 16
                // slots.
                System.Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(_lastMeasurementTimestamps[i])), 0, idData, timestampOffset, 4);

                timestampOffset += 4;
            }

            // Port sensors
            int portSensors = Utility.MakeWord((byte)_portSensors[0], (byte)_portSensors[1]);
            System.Array.Copy(BitConverter.GetBytes(portSensors), 0, idData, 104, 4);

            // Device status
            // 0 Sensor configuration error
            // 1-3 Power Supply Status (0= AC Power, 1 = Internal Battery, 6 - External Power)
            // 4 IO Module Detected
            // 5-15 Unused
            int deviceStatus = _sensorConfigurationError ? 1 : 0;
            // The power supply status is shifted into bits 1-3 of the status word, where the
            // loader reads it back.
            deviceStatus |= (((int)_powerSupplyStatus << 1) & 0x000E);
            deviceStatus |= (_isIoModuleDetected ? 0x0010 : 0);

            // Only the low 16 bits of the status are stored, at offsets 108 to 109.
            System.Array.Copy(BitConverter.GetBytes((ushort)deviceStatus), 0, idData, 108, 2);

            // data log percent full
            System.Array.Copy(BitConverter.GetBytes(Utility.ReverseBytes((ushort)Math.Round(_dataLogPercentFull * 100.0F, 2))), 0, idData, 110, 2);

            // Power supply voltage
            idData[112] = (byte)Math.Round(_powerSupplyVoltage * 10.0F, 1);

            // Compute the CRC and put it into a byte array in the correct order 
            _crc = ModbusChecksum.CalculateCrc(idData, 113);
            // Low byte first, then high byte. The loader reads these two bytes back as one
            // little-endian word.
            idData[113] = (byte)_crc.Value;
            idData[114] = (byte)(_crc.Value >> 8);

            // The record is written at the stream's current position and the stream is left after
            // it. It is not flushed here.
            stream.Write(idData, 0, Version1Size);
        }

        /// <summary>
        /// Instrument Descriptor assumes the stream is at the correct location for a
        /// version 2 descriptor.  The descriptor is loaded from the stream, starting
        /// at the current position.
        /// </summary>
        /// <param name="stream">Stream to read the Instrument Descriptor file</param>
        private void LoadFromStreamVersion2(Stream stream)
        {
            // Move the data into a byte array
            byte[] idData = new byte[Version2Size];
            // The whole record, 120 bytes, is read in one call, and the checksum covers the first
            // 118 of them.
            stream.Read(idData, 0, Version2Size);

            // Set the crc from the supplied data.  In the event the calculated crc fails below
            // we want the original value - so we can see it.  If we don't set it first, we wind
            // up with the newly calculated crc value.

            _crc = BitConverter.ToUInt16(idData, Version2Size - 2);

            // Calculate the crc for the first bytes of the stream and verify it
            // is the same as the supplied crc.

            ushort calcCrc = ModbusChecksum.CalculateCrc(idData, 0, Version2Size - 2);

            if (_crc != calcCrc)
            {
                throw new InvalidOperationException("Crc mismatch.");
            }

            StringBuilder sb = new StringBuilder();

            // Modbus address
            _modbusAddress = idData[0];

            // Function code
            FunctionCode = idData[1];

            // Make sure the function code matches ours.
            // Since we shouldn't get here unless the function code is ours from the primary device - we could ignore
            // this test - but its a useful internal mechanism.

            if (FunctionCode != 0x64) // 100 decimal
            {
                throw new InvalidOperationException("Function code mismatch.");
            }

            // Byte count
            // Total size, minus when the modbus primary device code is wrapped
            // 'Modbus Address' + 'Function code'
            if (idData[2] + 5 != Version2Size)
            {
                throw new InvalidOperationException("Data size mismatch.");
            }

            // Version
            _version = idData[3];

            // Ensure that this is a version 2 structure
            if (_version != 2)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // Manufacturer ID
            ManufacturerId = (ManufacturerIdType)idData[4];

            // Instrument ID
            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(idData, 5);

            // Application firmware version
            _applicationFirmwareVersion = (float)Math.Round(BitConverter.ToUInt16(idData, 7) / 100.0F, 2);

            // Boot firmware version
            _bootFirmwareVersion = (float)Math.Round(BitConverter.ToUInt16(idData, 9) / 100.0F, 2);

            // Program template version
            _programTemplateVersion = idData[11];

            // General settings version
            _generalSettingsVersion = idData[12];

            // Device buffer size
            _deviceBufferSize = BitConverter.ToUInt16(idData, 13);

            // Maximum response time
            _maximumResponseTime = BitConverter.ToUInt16(idData, 15);

            // Serial number is 6 bytes.
            sb.Clear();

            // The serial is 6 bytes at offsets 17 to 22, read from the highest offset down, as in
            // version 1 but one byte further on.
            for (int i = 5; i >= 0; i--)
            {
                sb.Append(idData[17 + i].ToString("X2"));
            }

            _serialNumber = sb.ToString();

            // Site ID is a 16 character ACSII NULL terminated string
            sb.Clear();

            for (int i = 0; i < 16; i++)
            {
                char ch = (char)idData[23 + i];

                if (ch == '\0')
                {
                    break;
                }

                sb.Append(ch);
            }

            _siteId = sb.ToString();

            // SlaveAddress
            _slaveAddress = idData[39];

            // Alarm state
            uint alarmState = BitConverter.ToUInt32(idData, 40);

            for (int i = 0; i < 16; i++)
            {
                _channelAlarmState[i] = (alarmState >> i & 0x0001) != 0;
            }

            alarmState >>= 16;

            for (int i = 0; i < 16; i++)
            {
                _systemAlarmState[i] = (alarmState >> i & 0x0001) != 0;
            }

            // Time Zone ID
            _timeZoneId = (TimeZoneType)idData[44];

            // Last Measurement Timestamp
            int timestampOffset = 45;

            // The 16 timestamps take 4 bytes each at offsets 45 through 108.
            for (int i = 0; i < 16; i++)
            {
                _lastMeasurementTimestamps[i] = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(idData, timestampOffset));
                timestampOffset += 4;
            }

            // Port sensors
            int portSensors = BitConverter.ToInt32(idData, 109);
            _portSensors[0] = (SensorType)(byte)portSensors;
            _portSensors[1] = (SensorType)(byte)(portSensors >> 8);

            // Device status
            // 0 Sensor configuration error
            // 1-3 Power Supply Status (0= AC Power, 1 = Internal Battery, 6 - External Power)
            // 4 IO Module Detected
            // 5 Rain Gauge Connector Detected
            // 6-15 Unused
            int deviceStatus = BitConverter.ToUInt16(idData, 113);

            _sensorConfigurationError = ((deviceStatus & 0x0001) != 0);
            _powerSupplyStatus = ((PowerSupplyStatusType)((deviceStatus & 0x000E) >> 1));
            _isIoModuleDetected = ((deviceStatus & 0x0010) != 0);
            // Bit 5 for the rain connector exists only in version 2.
            _isRainConnectorDetected = ((deviceStatus & 0x0020) != 0);

            // data log percent full
            // 0.00 - 100.00
            _dataLogPercentFull =
                (float)Math.Round(BitConverter.ToUInt16(idData, 115) / 100.0F, 2);

            // Power supply voltage
            // Value of battery in tenths of a volt
            // ex: a value of 24 indicates 2.4 volts.
            _powerSupplyVoltage = (float)Math.Round(idData[117] / 10.0F, 1);
        }

        /// <summary>
        /// Instrument Descriptor in stream assumes the stream is at the correct location for a
        /// version 2 descriptor.  The descriptor is saved to the stream, starting
        /// at the current position.
        /// </summary>
        /// <param name="stream">Stream to write the Instrument Descriptor file to.</param>
        /// <remarks>Some errors may just be corrected (since output forces right format) while
        /// others will result in an exception.
        /// </remarks>
        private void SaveToStreamVersion2(Stream stream)
        {
            // Create a buffer of the file size
            byte[] idData = new byte[Version2Size];

            // Modbus address
            idData[0] = _modbusAddress;

            // Function code
            idData[1] = 0x0064;

            // Size of data in struct following crc bytes
            // Since we don't save the crc, but calculate it only, we'll account for the correct size here.
            idData[2] = (byte)(Version2Size - 5);

            // Version 
            idData[3] = 2;

            // Manufacturer ID
            idData[4] = 0x00;

            // Instrument ID
            System.Array.Copy(BitConverter.GetBytes((ushort)InstrumentIdType.AS950), 0, idData, 5, 2);

            // Application firmware version
            System.Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_applicationFirmwareVersion * 100.0F, 2)), 0, idData, 7, 2);

            // Boot firmware version
            System.Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_bootFirmwareVersion * 100.0F, 2)), 0, idData, 9, 2);

            // Program template version
            idData[11] = _programTemplateVersion;

            // General settings version
            idData[12] = _generalSettingsVersion;

            // Device buffer size
            System.Array.Copy(BitConverter.GetBytes(_deviceBufferSize), 0, idData, 13, 2);

            // Maximum response time
            System.Array.Copy(BitConverter.GetBytes(_maximumResponseTime), 0, idData, 15, 2);

            // Serial number
            for (int i = 5; i >= 0; i--)
            {
                string str;

                try
                {
                    str = string.Format("{0}",_serialNumber.Substring(i * 2, 2));
                }
                catch
                {
                    str = "0";    // use a "0" to make the unsigned int conversion happy.
                }

                // Offsets 17 to 22 hold the serial number in the same reversed pair order as
                // version 1.
                idData[22 - i] = byte.Parse(str, NumberStyles.HexNumber);
            }

            // Site Id
            for (int i = 0; i < 16; i++)
            {
                if (SiteId.Length > i)
                {
                    // The site id is at offsets 23 to 38, with the same 16-character cut and
                    // character range rule as version 1.
                    idData[23 + i] = Convert.ToByte(_siteId[i]);
                }
                else
                {
                    if (i == SiteId.Length)
                    {
                        // the initial NULL terminator
                        idData[23 + i] = 0;
                    }
                    else
                    {
                        // cleanup any trailing "garbage" that might be left over from a "larger" string
                        idData[23 + i] = 0;
                    }
                }
            }

            // SlaveAddress
            idData[39] = _slaveAddress;

            // Alarm status
            ushort channelAlarmState = 0;

            for (int i = 0; i < 16; i++)
            {
                byte channelAlarm = (byte)(_channelAlarmState[i] ? 1 : 0);
                // Bit i is set for channel alarm i, so alarms 0 and 3 give 0x0009.
                channelAlarmState |= (ushort)(channelAlarm << i);
            }

            ushort systemAlarmState = 0;

            for (int i = 0; i < 16; i++)
            {
                byte systemAlarm = (byte)(_systemAlarmState[i] ? 1 : 0);
                systemAlarmState |= (ushort)(systemAlarm << i);
            }

            // The system alarms are meant to occupy the upper half of the 32-bit word that the
            // loader splits at bit 16. The resulting layout depends on how MakeLong orders its two
            // words.
            System.Array.Copy(BitConverter.GetBytes(Utility.MakeLong(channelAlarmState, systemAlarmState)), 0, idData, 40, 4);

            // Time Zone ID
            idData[44] = (byte)_timeZoneId;

            // Last Measurement Timestamp
            int timestampOffset = 45;

            for (int i = 0; i < 16; i++)
            {
                System.Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(_lastMeasurementTimestamps[i])), 0, idData, timestampOffset, 4);

                timestampOffset += 4;
            }

            // Port sensors
            int portSensors = Utility.MakeWord((byte)_portSensors[0], (byte)_portSensors[1]);
            // The port sensors take 4 bytes at offsets 109 to 112.
            System.Array.Copy(BitConverter.GetBytes(portSensors), 0, idData, 109, 4);

            // Device status
            // 0 Sensor configuration error
            // 1-3 Power Supply Status (0= AC Power, 1 = Internal Battery, 6 - External Power)
            // 4 IO Module Detected
            // 5 Rain Gauge Connector Detected
            // 6-15 Unused
            int deviceStatus = _sensorConfigurationError ? 1 : 0;
            deviceStatus |= (((int)_powerSupplyStatus << 1) & 0x000E);
            deviceStatus |= (_isIoModuleDetected ? 0x0010 : 0);
            deviceStatus |= (_isRainConnectorDetected ? 0x0020 : 0);

            // Status is at offsets 113 to 114, ahead of percent full at 115 to 116 and voltage at
            // 117.
            System.Array.Copy(BitConverter.GetBytes((ushort)deviceStatus), 0, idData, 113, 2);

            // data log percent full
            System.Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_dataLogPercentFull * 100, 2) ), 0, idData, 115, 2);

            // Power supply voltage
            idData[117] = (byte)Math.Round(_powerSupplyVoltage * 10.0F, 1);

            // Compute the CRC and put it into a byte array in the correct order 
            _crc = ModbusChecksum.CalculateCrc(idData, 118);
            // BitConverter writes in the machine's byte order. The loader reads these bytes back
            // with BitConverter too.
            System.Array.Copy(BitConverter.GetBytes(_crc.Value), 0, idData, 118, 2);

            stream.Write(idData, 0, Version2Size);
        }

        #endregion
    }
}
