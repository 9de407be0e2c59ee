using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.InstrumentDescriptor
{
	/// <summary>
	/// Instrument descriptor class implements the <see cref="IInstrumentDescriptor"/> interface.
	/// </summary>
	public class InstrumentDescriptor : IInstrumentDescriptor
	{
		#region Predefined Constants

		/// <summary>
		/// Contains the maximum length of the Server Validation Code fields
		/// </summary>
		private const byte ServerVerificationCodeMaxLength = 8;

		/// <summary>
		/// The standard alarm count.
		/// </summary>
		public const byte AlarmsCount = 32;

		/// <summary>
		/// Size of the version 1 data section.
		/// </summary>
		private const int Version1Size = 122;

		/// <summary>
		/// Size of the version 2 data section.
		/// </summary>
		private const int Version2Size = 126;

		/// <summary>
		/// Size of the version 3 data section.
		/// </summary>
		private const int Version3Size = 128;

		#endregion

		#region Member Data

		/// <summary>
		/// Modbus address.
		/// </summary>
		private byte _modbusAddress;

		/// <summary>
		/// Version.
		/// </summary>
		private byte _version;

		/// <summary>
		/// Current version being used.
		/// </summary>
		private byte _currentVersion = 1;

		/// <summary>
		/// Application firmware version.
		/// </summary>
		private float _applicationFirmwareVersion;

		/// <summary>
		/// Boot firmware version.
		/// </summary>
		private float _bootFirmwareVersion;

		/// <summary>
		/// Program template version.
		/// </summary>
		private byte _programTemplateVersion;

		/// <summary>
		/// General settings version.
		/// </summary>
		private byte _generalSettingsVersion;

		/// <summary>
		/// Device buffer size.
		/// </summary>
		private ushort _deviceBufferSize;

		/// <summary>
		/// Maximum response time.
		/// </summary>
		private ushort _maximumResponseTime;

		/// <summary>
		/// Serial number.
		/// </summary>
		private string _serialNumber;

		/// <summary>
		/// Site id.
		/// </summary>
		private string _siteId;

		/// <summary>
		/// Slave address.
		/// </summary>
		private byte _slaveAddress;

		/// <summary>
		/// Channel alarm state.
		/// </summary>
		private readonly List<bool> _channelAlarmState;

		/// <summary>
		/// System alarm state.
		/// </summary>
		private readonly List<bool> _systemAlarmState;

		/// <summary>
		/// Time zone id.
		/// </summary>
		private TimeZoneType _timeZoneId;

		/// <summary>
		/// Last measurement timestamp.
		/// </summary>
		private readonly List<DateTime> _lastMeasurementTimestamps;

		/// <summary>
		/// Port sensors.
		/// </summary>
		private List<SensorType> _portSensors;

		/// <summary>
		/// Sensor configuration error.
		/// </summary>	
		private bool _sensorConfigurationError;

		/// <summary>
		/// Status field.
		/// </summary>
		private ushort m_StatusField;

		/// <summary>
		/// Power supply status.
		/// </summary>
		private PowerSupplyStatusType _powerSupplyStatus;

		/// <summary>
		/// IO module detected.
		/// </summary>
		private bool _isIoModuleDetected;

		/// <summary>
		/// Rain connector detected.
		/// </summary>
		private bool _isRainConnectorDetected;

		/// <summary>
		/// Data log percent full.
		/// </summary>
		private float _dataLogPercentFull;

		/// <summary>
		/// Power supply voltage.
		/// </summary>
		private float _powerSupplyVoltage;

		/// <summary>
		/// Transaction field.
		/// </summary>
		private uint _transactionField;

		/// <summary>
		/// Crc field.
		/// </summary>
		private ushort? _crc;

		/// <summary>
		/// Server Verification Code.
		/// </summary>
		private byte[] _serverVerificationCode;

		/// <summary>
		/// AlarmSetStatusRegister.
		/// </summary>
		private uint _alarmSetStatusRegister;
		
		/// <summary>
		/// Network signal strength.
		/// </summary>
		private sbyte _networkSignalStrength;

		/// <summary>
		/// Network signal quality.
		/// </summary>
		private byte _networkSignalQuality;

		/// <summary>
		/// Internal IO health field.
		/// </summary>
		private ushort _internalIoHealth;

		/// <summary>
		/// Contains the security flag
		/// </summary>
		private ushort _securityFlag;

		#endregion
		#region Constructor

		/// <summary>
		/// Default constructor
		/// </summary>
		public InstrumentDescriptor()
		{
			// The lists get their fixed sizes once, here. Clear and the loaders index into them
			// and rely on those sizes.
			_lastMeasurementTimestamps = new List<DateTime>();
			for (int i = 0; i < RealtimeDataTimeCount; i++)
			{
				_lastMeasurementTimestamps.Add(Y2KTime.Y2K);
			}

			_portSensors = new List<SensorType>();
			for (int i = 0; i < 4; i++)
			{
				_portSensors.Add(SensorType.NotDetected);
			}

			_channelAlarmState = new List<bool>();
			_systemAlarmState = new List<bool>();
			for (int i = 0; i < AlarmsCount; i++)
			{
				_channelAlarmState.Add(false);
				_systemAlarmState.Add(false);
            }

		    // This array is allocated before Clear, which zeroes it in place.
		    ServerVerificationCode = new byte[ServerVerificationCodeMaxLength];

			// This call passes false, so no empty-name notice is raised, and no handler can be
			// attached during construction anyway.
			Clear(false);
		}

		#endregion

		#region IInstrumentDescriptor Members

		/// <summary>
		/// Gets the real time data time array length.
		/// </summary>
		/// <value></value>
		public int RealtimeDataTimeCount
		{
			// There are 16 timestamp slots, matching the 16 stored in every block format.
			get { return 16; }
		}

		/// <summary>
		/// Gets the current version.
		/// </summary>
		/// <value></value>
		public byte CurrentVersion
		{
			// Version 3 is the format used by the SaveToFile and SaveToStream overloads that take
			// no version.
			get { return 3; }
		}

		/// <summary>
		/// Gets or sets the modbus address.
		/// </summary>
		/// <value></value>
		public byte ModbusAddress
		{
			get { return _modbusAddress; }
			set
			{
				_modbusAddress = value;

				// Clearing the cached CRC makes the next Crc read reserialise with the new value.
				_crc = null;

				DoDataChanged("ModbusAddress");
			}
		}

		/// <summary>
		/// Gets the function code.
		/// </summary>
		/// <value></value>
		public byte FunctionCode { get; private set; }

		/// <summary>
		/// Gets or sets the version.
		/// </summary>
		/// <value></value>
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
		/// Gets the manufacturer id.
		/// </summary>
		/// <value></value>
		public ManufacturerIdType ManufacturerId { get; private set; }

		/// <summary>
		/// Gets the instrument id.
		/// </summary>
		/// <value></value>
		public InstrumentIdType InstrumentId { get; private set; }

		/// <summary>
		/// Gets or sets the application firmware version.
		/// </summary>
		/// <value></value>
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
		/// Gets or sets the boot firmware version.
		/// </summary>
		/// <value></value>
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
		/// Gets or sets the program template version.
		/// </summary>
		/// <value></value>
		public byte ProgramTemplateVersion
		{
			get { return _programTemplateVersion; }
			set
			{
				_programTemplateVersion = value;

				_crc = null;

				DoDataChanged("ProgramTemplateVersion");
			}
		}

		/// <summary>
		/// Gets or sets the general settings version.
		/// </summary>
		/// <value></value>
		public byte GeneralSettingsVersion
		{
			get { return _generalSettingsVersion; }
			set
			{
				_generalSettingsVersion = value;

				_crc = null;

				DoDataChanged("GeneralSettingsVersion");
			}
		}

		/// <summary>
		/// Gets or sets the device buffer size.
		/// </summary>
		/// <value></value>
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
		/// Gets or sets the maximum response time.
		/// </summary>
		/// <value></value>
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
		/// Gets or sets the serial number.
		/// </summary>
		/// <value></value>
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
		/// Gets or sets the site id.
		/// </summary>
		/// <value></value>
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
		/// Gets or sets the slave address.
		/// </summary>
		/// <value></value>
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
		/// Gets the channel alarm state.
		/// </summary>
		/// <value></value>
		public bool[] ChannelAlarmState
		{
			get { return _channelAlarmState.ToArray(); }
		}

		/// <summary>
		/// Gets the system alarm state.
		/// </summary>
		/// <value></value>
		public bool[] SystemAlarmState
		{
			get { return _systemAlarmState.ToArray(); }
		}

		/// <summary>
		/// Gets or sets the time zone id.
		/// </summary>
		/// <value></value>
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
		/// Gets the last measurement timestamps.
		/// </summary>
		/// <value></value>
		public DateTime[] LastMeasurementTimestamps
		{
			get { return _lastMeasurementTimestamps.ToArray(); }
		}

		/// <summary>
		/// Gets the port sensors.
		/// </summary>
		/// <value></value>
		public SensorType[] PortSensors
		{
			get { return _portSensors.ToArray(); }
		}

		/// <summary>
		/// Gets or sets the sensor configuration error.
		/// </summary>
		/// <value></value>
		public bool SensorConfigurationError
		{
			get { return _sensorConfigurationError; }
			set
			{
				_sensorConfigurationError = value;

				_crc = null;

				DoDataChanged("SensorConfigurationError");
			}
		}

		/// <summary>
		/// Gets or sets the status field.
		/// </summary>
		/// <value></value>
		public ushort StatusField
		{
			get { return m_StatusField; }
			set
			{
				m_StatusField = value;

				_crc = null;

				DoDataChanged("StatusField");
			}
		}
        /// <summary>
        /// Gets or sets the power supply status.
        /// </summary>
        /// <value></value>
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
		/// Gets or sets a value indicating whether this instance is io module detected.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is io module detected; otherwise, <c>false</c>.
		/// </value>
		public bool IsIoModuleDetected
		{
			get { return _isIoModuleDetected; }
			set
			{
				_isIoModuleDetected = value;

				_crc = null;

				DoDataChanged("IsIoModuleDetected");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is rain connector detected.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is rain connector detected; otherwise, <c>false</c>.
		/// </value>
		public bool IsRainConnectorDetected
		{
			get { return _isRainConnectorDetected; }
			set
			{
				_isRainConnectorDetected = value;

				_crc = null;

				DoDataChanged("IsRainConnectorDetected");
			}
		}

		/// <summary>
		/// Gets or sets the data log percent full.
		/// </summary>
		/// <value></value>
		public float DataLogPercentFull
		{
			get { return _dataLogPercentFull; }
			set
			{
				_dataLogPercentFull = value;

				_crc = null;

				DoDataChanged("DataLogPercentFull");
			}
		}

		/// <summary>
		/// Gets or sets the power supply voltage.
		/// </summary>
		/// <value></value>
		public float PowerSupplyVoltage
		{
			get { return _powerSupplyVoltage; }
			set
			{
				_powerSupplyVoltage = value;

				_crc = null;

				DoDataChanged("PowerSupplyVoltage");
			}
		}

		/// <summary>
		/// Gets or sets the transaction field.
		/// </summary>
		/// <value></value>
		public uint TransactionField
		{
			get { return _transactionField; }
			set
			{
				_transactionField = value;

				_crc = null;

				DoDataChanged("TransactionField");
			}
		}

		/// <summary>
		/// Gets the crc.
		/// </summary>
		/// <value></value>
		public ushort Crc
		{
			get
			{ 
				// The CRC is computed lazily, because a full serialisation is needed to get it.
				// Every setter nulls _crc, so the next read recomputes it. Any failure, such as a
				// serial number that is not 12 characters, leaves the value at 0.
				if (_crc == null)
				{
					_crc = 0;

					try
					{
						FinalizeFile();
					}
					catch
					{ 
						// ignore any exceptions
						_crc = 0;
					}
				}
				return (ushort)_crc;
			}
		}

		/// <summary>
		/// Gets or sets the server verification code.
		/// </summary>
		/// <value></value>
		public byte[] ServerVerificationCode
		{
			get { return _serverVerificationCode; }
			// The verification code is not part of any saved block, so setting it does not clear
			// the CRC. Clear needs the array to hold at least ServerVerificationCodeMaxLength
			// bytes.
			set { _serverVerificationCode = value; }
		}

		/// <summary>
		/// Gets the alarm set status register.
		/// </summary>
		/// <value></value>
		public uint AlarmSetStatusRegister
		{
			get { return _alarmSetStatusRegister; }
		}

		/// <summary>
		/// Gets the network signal strength.
		/// </summary>
		/// <value></value>
		public sbyte NetworkSignalStrength
		{
			get { return _networkSignalStrength; }
		}

		/// <summary>
		/// Gets or sets the internal IO health field.
		/// </summary>
		/// <value></value>
		public ushort InternalIoHealthField
		{
			get { return _internalIoHealth; }
			set { _internalIoHealth = value; }
		}

		/// <summary>
		/// Gets the network signal quality.
		/// </summary>
		/// <value></value>
		public byte NetworkSignalQuality
		{
			get { return _networkSignalQuality; }
		}

		/// <summary>
		/// Gets or sets the modem type.
		/// </summary>
		/// <value>The modem type.</value>
		public ModemType ModemType { get; set; }

		/// <summary>
		/// Gets or sets the byte combining ANDLOCK and IPSECURITY bits
		/// </summary>
		/// <value>The ANDLOCK and IPSECURITY bits</value>
		public ushort SecurityFlag
		{
			get { return _securityFlag; }
			set { _securityFlag = value; }
		}

		/// <summary>
		/// Occurs when data is changed.
		/// </summary>
		public event EventHandler<DataChangedEventArgs> OnDataChanged;
		#endregion

		#region Methods

		/// <summary>
		/// Does the data changed.
		/// </summary>
		/// <param name="dataName">Name of the data.</param>
		protected virtual void DoDataChanged(string dataName)
		{
			if (OnDataChanged != null)
			{
				OnDataChanged(this, new DataChangedEventArgs(dataName));
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Copies this instance to the given destination instrument descriptor.
		/// </summary>
		/// <param name="destInstrumentDescriptor">The dest instrument descriptor.</param>
		public void CopyTo(ref InstrumentDescriptor destInstrumentDescriptor)
		{
			// MemberwiseClone is shallow, so the copy shares the lists and the verification code
			// array with this instance. Changing sensors or alarms through either one affects
			// both.
			destInstrumentDescriptor = (InstrumentDescriptor)MemberwiseClone();
		}

		/// <summary>
		/// Sets the type of the sensor.
		/// </summary>
		/// <param name="portNumber">The port number.</param>
		/// <param name="sensorType">Type of the sensor.</param>
		public void SetSensorType(byte portNumber, SensorType sensorType)
		{
			// Ports are numbered 1 to 4. Any other number is ignored without error.
			if (portNumber == 0 || portNumber > 4)
			{
				return;
			}
			_portSensors[portNumber - 1] = sensorType;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		/// <param name="callDataChangedEvent">if set to <c>true</c> [call data changed event].</param>
		private void Clear(bool callDataChangedEvent)
		{
			// Clear all fields
			ModbusAddress = 0;
			FunctionCode = 0;

			// A cleared instance saves and computes its CRC in the newest format.
			Version = CurrentVersion;
			ManufacturerId = ManufacturerIdType.Garlavia;
			InstrumentId = InstrumentIdType.FS950;

			_applicationFirmwareVersion = 0f;
			_bootFirmwareVersion = 0f;

			_programTemplateVersion = 1;
			_generalSettingsVersion = 1;

			_deviceBufferSize = 0;

			_maximumResponseTime = 0;

			// The default serial is 12 zero characters, so a cleared instance still passes the
			// length check on save.
			_serialNumber = "000000000000";
			_siteId = string.Empty;

			_slaveAddress = 0;

			_timeZoneId = TimeZoneType.Mountain_Time;

			_sensorConfigurationError = false;

		    _powerSupplyStatus = PowerSupplyStatusType.ACPower;

			_isIoModuleDetected = false;
			_isRainConnectorDetected = false;

			_dataLogPercentFull = 0;

			_powerSupplyVoltage = 0;

			_internalIoHealth = 0;

			_securityFlag = 0;

			// Only the first ServerVerificationCodeMaxLength bytes are zeroed. A shorter array
			// assigned through the setter makes this call throw.
			Array.Clear(ServerVerificationCode, 0, ServerVerificationCodeMaxLength);

			for (int i = 0; i < RealtimeDataTimeCount; i++)
			{
				_lastMeasurementTimestamps[i] = Y2KTime.Y2K;
			}

			for (int i = 0; i < 4; i++)
			{
				_portSensors[i] = SensorType.NotDetected;
			}

			for (int i = 0; i < AlarmsCount; i++)
			{
				_channelAlarmState[i] = false;
				_systemAlarmState[i] = false;
			}

			_crc = null;

			if (callDataChangedEvent)
			{
				// The notice is sent once with an empty name. The setters used above have already
				// raised their own notices.
				DoDataChanged(string.Empty);
			}
		}

		/// <summary>
		/// Finalizes the file.
		/// </summary>
		private void FinalizeFile()
		{
			// The serialised bytes are discarded. SaveToStream is called only because it stores
			// the CRC in _crc as a side effect, using the version now held in Version.
			using (MemoryStream memoryStream = new MemoryStream())
			{
				SaveToStream(memoryStream, Version);
			}
		}

		#endregion

		#region Load/Save methods

		/// <summary>
		/// Loads from file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>		
		public void LoadFromFile(string fileName)
		{
			try
			{
				using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					LoadFromStream(fileStream);
				}
			}
			catch (Exception ex)
			{
				// Every load failure, including a missing file, is reported as
				// InvalidOperationException with the file name.
				throw new InvalidOperationException(string.Format("Error loading instrument descriptor from file: '{0}'.", fileName), ex);
			}
		}

		/// <summary>
		/// Loads from stream.
		/// </summary>
		/// <param name="stream">The stream.</param>		
		public void LoadFromStream(Stream stream)
		{
			try
			{
				// Clear first, so fields a version does not carry keep their defaults. For
				// example, the security flag stays 0 after a version 1 or 2 load.
				Clear(false);

				long originalStreamPosition = stream.Position;

				int ver;
				try
				{
					// Move the stream forward to the version byte. Restore the position and read the version byte.
					if (stream.Seek(3L, SeekOrigin.Current) != (originalStreamPosition + 3L))
					{
						throw new InvalidOperationException("Error moving stream position.");
					}

					ver = stream.ReadByte();

					if (stream.Seek(originalStreamPosition, SeekOrigin.Begin) != originalStreamPosition)
					{
						throw new InvalidOperationException("Error moving stream position.");
					}
				}
				catch (Exception ex)
				{
					throw new InvalidOperationException("Could not read the instrument descriptor version.", ex);
				}

				switch (ver)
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
					default:
						throw new InvalidOperationException(
							string.Format("Instrument descriptor version '{0}' is not supported.", ver));
				}

				// A single notice with an empty name follows a successful load, meaning that all
				// values may have changed. Setters are bypassed during the load, so no per-field
				// notices are raised.
				DoDataChanged(string.Empty);
			}
			catch (Exception ex)
			{
				// An InvalidOperationException is rethrown as is so its specific message (CRC,
				// version, size mismatch) reaches the caller. Any other exception is wrapped.
				if (ex is InvalidOperationException)
				{
					throw;
				}

				throw new InvalidOperationException("Could not load data from stream.", ex);
			}
		}

		/// <summary>
		/// Saves to file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>

		public void SaveToFile(string fileName)
		{
			SaveToFile(fileName, CurrentVersion);
		}

		/// <summary>
		/// Saves to stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		public void SaveToStream(Stream stream)
		{
			SaveToStream(stream, CurrentVersion);
		}

		/// <summary>
		/// Saves to file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="version">The version.</param>
		public void SaveToFile(string fileName, byte version)
		{
			try
			{
				// The descriptor is encoded in memory first, so an encoding failure leaves an
				// existing file untouched. FileMode.Create then replaces it before writing.
				using (MemoryStream memoryStream = new MemoryStream())
				{
					SaveToStream(memoryStream, version);
					using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
					{
						memoryStream.WriteTo(fileStream);
					}
				}
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(
					string.Format("Error saving the instrument descriptor to file: '{0}'.", fileName), ex);
			}
		}

		/// <summary>
		/// Saves to stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="version">The version.</param>
		public void SaveToStream(Stream stream, byte version)
		{
			// The serial number must be exactly 12 characters, which become six bytes of two hex
			// digits each. Non-hex characters make byte.Parse throw, and SaveToStream wraps that
			// error.
			if (SerialNumber.Length != 12)
			{
				throw new InvalidOperationException("Invalid 'SerialNumber'.");
			}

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
					case 3:
						SaveToStreamVersion3(stream);
						break;
					default:
						throw new InvalidOperationException(
							string.Format("Instrument descriptor version '{0}' not supported.", version));
				}
			}
			catch (Exception ex)
			{
				if (ex is InvalidOperationException)
				{
					throw;
				}

				throw new InvalidOperationException("Error saving the instrument descriptor to stream.", ex);
			}
		}

		/// <summary>
		/// Loads from stream version1.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void LoadFromStreamVersion1(Stream stream)
		{
			byte[] buffer = new byte[Version1Size];

			stream.Read(buffer, 0, Version1Size);

			// Version 1 layout: 120 data bytes followed by a little-endian CRC at 120..121. The
			// check covers bytes 0..119 only.
			_crc = BitConverter.ToUInt16(buffer, 120);

			ushort calculatedCrc = ModbusChecksum.CalculateCrc(buffer, 0, 120);
			if (_crc != calculatedCrc)
			{
				throw new InvalidOperationException("Crc mismatch.");
			}

			StringBuilder stringBuilder = new StringBuilder();

			_modbusAddress = buffer[0];
			FunctionCode = buffer[1];

			// Every version starts with function code 0x64, the same value the save methods write.
			if (FunctionCode != 0x64)
			{
				throw new InvalidOperationException("Function code mismatch.");
			}

			// Byte 2 holds the block size minus 5. For version 1 that is 122 - 5 = 117.
			if (buffer[2] + 5 != Version1Size)
			{
				throw new InvalidOperationException("Data size mismatch.");
			}

			_version = buffer[3];

			// The version byte inside the block must agree with the version that chose this
			// reader.
			if (_version != 1)
			{
				throw new InvalidOperationException("File version mismatch.");
			}

			ManufacturerId = (ManufacturerIdType)buffer[4];

			InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(buffer, 5);

			// Firmware versions are stored as hundredths in a ushort. For example, 123 loads as
			// 1.23.
			_applicationFirmwareVersion = (float)Math.Round((float)(BitConverter.ToUInt16(buffer, 7) / 100.0), 2);

			_bootFirmwareVersion = (float)Math.Round((float)(BitConverter.ToUInt16(buffer, 9) / 100.0), 2);

			_programTemplateVersion = buffer[11];
			_generalSettingsVersion = buffer[12];

			_deviceBufferSize = BitConverter.ToUInt16(buffer, 13);

			_maximumResponseTime = BitConverter.ToUInt16(buffer, 15);

			// get serial number out of the buffer
			stringBuilder.Clear();
			// The serial number is six bytes in reverse order. The first two hex characters are in
			// byte 22 and the last two in byte 17. For example, "0123456789AB" is stored with 0x01
			// at byte 22 and 0xAB at byte 17. X2 gives upper-case hex, always 12 characters.
			for (int i = 5; i >= 0; i--)
			{
				stringBuilder.Append(buffer[17 + i].ToString("X2"));
			}
			_serialNumber = stringBuilder.ToString();

			// get site id out of the buffer
			stringBuilder.Clear();
			for (int i = 0; i < 16; i++)
			{
				char c = (char)buffer[23 + i];

				// The site id is up to 16 single-byte characters and ends at the first zero byte.
				// If no zero byte is found, all 16 characters are taken.
				if (c == '\0')
				{
					break;
				}

				stringBuilder.Append(c);
			}
			_siteId = stringBuilder.ToString();

			_slaveAddress = buffer[39];

            // Version 1 carries only 16 alarms of each kind: channel alarms in the low 16 bits and
            // system alarms in the high 16 bits. Entries 16..31 keep the false set by Clear.
            uint data32 = BitConverter.ToUInt32(buffer, 40);
            for (int i = 0; i < 16; i++)
            {
                _channelAlarmState[i] = (((data32 >> i) & 0x01) != 0);
            }
            data32 >>= 16;

            for (int i = 0; i < 16; i++)
            {
                _systemAlarmState[i] = (((data32 >> i) & 0x01) != 0);
            }

			// In version 1 the time zone is at byte 44. Versions 2 and 3 move it to byte 48
			// because the alarm field grew by 4 bytes.
			_timeZoneId = (TimeZoneType)buffer[44];

			int s = 45;
			// There are 16 timestamps of 4 bytes each, in seconds from the Y2KTime base. In
			// version 1 they take bytes 45..108.
			for (int i = 0; i < 16; i++)
			{
				uint data32time = BitConverter.ToUInt32(buffer, s);

				_lastMeasurementTimestamps[i] = Y2KTime.TimeFromSeconds(data32time);

				s += 4;
			}

			// There are four port sensor codes, one byte each. Port 1 is in the lowest byte.
			uint data32ports = BitConverter.ToUInt32(buffer, 109);
			_portSensors[0] = (SensorType)(byte)(data32ports);
			_portSensors[1] = (SensorType)(byte)(data32ports >> 8);
			_portSensors[2] = (SensorType)(byte)(data32ports >> 16);
			_portSensors[3] = (SensorType)(byte)(data32ports >> 24);

		    ushort data16 = BitConverter.ToUInt16(buffer, 113);
			// The flag word holds the configuration error in bit 0, the IO module in 0x10 and the
			// rain connector in 0x20.
			_sensorConfigurationError = ((data16 & 0x01) != 0);
			_powerSupplyStatus = (PowerSupplyStatusType)((data16 & 0x0E) >> 1);
			_isIoModuleDetected = ((data16 & 0x10) != 0);
			_isRainConnectorDetected = ((data16 & 0x20) != 0);

			// The log fill is stored as hundredths. For example, 4550 loads as 45.5.
			_dataLogPercentFull = (float)Math.Round((float)(BitConverter.ToUInt16(buffer, 115) / 100.0), 2);

			// The supply voltage is one byte of tenths. For example, 126 loads as 12.6, and 25.5
			// is the largest value that can be stored.
			_powerSupplyVoltage = (float)Math.Round((float)(buffer[117] / 10.0), 1);

			_internalIoHealth = BitConverter.ToUInt16(buffer, 118);
		}

		/// <summary>
		/// Saves to stream version1.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void SaveToStreamVersion1(Stream stream)
		{
			byte[] buffer = new byte[Version1Size];

			buffer[0] = _modbusAddress;
			// This is the fixed function code that the loaders check.
			buffer[1] = 0x64;
			// This is the size byte, 117, which the loader compares with Version1Size - 5.
			buffer[2] = Version1Size - 5;
			buffer[3] = 0x01;
			buffer[4] = 0x00;

			// The instrument id is always written as this fixed value and the manufacturer byte as
			// 0. The loaded ManufacturerId and InstrumentId are not written back.
			Array.Copy(BitConverter.GetBytes((ushort)0x86), 0, buffer, 5, 2);
			// Firmware versions are written as hundredths. For example, 1.23 becomes 123.
			Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_applicationFirmwareVersion * 100f, 2)), 0, buffer, 7, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_bootFirmwareVersion * 100f, 2)), 0, buffer, 9, 2);

			buffer[11] = _programTemplateVersion;
			buffer[12] = _generalSettingsVersion;

			Array.Copy(BitConverter.GetBytes(_deviceBufferSize), 0, buffer, 13, 2);

			Array.Copy(BitConverter.GetBytes(_maximumResponseTime), 0, buffer, 15, 2);

			// store the serial number in the buffer
			for (int i = 5; i >= 0; i--)
			{
				string hexNumer;

				try
				{
					// Each pass takes characters i*2..i*2+1 and stores them at byte 22 - i, which
					// reverses the byte order as the load side expects.
					hexNumer = string.Format("{0}", _serialNumber.Substring(i * 2, 2));
				}
				catch
				{
					hexNumer = "0";
				}

				buffer[22 - i] = byte.Parse(hexNumer, System.Globalization.NumberStyles.HexNumber);
			}

			// copy the SiteId
			for (int i = 0; i < 16; i++)
			{
				if (_siteId.Length > i)
				{
					// Only the first 16 characters are written, and the rest are dropped.
					// Convert.ToByte throws for a character above 255. Unused bytes are zero so
					// the loader stops there.
					buffer[23 + i] = Convert.ToByte(_siteId[i]);
				}
				else
				{
					buffer[23 + i] = 0;
				}
			}

			buffer[39] = _slaveAddress;

            ushort data16channelAlarmState = 0;
            for (int i = 0; i < 16; i++)
            {
                byte s = (byte)(_channelAlarmState[i] ? 1 : 0);
                data16channelAlarmState = (ushort)(data16channelAlarmState | (s << i));
            }

            ushort data16systemAlarmState = 0;
            for (int i = 0; i < 16; i++)
            {
                byte s = (byte)(_systemAlarmState[i] ? 1 : 0);
                data16systemAlarmState = (ushort)(data16systemAlarmState | (s << i));
            }

		    // Only alarms 0..15 of each list fit into the version 1 field: channel alarms in the
		    // low word and system alarms in the high word.
		    Array.Copy(
				BitConverter.GetBytes(Utility.MakeLong(data16channelAlarmState, data16systemAlarmState)),
				0,
				buffer,
				40,
				4);

			buffer[44] = (byte)_timeZoneId;

			for (int i = 0; i < 16; i++)
			{
				Array.Copy(
					BitConverter.GetBytes(
						Y2KTime.SecondsFromTime(_lastMeasurementTimestamps[i])), 0, buffer, 45 + (i * 4), 4);
			}

			// Ports 1 and 2 form the low word and ports 3 and 4 the high word, matching the byte
			// order the loader uses.
			ushort data16ports01 =
				Utility.MakeWord((byte)_portSensors[0], (byte)_portSensors[1]);

			ushort data16ports02 =
				Utility.MakeWord((byte)_portSensors[2], (byte)_portSensors[3]);

			Array.Copy(
				BitConverter.GetBytes(
					Utility.MakeLong(data16ports01, data16ports02)), 0, buffer, 109, 4);

			int d;
			// Bit layout of the flag word: bit 0 is the configuration error, 0x10 the IO module
			// and 0x20 the rain connector.
			d = _sensorConfigurationError ? 1 : 0;
			d |= ((int)_powerSupplyStatus << 1) & 0x0E;
			d |= _isIoModuleDetected ? 0x10 : 0;
			d |= _isRainConnectorDetected ? 0x20 : 0;
			Array.Copy(BitConverter.GetBytes((ushort)d), 0, buffer, 113, 2);

			// The log fill is written as hundredths. For example, 45.5 becomes 4550.
			Array.Copy(
				BitConverter.GetBytes((ushort)Math.Round(_dataLogPercentFull * 100f, 2)), 0, buffer, 115, 2);

			// The voltage is written as tenths in one byte. For example, 12.6 becomes 126.
			buffer[117] = (byte)Math.Round(_powerSupplyVoltage * 10f, 1);

			Array.Copy(
				BitConverter.GetBytes(_internalIoHealth), 0, buffer, 118, 2);

			// The CRC covers bytes 0..119 and is also cached in _crc, so a later Crc read needs no
			// recomputation.
			_crc = ModbusChecksum.CalculateCrc(buffer, 120);
			Array.Copy(BitConverter.GetBytes((ushort)_crc), 0, buffer, 120, 2);

			stream.Write(buffer, 0, Version1Size);
		}

		/// <summary>
		/// Loads from stream version2.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void LoadFromStreamVersion2(Stream stream)
		{
			byte[] buffer = new byte[Version2Size];

			stream.Read(buffer, 0, Version2Size);

			// Version 2 layout: 124 data bytes followed by the CRC at 124..125.
			_crc = BitConverter.ToUInt16(buffer, 124);

			ushort calculatedCrc = ModbusChecksum.CalculateCrc(buffer, 0, 124);
			if (_crc != calculatedCrc)
			{
				throw new InvalidOperationException("Crc mismatch.");
			}

			StringBuilder stringBuilder = new StringBuilder();

			_modbusAddress = buffer[0];
			FunctionCode = buffer[1];

			if (FunctionCode != 0x64)
			{
				throw new InvalidOperationException("Function code mismatch.");
			}

			// Byte 2 holds the size minus 5: 126 - 5 = 121 for version 2.
			if (buffer[2] + 5 != Version2Size)
			{
				throw new InvalidOperationException("Data size mismatch.");
			}

			_version = buffer[3];

			if (_version != 2)
			{
				throw new InvalidOperationException("File version mismatch.");
			}

			ManufacturerId = (ManufacturerIdType)buffer[4];

			InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(buffer, 5);

			_applicationFirmwareVersion = (float)Math.Round((float)(BitConverter.ToUInt16(buffer, 7) / 100.0), 2);

			_bootFirmwareVersion = (float)Math.Round((float)(BitConverter.ToUInt16(buffer, 9) / 100.0), 2);

			_programTemplateVersion = buffer[11];
			_generalSettingsVersion = buffer[12];

			_deviceBufferSize = BitConverter.ToUInt16(buffer, 13);

			_maximumResponseTime = BitConverter.ToUInt16(buffer, 15);

			// get serial number out of the buffer
			stringBuilder.Clear();
			for (int i = 5; i >= 0; i--)
			{
				stringBuilder.Append(buffer[17 + i].ToString("X2"));
			}
			_serialNumber = stringBuilder.ToString();

			// get site id out of the buffer
			stringBuilder.Clear();
			for (int i = 0; i < 16; i++)
			{
				char c = (char)buffer[23 + i];

				if (c == '\0')
				{
					break;
				}

				stringBuilder.Append(c);
			}
			_siteId = stringBuilder.ToString();

			_slaveAddress = buffer[39];

            // Versions 2 and 3 carry 32 alarms of each kind in 8 bytes: channel alarms in the low
            // 32 bits and system alarms in the high 32 bits.
            ulong data64 = BitConverter.ToUInt64(buffer, 40);
            for (int i = 0; i < 32; i++)
            {
                _channelAlarmState[i] = (((data64 >> i) & 0x01) != 0);
            }
            data64 >>= 32;

            for (int i = 0; i < 32; i++)
            {
                _systemAlarmState[i] = (((data64 >> i) & 0x01) != 0);
            }


			_timeZoneId = (TimeZoneType)buffer[48];

			int s = 49;
			// There are 16 timestamps of 4 bytes each, taking bytes 49..112.
			for (int i = 0; i < 16; i++)
			{
				uint data32time = BitConverter.ToUInt32(buffer, s);

				_lastMeasurementTimestamps[i] = Y2KTime.TimeFromSeconds(data32time);

				s += 4;
			}

			uint data32ports = BitConverter.ToUInt32(buffer, 113);
			_portSensors[0] = (SensorType)(byte)(data32ports);
			_portSensors[1] = (SensorType)(byte)(data32ports >> 8);
			_portSensors[2] = (SensorType)(byte)(data32ports >> 16);
			_portSensors[3] = (SensorType)(byte)(data32ports >> 24);

		    ushort data16 = BitConverter.ToUInt16(buffer, 117);
			_sensorConfigurationError = ((data16 & 0x01) != 0);
			_powerSupplyStatus = (PowerSupplyStatusType)((data16 & 0x0E) >> 1);
			_isIoModuleDetected = ((data16 & 0x10) != 0);
			_isRainConnectorDetected = ((data16 & 0x20) != 0);

			_dataLogPercentFull = (float)Math.Round((float)(BitConverter.ToUInt16(buffer, 119) / 100.0), 2);

			_powerSupplyVoltage = (float)Math.Round((float)(buffer[121] / 10.0), 1);

			// Version1Size (122) is used as the offset of the internal IO health word. In version
			// 2 that word fills bytes 122..123, just before the CRC at 124.
			_internalIoHealth = BitConverter.ToUInt16(buffer, Version1Size);
		}

		/// <summary>
		/// Saves to stream version2.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void SaveToStreamVersion2(Stream stream)
		{
			byte[] buffer = new byte[Version2Size];

			buffer[0] = _modbusAddress;
			buffer[1] = 0x64;
			buffer[2] = Version2Size - 5;
			buffer[3] = 0x02;
			buffer[4] = 0x00;

			Array.Copy(BitConverter.GetBytes((ushort)0x86), 0, buffer, 5, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_applicationFirmwareVersion * 100f, 2)), 0, buffer, 7, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_bootFirmwareVersion * 100f, 2)), 0, buffer, 9, 2);

			buffer[11] = _programTemplateVersion;
			buffer[12] = _generalSettingsVersion;

			Array.Copy(BitConverter.GetBytes(_deviceBufferSize), 0, buffer, 13, 2);

			Array.Copy(BitConverter.GetBytes(_maximumResponseTime), 0, buffer, 15, 2);

			// store the serial number in the buffer
			for (int i = 5; i >= 0; i--)
			{
				string hexNumer;

				try
				{
					hexNumer = string.Format("{0}", _serialNumber.Substring(i * 2, 2));
				}
				catch
				{
					hexNumer = "0";
				}

				buffer[22 - i] = byte.Parse(hexNumer, System.Globalization.NumberStyles.HexNumber);
			}

			// copy the SiteId
			for (int i = 0; i < 16; i++)
			{
				if (_siteId.Length > i)
				{
					buffer[23 + i] = Convert.ToByte(_siteId[i]);
				}
				else
				{
					buffer[23 + i] = 0;
				}
			}

			buffer[39] = _slaveAddress;

            uint data32channelAlarmState = 0;
            for (int i = 0; i < 32; i++)
            {
                byte s = (byte)(_channelAlarmState[i] ? 1 : 0);
                data32channelAlarmState = data32channelAlarmState | ((uint)s << i);
            }

            uint data32systemAlarmState = 0;
            for (int i = 0; i < 32; i++)
            {
                byte s = (byte)(_systemAlarmState[i] ? 1 : 0);
                data32systemAlarmState = data32systemAlarmState | ((uint)s << i);
            }

		    Array.Copy(
				BitConverter.GetBytes(Utility.MakeLong64(data32channelAlarmState, data32systemAlarmState)),
				0,
				buffer,
				40,
				8);

			buffer[48] = (byte)_timeZoneId;

			for (int i = 0; i < 16; i++)
			{
				Array.Copy(
					BitConverter.GetBytes(
						Y2KTime.SecondsFromTime(_lastMeasurementTimestamps[i])), 0, buffer, 49 + (i * 4), 4);
			}

			ushort data16ports01 =
				Utility.MakeWord((byte)_portSensors[0], (byte)_portSensors[1]);

			ushort data16ports02 =
				Utility.MakeWord((byte)_portSensors[2], (byte)_portSensors[3]);

			Array.Copy(
				BitConverter.GetBytes(
					Utility.MakeLong(data16ports01, data16ports02)), 0, buffer, 113, 4);

			int d;
			d = _sensorConfigurationError ? 1 : 0;
			d |= ((int)_powerSupplyStatus << 1) & 0x0E;
			d |= _isIoModuleDetected ? 0x10 : 0;
			d |= _isRainConnectorDetected ? 0x20 : 0;
			Array.Copy(BitConverter.GetBytes((ushort)d), 0, buffer, 117, 2);

			Array.Copy(
				BitConverter.GetBytes((ushort)Math.Round(_dataLogPercentFull * 100f, 2)), 0, buffer, 119, 2);

			buffer[121] = (byte)Math.Round(_powerSupplyVoltage * 10f, 1);

			// Version1Size is an offset here: the health word goes to bytes 122..123, which must
			// match the load side.
			Array.Copy(
				BitConverter.GetBytes(_internalIoHealth), 0, buffer, Version1Size, 2);

			// The CRC covers bytes 0..123 and is written to 124..125.
			_crc = ModbusChecksum.CalculateCrc(buffer, 124);
			Array.Copy(BitConverter.GetBytes((ushort)_crc), 0, buffer, 124, 2);

			stream.Write(buffer, 0, Version2Size);
		}

		/// <summary>
		/// Loads from stream version3.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void LoadFromStreamVersion3(Stream stream)
		{
		    byte[] buffer = new byte[Version3Size];

			stream.Read(buffer, 0, Version3Size);

			// In version 3 the CRC sits at offset 126, so Version2Size is used here as an offset,
			// not a size. The 128-byte block is 126 data bytes plus a 2-byte CRC.
			_crc = BitConverter.ToUInt16(buffer, Version2Size);

			// The CRC covers bytes 0..125. The security flag at 124..125 is inside the checked
			// range.
			ushort calculatedCrc = ModbusChecksum.CalculateCrc(buffer, 0, 126);
			if (_crc != calculatedCrc)
			{
				throw new InvalidOperationException("Crc mismatch.");
			}

			StringBuilder stringBuilder = new StringBuilder();

			_modbusAddress = buffer[0];
			FunctionCode = buffer[1];

			if (FunctionCode != 0x64)
			{
				throw new InvalidOperationException("Function code mismatch.");
			}

			// Byte 2 holds the size minus 5: 128 - 5 = 123 for version 3.
			if (buffer[2] + 5 != Version3Size)
			{
				throw new InvalidOperationException("Data size mismatch.");
			}

			_version = buffer[3];

			if (_version != 3)
			{
				throw new InvalidOperationException("File version mismatch.");
			}

			ManufacturerId = (ManufacturerIdType)buffer[4];

			InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(buffer, 5);

			_applicationFirmwareVersion = (float)Math.Round((float)(BitConverter.ToUInt16(buffer, 7) / 100.0), 2);

			_bootFirmwareVersion = (float)Math.Round((float)(BitConverter.ToUInt16(buffer, 9) / 100.0), 2);

			_programTemplateVersion = buffer[11];

			_generalSettingsVersion = buffer[12];

			_deviceBufferSize = BitConverter.ToUInt16(buffer, 13);

			_maximumResponseTime = BitConverter.ToUInt16(buffer, 15);

			// get serial number out of the buffer
			stringBuilder.Clear();
			for (int i = 5; i >= 0; i--)
			{
				stringBuilder.Append(buffer[17 + i].ToString("X2"));
			}
			_serialNumber = stringBuilder.ToString();

			// get site id out of the buffer
			stringBuilder.Clear();
			for (int i = 0; i < 16; i++)
			{
				char c = (char)buffer[23 + i];

				if (c == '\0')
				{
					break;
				}

				stringBuilder.Append(c);
			}

			_siteId = stringBuilder.ToString();

			_slaveAddress = buffer[39];

			// The layout is the same as in version 2: channel alarms in the low 32 bits, system
			// alarms in the high 32 bits.
			ulong data64 = BitConverter.ToUInt64(buffer, 40);
            for (int i = 0; i < 32; i++)
            {
                _channelAlarmState[i] = (((data64 >> i) & 0x01) != 0);
            }
            data64 >>= 32;

            for (int i = 0; i < 32; i++)
            {
                _systemAlarmState[i] = (((data64 >> i) & 0x01) != 0);
            }

			_timeZoneId = (TimeZoneType)buffer[48];

			int s = 49;
			for (int i = 0; i < 16; i++)
			{
				uint data32time = BitConverter.ToUInt32(buffer, s);

				_lastMeasurementTimestamps[i] = Y2KTime.TimeFromSeconds(data32time);

				s += 4;
			}

			uint data32ports = BitConverter.ToUInt32(buffer, 113);
			_portSensors[0] = (SensorType)(byte)(data32ports);
			_portSensors[1] = (SensorType)(byte)(data32ports >> 8);
			_portSensors[2] = (SensorType)(byte)(data32ports >> 16);
			_portSensors[3] = (SensorType)(byte)(data32ports >> 24);

			ushort data16 = BitConverter.ToUInt16(buffer, 117);
			_sensorConfigurationError = ((data16 & 0x01) != 0);
			_powerSupplyStatus = (PowerSupplyStatusType)((data16 & 0x0E) >> 1);
			_isIoModuleDetected = ((data16 & 0x10) != 0);
			_isRainConnectorDetected = ((data16 & 0x20) != 0);

			_dataLogPercentFull = (float)Math.Round((float)(BitConverter.ToUInt16(buffer, 119) / 100.0), 2);

			_powerSupplyVoltage = (float)Math.Round((float)(buffer[121] / 10.0), 1);

			// Version1Size is an offset here: the health word is read from bytes 122..123, the
			// same place as in version 2.
			_internalIoHealth = BitConverter.ToUInt16(buffer, Version1Size);

			// Only version 3 carries the security flag. Older loads leave it at 0 from Clear.
			_securityFlag = BitConverter.ToUInt16(buffer, 124);
		}

		/// <summary>
		/// Saves to stream version3.
		/// </summary>
		/// <param name="stream">The stream.</param>
		private void SaveToStreamVersion3(Stream stream)
		{
		    byte[] buffer = new byte[Version3Size];

			buffer[0] = _modbusAddress;
			buffer[1] = 0x64;
			buffer[2] = Version3Size - 5;
			buffer[3] = 0x03;
			// Version 3 adds the security flag at 124..125. Everything before it matches version
			// 2.
			buffer[4] = 0x00;

			Array.Copy(BitConverter.GetBytes((ushort)0x86), 0, buffer, 5, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_applicationFirmwareVersion * 100f, 2)), 0, buffer, 7, 2);
			Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_bootFirmwareVersion * 100f, 2)), 0, buffer, 9, 2);

			buffer[11] = _programTemplateVersion;
			buffer[12] = _generalSettingsVersion;

			Array.Copy(BitConverter.GetBytes(_deviceBufferSize), 0, buffer, 13, 2);

			Array.Copy(BitConverter.GetBytes(_maximumResponseTime), 0, buffer, 15, 2);

			// store the serial number in the buffer
			for (int i = 5; i >= 0; i--)
			{
				string hexNumer;

				try
				{
					hexNumer = string.Format("{0}", _serialNumber.Substring(i * 2, 2));
				}
				catch
				{
					hexNumer = "0";
				}

				buffer[22 - i] = byte.Parse(hexNumer, System.Globalization.NumberStyles.HexNumber);
			}

			// copy the SiteId
			for (int i = 0; i < 16; i++)
			{
				if (_siteId.Length > i)
				{
					buffer[23 + i] = Convert.ToByte(_siteId[i]);
				}
				else
				{
					buffer[23 + i] = 0;
				}
			}

			buffer[39] = _slaveAddress;

			uint data32channelAlarmState = 0;
		    for (int i = 0; i < 32; i++)
		    {
		        byte s = (byte)(_channelAlarmState[i] ? 1 : 0);
		        data32channelAlarmState = data32channelAlarmState | ((uint)s << i);
		    }

		    uint data32systemAlarmState = 0;
		    for (int i = 0; i < 32; i++)
		    {
		        byte s = (byte)(_systemAlarmState[i] ? 1 : 0);
		        data32systemAlarmState = data32systemAlarmState | ((uint)s << i);
		    }

		    Array.Copy(
				BitConverter.GetBytes(Utility.MakeLong64(data32channelAlarmState, data32systemAlarmState)),
				0,
				buffer,
				40,
				8);

			buffer[48] = (byte)_timeZoneId;

			for (int i = 0; i < 16; i++)
			{
				Array.Copy(
					BitConverter.GetBytes(
						Y2KTime.SecondsFromTime(_lastMeasurementTimestamps[i])), 0, buffer, 49 + (i * 4), 4);
			}

			ushort data16ports01 =
				Utility.MakeWord((byte)_portSensors[0], (byte)_portSensors[1]);

			ushort data16ports02 =
				Utility.MakeWord((byte)_portSensors[2], (byte)_portSensors[3]);

			Array.Copy(
				BitConverter.GetBytes(
					Utility.MakeLong(data16ports01, data16ports02)), 0, buffer, 113, 4);

			int d;
			d = _sensorConfigurationError ? 1 : 0;
			d |= ((int)_powerSupplyStatus << 1) & 0x0E;
			d |= _isIoModuleDetected ? 0x10 : 0;
			d |= _isRainConnectorDetected ? 0x20 : 0;
			Array.Copy(BitConverter.GetBytes((ushort)d), 0, buffer, 117, 2);

			Array.Copy(
				BitConverter.GetBytes((ushort)Math.Round(_dataLogPercentFull * 100f, 2)), 0, buffer, 119, 2);

			buffer[121] = (byte)Math.Round(_powerSupplyVoltage * 10f, 1);

			// Version1Size is an offset here: the health word goes to bytes 122..123, ahead of the
			// security flag at 124.
			Array.Copy(
				BitConverter.GetBytes(_internalIoHealth), 0, buffer, Version1Size, 2);

			Array.Copy(
				BitConverter.GetBytes(_securityFlag), 0, buffer, 124, 2);

			// The CRC covers bytes 0..125, including the security flag.
			_crc = ModbusChecksum.CalculateCrc(buffer, 126);
			// Version2Size is an offset here: the CRC is written to bytes 126..127, the last two
			// of the 128-byte block.
			Array.Copy(BitConverter.GetBytes((ushort)_crc), 0, buffer, Version2Size, 2);

			stream.Write(buffer, 0, Version3Size);
		}

		#endregion
		}
}
