using System;
using System.IO;
using System.Linq;
using System.Text;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.MfgSettings
{
    /// <summary>
    /// MfgSettings.
    /// </summary>
    public class MfgSettings : IMfgSettings
    {
        #region data members

        private byte _version;

        private ushort? _bodyCrc;
        private ushort? _headerCrc;

        private DateTime _manufacturingTime;
        private string _serialNumber;
        private ModelType _modelType;

        private ushort _adcCounts8VdcPwr;
        private ushort _adcCounts15VdcPwr;
        private ushort _adcCounts8Vac;
        private ushort _adcCounts15Vac;
        private ushort _internal4mAInputAdcCounts;
        private ushort _internal20mAInputAdcCounts;

        private ushort _4mAAnalogOutChanADacCounts;
        private ushort _20mAAnalogOutChanADacCounts;
        private ushort _4mAAnalogOutChanBDacCounts;
        private ushort _20mAAnalogOutChanBDacCounts;
        private ushort _4mAAnalogOutChanCDacCounts;
        private ushort _20mAAnalogOutChanCDacCounts;

        private PowerModel _powerModel;
        private bool _wirelessModemPresent;

        private byte _padByte;

        private const int Version1HeaderSize = 14;
        private const int Version1BodySize = 38;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MfgSettings"/> class.
        /// </summary>
        public MfgSettings()
        {
            Clear(false);
        }

        /// <summary>
        /// Gets the Current Version.
        /// </summary>
        public byte CurrentVersion
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the file number.
        /// </summary>
        public byte FileNumber { get; private set; }

        /// <summary>
        /// Gets the manufacturer ID.
        /// </summary>
        public ManufacturerIdType ManufacturerId { get; private set; }

        /// <summary>
        /// Gets the instrument ID.
        /// </summary>
        public InstrumentIdType InstrumentId { get; private set; }

        /// <summary>
        /// Gets or sets the version..
        /// </summary>
        public byte Version
        {
            get { return _version; }
            set
            {
                _version = value;
                // Every data setter clears the body CRC, so the next BodyCrc read recomputes it.
                // The header CRC is recomputed whenever the body CRC has been cleared.
                _bodyCrc = null;
                DoDataChanged("Version");
            }
        }

        /// <summary>
        /// Gets the body CRC.
        /// </summary>
        public ushort BodyCrc
        {
            get
            {
                // The CRC is computed lazily by serializing to a throwaway stream. If that fails,
                // for example because the serial is not twelve characters, the getter returns 0.
                if (_bodyCrc == null)
                {
                    // Setting the field to 0 first means a re-entrant read during FinalizeFile
                    // does not recurse.
                    _bodyCrc = 0;
                    try
                    {
                        FinalizeFile();
                    }
                    catch
                    {
                        _bodyCrc = 0;
                        _headerCrc = 0;
                    }
                }
                return _bodyCrc.Value;
            }
        }

        /// <summary>
        /// Gets the header CRC.
        /// </summary>
        public ushort HeaderCrc
        {
            get
            {
                if (_headerCrc == null || _bodyCrc == null)
                {
                    _headerCrc = 0;
                    try
                    {
                        FinalizeFile();
                    }
                    catch
                    {
                        _headerCrc = 0;
                    }
                }
                return _headerCrc.Value;
            }
        }

        /// <summary>
        /// Gets or sets the manufacturing time.
        /// </summary>
        public DateTime ManufacturingTime
        {
            get { return _manufacturingTime; }
            set
            {
                _manufacturingTime = value;
                _bodyCrc = null;
                DoDataChanged("ManufacturingTime");
            }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                _serialNumber = value;
                _bodyCrc = null;
                DoDataChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Gets or sets the model type.
        /// </summary>
        public ModelType ModelType
        {
            get { return _modelType; }
            set
            {
                _modelType = value;
                _bodyCrc = null;
                DoDataChanged("ModelType");
            }
        }

        /// <summary>
        /// Gets or sets the ADC Counts 8 Vdc DC Power.
        /// </summary>
        public ushort AdcCounts8VdcDcPwr
        {
            get { return _adcCounts8VdcPwr; }
            set
            {
                _adcCounts8VdcPwr = value;
                _bodyCrc = null;
                DoDataChanged("AdcCounts8VdcDcPwr");
            }
        }

        /// <summary>
        /// Gets or sets the ADC Counts 15 Vdc Dc Power.
        /// </summary>
        public ushort AdcCounts15VdcDcPwr
        {
            get { return _adcCounts15VdcPwr; }
            set
            {
                _adcCounts15VdcPwr = value;
                _bodyCrc = null;
                DoDataChanged("AdcCounts15VdcDcPwr");
            }
        }

        /// <summary>
        /// Gets or sets the ADC Counts 8 Vac.
        /// </summary>
        public ushort AdcCounts8Vac
        {
            get { return _adcCounts8Vac; }
            set
            {
                _adcCounts8Vac = value;
                _bodyCrc = null;
                DoDataChanged("AdcCounts8Vac");
            }
        }

        /// <summary>
        /// Gets or sets the ADC Counts 15 Vac.
        /// </summary>
        public ushort AdcCounts15Vac
        {
            get { return _adcCounts15Vac; }
            set
            {
                _adcCounts15Vac = value;
                _bodyCrc = null;
                DoDataChanged("AdcCounts15Vac");
            }
        }

        /// <summary>
        /// Gets or sets the Internal 4 mA Input ADC Counts.
        /// </summary>
        public ushort Internal4mAInputAdcCounts
        {
            get { return _internal4mAInputAdcCounts; }
            set
            {
                _internal4mAInputAdcCounts = value;
                _bodyCrc = null;
                DoDataChanged("Internal4mAInputAdcCounts");
            }
        }

        /// <summary>
        /// Gets or sets the Internal 20 mA Input ADC Counts.
        /// </summary>
        public ushort Internal20mAInputAdcCounts
        {
            get { return _internal20mAInputAdcCounts; }
            set
            {
                _internal20mAInputAdcCounts = value;
                _bodyCrc = null;
                DoDataChanged("Internal20mAInputAdcCounts");
            }
        }

        /// <summary>
        /// Gets or sets the Analog Out Chan A 4 mA DAC Counts.
        /// </summary>
        public ushort AnalogOutChanA4mADacCounts
        {
            get { return _4mAAnalogOutChanADacCounts; }
            set
            {
                _4mAAnalogOutChanADacCounts = value;
                _bodyCrc = null;
                DoDataChanged("4mAAnalogOutChanADacCounts");
            }
        }

        /// <summary>
        /// Gets or sets the Analog Out Chan A 20 mA DAC Counts.
        /// </summary>
        public ushort AnalogOutChanA20mADacCounts
        {
            get { return _20mAAnalogOutChanADacCounts; }
            set
            {
                _20mAAnalogOutChanADacCounts = value;
                _bodyCrc = null;
                DoDataChanged("20mAAnalogOutChanADacCounts");
            }
        }

        /// <summary>
        /// Gets or sets the Analog Out Chan B 4 mA DAC Counts.
        /// </summary>
        public ushort AnalogOutChanB4mADacCounts
        {
            get { return _4mAAnalogOutChanBDacCounts; }
            set
            {
                _4mAAnalogOutChanBDacCounts = value;
                _bodyCrc = null;
                DoDataChanged("4mAAnalogOutChanBDacCounts");
            }
        }

        /// <summary>
        /// Gets or sets the Analog Out Chan B 20 mA DAC Counts.
        /// </summary>
        public ushort AnalogOutChanB20mADacCounts
        {
            get { return _20mAAnalogOutChanBDacCounts; }
            set
            {
                _20mAAnalogOutChanBDacCounts = value;
                _bodyCrc = null;
                DoDataChanged("20mAAnalogOutChanBDacCounts");
            }
        }

        /// <summary>
        /// Gets or sets the Analog Out Chan C 4 mA DAC Counts.
        /// </summary>
        public ushort AnalogOutChanC4mADacCounts
        {
            get { return _4mAAnalogOutChanCDacCounts; }
            set
            {
                _4mAAnalogOutChanCDacCounts = value;
                _bodyCrc = null;
                DoDataChanged("4mAAnalogOutChanCDacCounts");
            }
        }

        /// <summary>
        /// Gets or sets the Analog Out Chan C 20 mA DAC Counts.
        /// </summary>
        public ushort AnalogOutChanC20mADacCounts
        {
            get { return _20mAAnalogOutChanCDacCounts; }
            set
            {
                _20mAAnalogOutChanCDacCounts = value;
                _bodyCrc = null;
                DoDataChanged("20mAAnalogOutChanCDacCounts");
            }
        }

        /// <summary>
        /// Gets or sets the Power Model.
        /// </summary>
        public PowerModel PowerType
        {
            get { return _powerModel; }
            set
            {
                _powerModel = value;
                _bodyCrc = null;
                DoDataChanged("PowerModelType");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [wireless modem present].
        /// </summary>
        public bool WirelessModemPresent
        {
            get { return _wirelessModemPresent; }
            set
            {
                _wirelessModemPresent = value;
                _bodyCrc = null;
                DoDataChanged("WirelessModemPresent");
            }
        }

        /// <summary>
        /// Occurs when [on data changed].
        /// </summary>
        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Raises the <see cref="E:DataChanged"/> event.
        /// </summary>
        /// <param name="dataName">Name of the data.</param>
        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
            {
                OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Clears the specified call data changed event.
        /// </summary>
        /// <param name="callDataChangedEvent">if set to <c>true</c> [call data changed event].</param>
        private void Clear(bool callDataChangedEvent)
        {
            FileNumber = 0x18;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.FS950;

            _version = CurrentVersion;

            // Defaults leave SerialNumber empty, so saving fails until a twelve-character serial
            // is set.
            _manufacturingTime = Y2KTime.Y2K;
            _serialNumber = string.Empty;
            _modelType = ModelType.Fs950Advanced;

            _adcCounts8Vac = 0;
            _adcCounts15Vac = 0;
            _adcCounts8VdcPwr = 0;
            _adcCounts15VdcPwr = 0;
            _internal4mAInputAdcCounts = 0;
            _internal20mAInputAdcCounts = 0;

            _4mAAnalogOutChanADacCounts = 0;
            _4mAAnalogOutChanBDacCounts = 0;
            _4mAAnalogOutChanCDacCounts = 0;
            _20mAAnalogOutChanADacCounts = 0;
            _20mAAnalogOutChanBDacCounts = 0;
            _20mAAnalogOutChanCDacCounts = 0;

            _powerModel = PowerModel.DcPower;

            // The pad byte fills offset 51 and is part of the body CRC.
            _padByte = 0x5A;

            _bodyCrc = null;
            _headerCrc = null;

            if (callDataChangedEvent)
            {
                // An empty name signals that all data changed.
                DoDataChanged(string.Empty);
            }
        }

        /// <summary>
        /// Save this to a stream to get the body and header CRC.
        /// </summary>
        private void FinalizeFile()
        {
            using (MemoryStream str = new MemoryStream())
            {
                this.SaveToStream(str, this.Version);
            }
        }

        /// <summary>
        /// Loads the specified filename.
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
            catch (Exception error)
            {
                throw new InvalidOperationException(string.Format("Error loading mfg settings from file: '{0}'.", fileName), error);
            }
        }

        /// <summary>
        /// Loads from stream.
        /// </summary>
        /// <param name="stream">Stream to Load.</param>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Fields are reset without raising the event, so listeners see a single change
                // notification after a successful load.
                Clear(false);

                long streamStart = stream.Position;
                int version;
                try
                {
                    // The version byte sits at offset 5. It is peeked and the stream is rewound so
                    // that the version loader reads the whole record from the start.
                    if (stream.Seek(5, SeekOrigin.Current) != streamStart + 5)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                    // ReadByte returns -1 at end of stream. That value falls through as an
                    // unsupported version.
                    version = stream.ReadByte();
                    if (stream.Seek(streamStart, SeekOrigin.Begin) != streamStart)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                }
                catch (Exception innerException)
                {
                    throw new InvalidOperationException("Could not read the mfg settings version.", innerException);
                }

                if (version == 1)
                {
                    LoadFromStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Mfg settings version '{0}' is not supported.", version));
                }

                DoDataChanged(string.Empty);
            }
            catch (Exception error)
            {
                // InvalidOperationException is rethrown as-is to keep its specific message. Other
                // exceptions are wrapped.
                if (error is InvalidOperationException)
                {
                    throw;
                }
                throw new InvalidOperationException("Could not load data from stream.", error);
            }
        }

        /// <summary>
        /// Saves to file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, this.CurrentVersion);
        }

        /// <summary>
        /// Saves to stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void SaveToStream(Stream stream)
        {
            SaveToStream(stream, this.CurrentVersion);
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
                // The settings are encoded in memory first, so an encoding failure (such as a bad
                // serial number) leaves an existing file untouched.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    SaveToStream(memoryStream, version);
                    using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        memoryStream.WriteTo(stream);
                    }
                }
            }
            catch (Exception error)
            {
                throw new InvalidOperationException(string.Format("Error saving the mfg settings to file: '{0}'.", fileName), error);
            }
        }

        /// <summary>
        /// Saves to stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="version">The version.</param>
        public void SaveToStream(Stream stream, byte version)
        {
            // Throws a NullReferenceException, not InvalidOperationException, if SerialNumber is
            // null.
            if (this.SerialNumber.Length != 12)
            {
                throw new InvalidOperationException("Invalid 'SerialNumber'.");
            }

            try
            {
                if (version == 1)
                {
                    SaveToStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Mfg settings version '{0}' not supported.", version));
                }
            }
            catch (Exception error)
            {
                if (error is InvalidOperationException)
                {
                    throw;
                }
                throw new InvalidOperationException("Error saving the mfg settings to stream.", error);
            }
        }

        /// <summary>
        /// Loads from Stream version 1.
        /// </summary>
        /// <param name="stream">Stream to load from.</param>
        private void LoadFromStreamVersion1(Stream stream)
        {
            byte[] data = new byte[Version1HeaderSize + Version1BodySize];
            // The return value of Read is ignored. A short stream leaves the tail zeroed, which
            // then fails the CRC checks.
            stream.Read(data, 0, Version1HeaderSize + Version1BodySize);

            // The stored CRCs are byte-swapped relative to what BitConverter reads, so the computed
            // Modbus CRC is swapped to match before being compared, as a save caches it.
            _headerCrc = BitConverter.ToUInt16(data, 12);
            // The header CRC covers bytes 0 to 11, which include the body CRC at bytes 10-11. The
            // body CRC therefore has to be written before the header CRC is computed.
            ushort headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, 0, (uint)Version1HeaderSize - 2));
            if (_headerCrc != (int)headerCrc)
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            _bodyCrc = BitConverter.ToUInt16(data, 10);
            ushort bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, Version1HeaderSize, Version1BodySize));
            if (_bodyCrc != (int)bodyCrc)
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            FileNumber = data[0];
            if (FileNumber != 0x18)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(data, 1);
            if (ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(data, 3);
            if (InstrumentId != InstrumentIdType.FS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }

            this._version = data[5];
            if (_version != 1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // The body size is stored little-endian at bytes 6-9 and has to equal 38 for version
            // 1.
            if ((BitConverter.ToUInt32(data, 6)) != Version1BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }
            _manufacturingTime = Y2KTime.TimeFromSeconds((BitConverter.ToUInt32(data, 14)));

            StringBuilder serBuilder = new StringBuilder();
            // The six serial bytes at offsets 18-23 are stored in reverse order. The last byte
            // becomes the first two hex characters, matching the save loop.
            for (int i = 5; i >= 0; --i)
            {
                serBuilder.Append(data[18 + i].ToString("X2"));
            }
            _serialNumber = serBuilder.ToString();

            _modelType = (ModelType)data[24];
            _powerModel = (PowerModel)data[25];
            _wirelessModemPresent = data[26] != 0;
            _adcCounts8Vac = BitConverter.ToUInt16(data, 27);
            _adcCounts15Vac = BitConverter.ToUInt16(data, 29);
            _adcCounts8VdcPwr = BitConverter.ToUInt16(data, 31);
            _adcCounts15VdcPwr = BitConverter.ToUInt16(data, 33);
            _internal4mAInputAdcCounts = BitConverter.ToUInt16(data, 35);
            _internal20mAInputAdcCounts = BitConverter.ToUInt16(data, 37);
            _4mAAnalogOutChanADacCounts = BitConverter.ToUInt16(data, 39);
            _20mAAnalogOutChanADacCounts = BitConverter.ToUInt16(data, 41);
            _4mAAnalogOutChanBDacCounts = BitConverter.ToUInt16(data, 43);
            _20mAAnalogOutChanBDacCounts = BitConverter.ToUInt16(data, 45);
            _4mAAnalogOutChanCDacCounts = BitConverter.ToUInt16(data, 47);
            _20mAAnalogOutChanCDacCounts = BitConverter.ToUInt16(data, 49);
            _padByte = data[51];
        }

        /// <summary>
        /// Saves to stream version 1.
        /// </summary>
        /// <param name="stream">The stream.</param>
        private void SaveToStreamVersion1(Stream stream)
        {
            byte[] data = new byte[Version1HeaderSize + Version1BodySize];
            // Saving always stamps version 1 into the instance, whatever version was previously
            // set.
            this._version = 1;

            data[0] = FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, data, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, data, 3, 2);
            data[5] = _version;
            Array.Copy(BitConverter.GetBytes((uint)Version1BodySize), 0, data, 6, 4);

            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(_manufacturingTime)), 0, data, 14, 4);

            for (int i = 0; i < 6; ++i)
            {
                // The twelve-character hex serial is split into six bytes written from offset 23
                // downward. A non-hex character makes byte.Parse throw, and the error is rewrapped
                // as InvalidOperationException.
                data[23 - i] = byte.Parse(_serialNumber.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }

            data[24] = (byte)_modelType;
            data[25] = (byte)_powerModel;
            data[26] = (byte)(_wirelessModemPresent ? 1 : 0);

            Array.Copy(BitConverter.GetBytes(_adcCounts8Vac), 0, data, 27, 2);
            Array.Copy(BitConverter.GetBytes(_adcCounts15Vac), 0, data, 29, 2);
            Array.Copy(BitConverter.GetBytes(_adcCounts8VdcPwr), 0, data, 31, 2);
            Array.Copy(BitConverter.GetBytes(_adcCounts15VdcPwr), 0, data, 33, 2);
            Array.Copy(BitConverter.GetBytes(_internal4mAInputAdcCounts), 0, data, 35, 2);
            Array.Copy(BitConverter.GetBytes(_internal20mAInputAdcCounts), 0, data, 37, 2);

            Array.Copy(BitConverter.GetBytes(_4mAAnalogOutChanADacCounts), 0, data, 39, 2);
            Array.Copy(BitConverter.GetBytes(_20mAAnalogOutChanADacCounts), 0, data, 41, 2);
            Array.Copy(BitConverter.GetBytes(_4mAAnalogOutChanBDacCounts), 0, data, 43, 2);
            Array.Copy(BitConverter.GetBytes(_20mAAnalogOutChanBDacCounts), 0, data, 45, 2);
            Array.Copy(BitConverter.GetBytes(_4mAAnalogOutChanCDacCounts), 0, data, 47, 2);
            Array.Copy(BitConverter.GetBytes(_20mAAnalogOutChanCDacCounts), 0, data, 49, 2);

            data[51] = _padByte;

            // The body CRC must be computed after every body byte, including the pad, has been
            // written. The header CRC must come after the body CRC is stored at bytes 10-11.
            _bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, Version1HeaderSize, Version1BodySize));
            Array.Copy(BitConverter.GetBytes(_bodyCrc.Value), 0, data, 10, 2);

            // Bytes 0 to 11 are hashed, and the result goes into the last two header bytes
            // (12-13).
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, 0, 12));
            Array.Copy(BitConverter.GetBytes(_headerCrc.Value), 0, data, Version1HeaderSize - 2, 2);

            stream.Write(data, 0, Version1HeaderSize + Version1BodySize);
        }
    }
}
