namespace Modbus.Garlavia.AS950.MfgSettings
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Modbus.Garlavia.AS950.Enumerations;

    /// <summary>
    /// Mfg settings.
    /// </summary>
    public class MfgSettings : IMfgSettings
    {
        /// <summary>
        /// The size of the header in the version 1 file.
        /// </summary>
        private const int Version1HeaderSize = 14;

        /// <summary>
        /// The size of the body of the version 1 file.
        /// </summary>
        private const int Version1BodySize = 20;

        /// <summary>
        /// The size of the header in the version 2 file.
        /// </summary>
        private const int Version2HeaderSize = 14;

        /// <summary>
        /// The size of the body of the version 2 file.
        /// </summary>
        private const int Version2BodySize = 21;

        /// <summary>
        /// The version number of the mfg settings file.
        /// </summary>
        private byte _version;

        /// <summary>
        /// The CRC of the body.
        /// </summary>
        private ushort? _bodyCrc;

        /// <summary>
        /// The CRC of the header.
        /// </summary>
        private ushort? _headerCrc;

        /// <summary>
        /// The manufacturing time.
        /// </summary>
        private DateTime _manufacturingTime;

        /// <summary>
        /// The serial number.
        /// </summary>
        private string _serialNumber;

        /// <summary>
        /// The model type.
        /// </summary>
        private ModelType _modelType;

        /// <summary>
        /// The 8-Volt ADC counts.
        /// </summary>
        private ushort _adcCounts8Vdc;

        /// <summary>
        /// The 15-Volt ADC counts.
        /// </summary>
        private ushort _adcCounts15Vdc;

        /// <summary>
        /// The liquid detection type.
        /// </summary>
        private LiquidDetectType _liquidDetectType;

        /// <summary>
        /// The 4mA auxiliary input ADC counts.
        /// </summary>
        private ushort _aux4mAInputAdcCounts;

        /// <summary>
        /// The 20mA auxiliary input ADC counts.
        /// </summary>
        private ushort _aux20mAInputAdcCounts;

        /// <summary>
        /// The board type.
        /// </summary>
        private BoardType _boardType;

        /// <summary>
        /// Initializes a new instance of the <see cref="MfgSettings"/> class.
        /// </summary>
        public MfgSettings()
        {
            this.Clear(false);
        }

        /// <summary>
        /// The data changed event delegate.  This is called with the data name 
        /// that has changed.  If all the data has changed then the data name will
        /// be empty.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Gets the current version of the mfg settings.
        /// </summary>
        public byte CurrentVersion
        {
            get
            {
                // New saves through the single-argument overloads use this version. Loading
                // accepts versions 1 and 2.
                return 2;
            }
        }

        /// <summary>
        /// Gets the file number.
        /// </summary>
        public byte FileNumber { get; private set; }

        /// <summary>
        /// Gets the manufacturer identification.
        /// </summary>
        public ManufacturerIdType ManufacturerId { get; private set; }

        /// <summary>
        /// Gets the instrument identification.
        /// </summary>
        public InstrumentIdType InstrumentId { get; private set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public byte Version
        {
            get
            {
                return this._version;
            }

            set
            {
                this._version = value;
                // Clearing the cached body CRC makes the next BodyCrc read recompute it from the
                // current values. Every body setter does the same.
                this._bodyCrc = null;
                this.DoDataChanged("Version");
            }
        }

        /// <summary>
        /// Gets the body CRC.
        /// </summary>
        public ushort BodyCrc
        {
            get
            {
                // The CRCs are produced by a full save to a scratch memory stream. That save also
                // sets both CRC fields and the version field. If the save throws, for example
                // because the serial is not 12 characters, the CRC reads as zero.
                if (!this._bodyCrc.HasValue)
                {
                    this._bodyCrc = 0x0000;
                    this._headerCrc = 0x0000;

                    //// If there is a problem saving the data then just ignore it.  This is just a CRC.  Don't want this
                    //// to cause any downstream problems.
                    try
                    {
                        this.FinalizeFile();
                    }
                    catch
                    {
                        this._bodyCrc = 0x0000;
                    }
                }

                return this._bodyCrc.Value;
            }
        }

        /// <summary>
        /// Gets the header CRC.
        /// </summary>
        public ushort HeaderCrc
        {
            get
            {
                // This uses the same scratch save as BodyCrc, so reading either CRC computes both
                // of them.
                if (!this._headerCrc.HasValue || !this._bodyCrc.HasValue)
                {
                    this._headerCrc = 0x0000;

                    //// If there is a problem saving the data then just ignore it.  This is just a CRC.  Don't want this
                    //// to cause any downstream problems.
                    try
                    {
                        this.FinalizeFile();
                    }
                    catch
                    {
                        this._headerCrc = 0x0000;
                    }
                }

                return this._headerCrc.Value;
            }
        }

        /// <summary>
        /// Gets or sets the manufacturing time.
        /// </summary>
        public DateTime ManufacturingTime
        {
            get
            {
                return this._manufacturingTime;
            }

            set
            {
                this._manufacturingTime = value;
                this._bodyCrc = null;
                this.DoDataChanged("ManufacturingTime");
            }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return this._serialNumber;
            }

            set
            {
                this._serialNumber = value;
                this._bodyCrc = null;
                this.DoDataChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Gets or sets the model type.
        /// </summary>
        public ModelType ModelType
        {
            get
            {
                return this._modelType;
            }

            set
            {
                this._modelType = value;
                this._bodyCrc = null;
                this.DoDataChanged("ModelType");
            }
        }

        /// <summary>
        /// Gets or sets the 8-Volt ADC counts.
        /// </summary>
        public ushort AdcCounts8Vdc
        {
            get
            {
                return this._adcCounts8Vdc;
            }

            set
            {
                this._adcCounts8Vdc = value;
                this._bodyCrc = null;
                this.DoDataChanged("AdcCounts8Vdc");
            }
        }

        /// <summary>
        /// Gets or sets the 15-Volt ADC counts.
        /// </summary>
        public ushort AdcCounts15Vdc
        {
            get
            {
                return this._adcCounts15Vdc;
            }

            set
            {
                this._adcCounts15Vdc = value;
                this._bodyCrc = null;
                this.DoDataChanged("AdcCounts15Vdc");
            }
        }

        /// <summary>
        /// Gets or sets the liquid detect type.
        /// </summary>
        public LiquidDetectType LiquidDetectType
        {
            get
            {
                return this._liquidDetectType;
            }

            set
            {
                this._liquidDetectType = value;
                this._bodyCrc = null;
                this.DoDataChanged("LiquidDetectType");
            }
        }

        /// <summary>
        /// Gets or sets the 4mA auxiliary input ADC counts.
        /// </summary>
        public ushort Aux4mAInputAdcCounts
        {
            get
            {
                return this._aux4mAInputAdcCounts;
            }

            set
            {
                this._aux4mAInputAdcCounts = value;
                this._bodyCrc = null;
                this.DoDataChanged("Aux4mAInputAdcCounts");
            }
        }

        /// <summary>
        /// Gets or sets the 20mA auxiliary input ADC counts.
        /// </summary>
        public ushort Aux20mAInputAdcCounts
        {
            get
            {
                return this._aux20mAInputAdcCounts;
            }

            set
            {
                this._aux20mAInputAdcCounts = value;
                this._bodyCrc = null;
                this.DoDataChanged("Aux20mAInputAdcCounts");
            }
        }

        /// <summary>
        /// Gets or sets the board type.
        /// </summary>
        public BoardType BoardType
        {
            get
            {
                return this._boardType;
            }

            set
            {
                this._boardType = value;
                this._bodyCrc = null;
                this.DoDataChanged("BoardType");
            }
        }

        /// <summary>
        /// Do the data changed event.
        /// </summary>
        /// <param name="dataName">
        /// Name of the data.
        /// </param>
        protected virtual void DoDataChanged(string dataName)
        {
            // Raising the event with no subscribers is skipped, to avoid calling a null delegate.
            if (this.OnDataChanged != null)
            {
                this.OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        /// <summary>
        /// Clears the mfg settings to the default state and calls the data changed event.
        /// </summary>
        public void Clear()
        {
            this.Clear(true);
        }

        /// <summary>
        /// Clears the mfg settings to the default state.
        /// </summary>
        /// <param name="callDataChangedEvent">
        /// If true the OnDataChanged event callback function will be called.
        /// </param>
        private void Clear(bool callDataChangedEvent)
        {
            // File number 26 is the value every loader requires at byte 0.
            this.FileNumber = 26;
            this.ManufacturerId = ManufacturerIdType.Garlavia;
            this.InstrumentId = InstrumentIdType.AS950;
            this._version = this.CurrentVersion;
            // The default time is the Y2KTime reference itself, which is stored as zero seconds.
            this._manufacturingTime = Y2KTime.Y2K;
            this._serialNumber = string.Empty;
            this._modelType = ModelType.Invalid;
            this._adcCounts8Vdc = 0;
            this._adcCounts15Vdc = 0;
            this._liquidDetectType = LiquidDetectType.NonContact;
            this._aux4mAInputAdcCounts = 0;
            this._aux20mAInputAdcCounts = 0;
            this._boardType = BoardType.Full;
            this._bodyCrc = null;
            this._headerCrc = null;

            // The constructor passes false because no listener can be attached yet. The public
            // Clear passes true.
            if (callDataChangedEvent)
            {
                // An empty data name tells listeners that all values have changed.
                this.DoDataChanged(string.Empty);
            }
        }

        /// <summary>
        /// Finalizes the file.  This function calculates the CRC for both the header and body and stuffs them
        /// into their respective CRC variables.
        /// </summary>
        private void FinalizeFile()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Saving with the current Version rewrites _version, _bodyCrc and _headerCrc as a
                // side effect. The bytes written to the memory stream are discarded.
                this.SaveToStream(ms, this.Version);
            }
        }

        /// <summary>
        /// Loads the mfg settings data from the file.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        public void LoadFromFile(string fileName)
        {
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    this.LoadFromStream(fs);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format("Error loading mfg settings from file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Loads the mfg settings from the stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Clears first so that fields absent from an older record keep their defaults. A
                // version 1 record has no board type, so BoardType stays Full.
                this.Clear(false);

                long originalPosition = stream.Position;
                int savedVersion;

                try
                {
                    // Peeks at the version byte at offset 5 of the header and then seeks back, so
                    // the versioned loaders read the record from its start. This requires a
                    // seekable stream. At end of stream ReadByte returns -1, which falls through
                    // to the unsupported-version case.
                    if (stream.Seek(5, SeekOrigin.Current) != originalPosition + 5)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }

                    savedVersion = stream.ReadByte();
                    if (stream.Seek(originalPosition, SeekOrigin.Begin) != originalPosition)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Could not read the mfg settings version.", ex);
                }

                switch (savedVersion)
                {
                    case 1:
                        this.LoadFromStreamVersion1(stream);
                        break;

                    case 2:
                        this.LoadFromStreamVersion2(stream);
                        break;

                    default:
                        throw new InvalidOperationException(string.Format("Mfg settings version '{0}' is not supported.", savedVersion));
                }

                // The event fires only after a record has fully loaded and validated. A failed
                // load raises no event, even though the fields were already cleared.
                this.DoDataChanged(string.Empty);
            }
            catch (Exception ex)
            {
                // InvalidOperationException passes through unchanged, so messages such as a CRC
                // mismatch reach the caller. Any other exception is wrapped.
                if (ex is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Could not load data from stream.", ex);
            }
        }

        /// <summary>
        /// Saves the mfg settings to file.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        public void SaveToFile(string fileName)
        {
            // Writes the current version format, which is version 2.
            this.SaveToFile(fileName, this.CurrentVersion);
        }

        /// <summary>
        /// Saves the mfg settings to the stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        public void SaveToStream(Stream stream)
        {
            this.SaveToStream(stream, this.CurrentVersion);
        }

        /// <summary>
        /// Saves the mfg settings to a file.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // The settings are encoded in memory first, so an encoding failure leaves an
                // existing file untouched. FileMode.Create then truncates it before writing.
                using (MemoryStream ms = new MemoryStream())
                {
                    this.SaveToStream(ms, version);
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        ms.WriteTo(fs);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format("Error saving the mfg settings to file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Saves the mfg settings to a stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        public void SaveToStream(Stream stream, byte version)
        {
            // Exactly 12 characters are needed: 12 hex digits pack into the 6 serial bytes. An
            // empty serial, the cleared default, therefore cannot be saved.
            if (this.SerialNumber.Length != 12)
            {
                throw new InvalidOperationException("Invalid 'SerialNumber'.");
            }

            try
            {
                switch (version)
                {
                    case 1:
                        this.SaveToStreamVersion1(stream);
                        break;

                    case 2:
                        this.SaveToStreamVersion2(stream);
                        break;

                    default:
                        throw new InvalidOperationException(string.Format("Mfg settings version '{0}' not supported.", version));
                }
            }
            catch (Exception ex)
            {
                // InvalidOperationException passes through unchanged, including the
                // unsupported-version error. Any other exception, such as a failed hex parse or a
                // stream write error, is wrapped.
                if (ex is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Error saving the mfg settings to stream.", ex);
            }
        }

        /// <summary>
        /// Loads the mfg settings from the version 1 stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        private void LoadFromStreamVersion1(Stream stream)
        {
            byte[] data = new byte[Version1BodySize + Version1HeaderSize];
            stream.Read(data, 0, data.Length);

            // The stored CRC is byte-swapped on save, so the computed CRC is swapped to match it
            // before comparing, as a save caches it. The header CRC covers bytes 0 to 11 only.
            this._headerCrc = BitConverter.ToUInt16(data, 12);
            ushort crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, 0, 12));
            if (this._headerCrc != crc)
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            // The body CRC sits in header bytes 10 and 11 and covers the body bytes that follow
            // the 14-byte header.
            this._bodyCrc = BitConverter.ToUInt16(data, 10);
            crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, Version1HeaderSize, Version1BodySize));
            if (this._bodyCrc != crc)
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            // Identity fields are checked only after both CRCs match. A record that fails any
            // check throws, leaving the fields partly loaded.
            this.FileNumber = data[0];
            if (this.FileNumber != 26)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            this.ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(data, 1);
            if (this.ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            this.InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(data, 3);
            if (this.InstrumentId != InstrumentIdType.AS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }

            this._version = data[5];
            if (this._version != 1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // The stored body size must equal this format's fixed body size, 20 bytes for version
            // 1.
            if (BitConverter.ToUInt32(data, 6) != Version1BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }

            // The time is held as seconds counted from the Y2KTime reference.
            this._manufacturingTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(data, 14));

            StringBuilder sb = new StringBuilder();
            // Serial bytes are stored in reverse order at offsets 18 to 23. Reading from 23 down
            // to 18 restores the text order. For example, bytes 18..23 = AB 89 67 45 23 01 give
            // "0123456789AB".
            for (int ndx = 5; ndx >= 0; ndx--)
            {
                sb.Append(data[18 + ndx].ToString("X2"));
            }

            this._serialNumber = sb.ToString();
            this._modelType = (ModelType)data[24];
            this._adcCounts8Vdc = BitConverter.ToUInt16(data, 25);
            this._adcCounts15Vdc = BitConverter.ToUInt16(data, 27);
            this._liquidDetectType = (LiquidDetectType)data[29];
            this._aux4mAInputAdcCounts = BitConverter.ToUInt16(data, 30);
            this._aux20mAInputAdcCounts = BitConverter.ToUInt16(data, 32);
        }

        /// <summary>
        /// Saves the mfg settings to the version 1 stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        private void SaveToStreamVersion1(Stream stream)
        {
            // Version 1 layout is 34 bytes. The header is: file number at 0, manufacturer at 1-2,
            // instrument at 3-4, version at 5, body size at 6-9, body CRC at 10-11, header CRC at
            // 12-13. The body is: time at 14-17, serial at 18-23, model at 24, 8V counts at 25-26,
            // 15V counts at 27-28, liquid type at 29, 4mA counts at 30-31, 20mA counts at 32-33.
            byte[] data = new byte[Version1BodySize + Version1HeaderSize];

            // Saving in a given format sets the stored version to match, without raising
            // OnDataChanged.
            this._version = 1;
            data[0] = this.FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)this.ManufacturerId), 0, data, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)this.InstrumentId), 0, data, 3, 2);
            data[5] = this._version;
            Array.Copy(BitConverter.GetBytes(Version1BodySize), 0, data, 6, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(this._manufacturingTime)), 0, data, 14, 4);

            // Each pair of hex characters becomes one byte, written from offset 23 downward. For
            // example, "0123456789AB" puts 0x01 at 23 and 0xAB at 18. A non-hex character makes
            // byte.Parse throw, which SaveToStream wraps.
            for (int i = 0; i < 6; i++)
            {
                data[23 - i] = byte.Parse(this._serialNumber.Substring(i * 2, 2), NumberStyles.HexNumber);
            }

            data[24] = (byte)this._modelType;
            Array.Copy(BitConverter.GetBytes(this._adcCounts8Vdc), 0, data, 25, 2);
            Array.Copy(BitConverter.GetBytes(this._adcCounts15Vdc), 0, data, 27, 2);
            data[29] = (byte)this._liquidDetectType;
            Array.Copy(BitConverter.GetBytes(this._aux4mAInputAdcCounts), 0, data, 30, 2);
            Array.Copy(BitConverter.GetBytes(this._aux20mAInputAdcCounts), 0, data, 32, 2);
            
            // The body CRC must be written into bytes 10 and 11 before the header CRC is computed.
            // The header CRC covers bytes 0 to 11, so it includes the body CRC.
            this._bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, Version1HeaderSize, Version1BodySize));
            Array.Copy(BitConverter.GetBytes(this._bodyCrc.Value), 0, data, 10, 2);
            this._headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, 0, 12));
            Array.Copy(BitConverter.GetBytes(this._headerCrc.Value), 0, data, 12, 2);

            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Loads the mfg settings from the version 2 stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        private void LoadFromStreamVersion2(Stream stream)
        {
            byte[] data = new byte[Version2BodySize + Version2HeaderSize];
            stream.Read(data, 0, data.Length);

            this._headerCrc = BitConverter.ToUInt16(data, 12);
            ushort crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, 0, 12));
            if (this._headerCrc != crc)
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            this._bodyCrc = BitConverter.ToUInt16(data, 10);
            crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, Version2HeaderSize, Version2BodySize));
            if (this._bodyCrc != crc)
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            this.FileNumber = data[0];
            if (this.FileNumber != 26)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            this.ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(data, 1);
            if (this.ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            this.InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(data, 3);
            if (this.InstrumentId != InstrumentIdType.AS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }

            this._version = data[5];
            if (this._version != 2)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // The stored body size must equal this format's fixed body size, 21 bytes for version
            // 2.
            if (BitConverter.ToUInt32(data, 6) != Version2BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }

            this._manufacturingTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(data, 14));

            StringBuilder sb = new StringBuilder();
            for (int ndx = 5; ndx >= 0; ndx--)
            {
                sb.Append(data[18 + ndx].ToString("X2"));
            }

            this._serialNumber = sb.ToString();
            this._modelType = (ModelType)data[24];
            this._adcCounts8Vdc = BitConverter.ToUInt16(data, 25);
            this._adcCounts15Vdc = BitConverter.ToUInt16(data, 27);
            this._liquidDetectType = (LiquidDetectType)data[29];
            this._aux4mAInputAdcCounts = BitConverter.ToUInt16(data, 30);
            this._aux20mAInputAdcCounts = BitConverter.ToUInt16(data, 32);
            this._boardType = (BoardType)data[34];
        }

        /// <summary>
        /// Saves the mfg settings to the version 2 stream.
        /// </summary>
        /// <param name="stream">
        /// The stream.
        /// </param>
        private void SaveToStreamVersion2(Stream stream)
        {
            // Version 2 is the version 1 layout plus the board type at byte 34, for 35 bytes in
            // total. Multi-byte fields use BitConverter's machine byte order.
            byte[] data = new byte[Version2BodySize + Version2HeaderSize];

            // Saving in a given format sets the stored version to match, without raising
            // OnDataChanged.
            this._version = 2;
            data[0] = this.FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)this.ManufacturerId), 0, data, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)this.InstrumentId), 0, data, 3, 2);
            data[5] = this._version;
            Array.Copy(BitConverter.GetBytes(Version2BodySize), 0, data, 6, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(this._manufacturingTime)), 0, data, 14, 4);

            for (int i = 0; i < 6; i++)
            {
                data[23 - i] = byte.Parse(this._serialNumber.Substring(i * 2, 2), NumberStyles.HexNumber);
            }

            data[24] = (byte)this._modelType;
            Array.Copy(BitConverter.GetBytes(this._adcCounts8Vdc), 0, data, 25, 2);
            Array.Copy(BitConverter.GetBytes(this._adcCounts15Vdc), 0, data, 27, 2);
            data[29] = (byte)this._liquidDetectType;
            Array.Copy(BitConverter.GetBytes(this._aux4mAInputAdcCounts), 0, data, 30, 2);
            Array.Copy(BitConverter.GetBytes(this._aux20mAInputAdcCounts), 0, data, 32, 2);
            data[34] = (byte)this._boardType;

            // The body CRC must be written into bytes 10 and 11 before the header CRC is computed.
            // The header CRC covers bytes 0 to 11, so it includes the body CRC.
            this._bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, Version2HeaderSize, Version2BodySize));
            Array.Copy(BitConverter.GetBytes(this._bodyCrc.Value), 0, data, 10, 2);
            this._headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, 0, 12));
            Array.Copy(BitConverter.GetBytes(this._headerCrc.Value), 0, data, 12, 2);

            stream.Write(data, 0, data.Length);
            // A trailing zero byte follows the 35-byte record, making the file 36 bytes long.
            // LoadFromStreamVersion2 reads only the first 35.
            stream.WriteByte(0x00);
        }
    }
}
