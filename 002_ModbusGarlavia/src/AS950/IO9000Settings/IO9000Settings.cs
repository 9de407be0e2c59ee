namespace Modbus.Garlavia.AS950.IO9000Settings
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Holds one module settings record in memory and converts it to and from the 45 byte version 1
    /// binary layout. The CRCs are cached and recomputed when needed.
    /// </summary>
    public class IO9000Settings : IIO9000Settings
    {
        #region Static Data
        private byte _version;
        private ushort? _bodyCrc;
        private ushort? _headerCrc;
        private DateTime _manufacturingTime;
        private Enumerations.IO9000ModelType _modelType;
        private string _serialNumber;
        private ushort _inputACountsAdc4mA;
        private ushort _inputACountsAdc20mA;
        private ushort _inputBCountsAdc4mA;
        private ushort _inputBCountsAdc20mA;
        private ushort _outputACountsDac4mA;
        private ushort _outputACountsDac20mA;
        private ushort _outputBCountsDac4mA;
        private ushort _outputBCountsDac20mA;
        private ushort _outputCCountsDac4mA;
        private ushort _outputCCountsDac20mA;
        private const int Version1HeaderSize = 14;
        private const int Version1BodySize = 31;
        #endregion Static Data

        #region Constructor(s)
        public IO9000Settings()
        {
            Clear(false);
        }
        #endregion Constructor(s)

        #region Public Properties
        /// <summary>
        /// Gets the version of the IO9000 settings structure the object currently supports.
        /// </summary>
        public byte CurrentVersion
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the IO9000 settings file number.
        /// </summary>
        public byte FileNumber { get; private set; }

        /// <summary>
        /// Gets the manufacturer ID.
        /// </summary>
        public ManufacturerIdType ManufacturerId { get; private set; }

        /// <summary>
        /// Gets or sets the IO9000 settings file format version.
        /// </summary>
        public byte Version
        {
            get { return this._version; }
            set
            {
                this._version = value;
                this._bodyCrc = null;
                this.DoDataChanged("Version");
            }
        }

        /// <summary>
        /// Gets the calculated body Modbus CRC in big endian.
        /// <exception cref="System.InvalidOperationException">If the hex file version is
        /// not supported or file data is malformed.</exception>
        /// </summary>
        public ushort BodyCrc
        {
            get
            {
                // The CRC is computed lazily. Every body field setter sets _bodyCrc to null, and
                // the next read re-serializes the record. If serialization fails, for example
                // because of a bad serial number or unsupported version, the result is 0, not an
                // exception.
                if (!this._bodyCrc.HasValue) //recalculate CRC
                {
                    this._bodyCrc = 0x0000;
                    try
                    {
                        this.FinalizeFile();
                    }
                    catch
                    {
                        this._bodyCrc = 0x0000;
                        this._headerCrc = 0x0000;
                    }
                }
                return this._bodyCrc.Value;
            }
        }

        /// <summary>
        /// Gets the calculated header Modbus CRC in big endian.
        /// <exception cref="System.InvalidOperationException">If the hex file version is
        /// not supported or file data is malformed.</exception>
        /// </summary>
        public ushort HeaderCrc
        {
            get
            {
                // Setters do not reset _headerCrc, but it covers the body CRC, so it is recomputed
                // while _bodyCrc is null too.
                if (!this._headerCrc.HasValue || !this._bodyCrc.HasValue) //recalculate CRC
                {
                    this._headerCrc = 0x0000;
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
        /// Gets or sets the manufacturing date/time settings of the IO9000 module.
        /// </summary>
        public DateTime ManufacturingTime
        {
            get { return this._manufacturingTime; }
            set
            {
                this._manufacturingTime = value;
                this._bodyCrc = null;
                this.DoDataChanged("ManufacturingTime");
            }
        }

        /// <summary>
        /// Gets or sets the model setting of the IO9000 module.
        /// </summary>
        public Enumerations.IO9000ModelType ModelType
        {
            get { return this._modelType; }
            set
            {
                this._modelType = value;
                this._bodyCrc = null;
                this.DoDataChanged("ModelType");
            }
        }

        /// <summary>
        /// Gets or sets the serial number settings of the IO9000 module.
        /// </summary>
        public string SerialNumber
        {
            get { return this._serialNumber; }
            set
            {
                this._serialNumber = value;
                this._bodyCrc = null;
                this.DoDataChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Gets or sets the actual A/D input A 4mA value of the IO9000 module.
        /// </summary>
        public ushort InputACountsAdc4mA
        {
            get { return this._inputACountsAdc4mA; }
            set
            {
                this._inputACountsAdc4mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("InputACountsAdc4mA");
            }
        }

        /// <summary>
        /// Gets or sets the actual A/D input A 20mA value of the IO9000 module.
        /// </summary>
        public ushort InputACountsAdc20mA
        {
            get { return this._inputACountsAdc20mA; }
            set
            {
                this._inputACountsAdc20mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("InputACountsAdc20mA");
            }
        }

        /// <summary>
        /// Gets or sets the actual A/D input B 4mA value of the IO9000 module.
        /// </summary>
        public ushort InputBCountsAdc4mA
        {
            get { return this._inputBCountsAdc4mA; }
            set
            {
                this._inputBCountsAdc4mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("InputBCountsAdc4mA");
            }
        }

        /// <summary>
        /// Gets or sets the actual A/D input B 20mA value of the IO9000 module.
        /// </summary>
        public ushort InputBCountsAdc20mA
        {
            get { return this._inputBCountsAdc20mA; }
            set
            {
                this._inputBCountsAdc20mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("InputBCountsAdc20mA");
            }
        }

        /// <summary>
        /// Gets or sets the actual D/A output A 4mA value of the IO9000 module.
        /// </summary>
        public ushort OutputACountsDac4mA
        {
            get { return this._outputACountsDac4mA; }
            set
            {
                this._outputACountsDac4mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("OutputACountsDac4mA");
            }
        }

        /// <summary>
        /// Gets or sets the actual D/A output A 20mA value of the IO9000 module.
        /// </summary>
        public ushort OutputACountsDac20mA
        {
            get { return this._outputACountsDac20mA; }
            set
            {
                this._outputACountsDac20mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("OutputACountsDac20mA");
            }
        }

        /// <summary>
        /// Gets or sets the actual D/A output B 4mA value of the IO9000 module.
        /// </summary>
        public ushort OutputBCountsDac4mA
        {
            get { return this._outputBCountsDac4mA; }
            set
            {
                this._outputBCountsDac4mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("OutputBCountsDac4mA");
            }
        }

        /// <summary>
        /// Gets or sets the actual D/A output B 20mA value of the IO9000 module.
        /// </summary>
        public ushort OutputBCountsDac20mA
        {
            get { return this._outputBCountsDac20mA; }
            set
            {
                this._outputBCountsDac20mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("OutputBCountsDac20mA");
            }
        }

        /// <summary>
        /// Gets or sets the actual D/A output C 4mA value of the IO9000 module.
        /// </summary>
        public ushort OutputCCountsDac4mA
        {
            get { return this._outputCCountsDac4mA; }
            set
            {
                this._outputCCountsDac4mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("OutputCCountsDac4mA");
            }
        }

        /// <summary>
        /// Gets or sets the actual D/A output C 20mA value of the IO9000 module.
        /// </summary>
        public ushort OutputCCountsDac20mA
        {
            get { return this._outputCCountsDac20mA; }
            set
            {
                this._outputCCountsDac20mA = value;
                this._bodyCrc = null;
                this.DoDataChanged("OutputCCountsDac20mA");
            }
        }
        #endregion Public Properties

        #region Public Events
        /// <summary>
        /// The event that is fired when a data field in the IO9000 object
        /// changes its value.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> OnDataChanged;
        #endregion Public Events

        #region Protected Functions
        /// <summary>
        /// Fires the OnDataChanged event.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            // The handler is read twice. A subscriber removed between the test and the call from
            // another thread would cause a null call, so this is meant for single-threaded use.
            if (this.OnDataChanged != null)
            {
                this.OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }
        #endregion Protected Functions

        #region Public Functions
        /// <summary>
        /// Clears the IO9000 file object and sets default values.
        /// </summary>
        public void Clear()
        {
            this.Clear(true);
        }

        /// <summary>
        /// Sets up the private structure and the body checksum field. Calls the
        /// OnDataChanged event.
        /// </summary>
        /// <param name="callDataChangedEvent">If set to <c>true</c> then the OnDataChanged event
        /// will be fired.</param>
        private void Clear(bool callDataChangedEvent)
        {
            // The private fields are set directly here, but the calibration counts go through
            // their setters. Those setters clear the body CRC and raise OnDataChanged even when
            // callDataChangedEvent is false.
            this.FileNumber = 0x1B;
            this.ManufacturerId = ManufacturerIdType.Garlavia;
            this._version = this.CurrentVersion;
            this._manufacturingTime = Y2KTime.Y2K;
            this._modelType = Enumerations.IO9000ModelType.Reserved;
            this._serialNumber = string.Empty;
            this.InputACountsAdc4mA = 0;
            this.InputACountsAdc20mA = 0;
            this.InputBCountsAdc4mA = 0;
            this.InputBCountsAdc20mA = 0;
            this.OutputACountsDac4mA = 0;
            this.OutputACountsDac20mA = 0;
            this.OutputBCountsDac4mA = 0;
            this.OutputBCountsDac20mA = 0;
            this.OutputCCountsDac4mA = 0;
            this.OutputCCountsDac20mA = 0;
        }

        /// <summary>
        /// Finalizes the file and calculates CRC
        /// <exception cref="System.InvalidOperationException">If the hex file version is
        /// not supported or file data is malformed.</exception>
        /// </summary>
        private void FinalizeFile()
        {
            // The stream is thrown away. Only the side effect of SaveToStreamVersion1 storing both
            // CRC fields matters. This also rewrites the file number, manufacturer and version to
            // their version 1 values.
            using (MemoryStream stream = new MemoryStream())
            {
                //saving the file is the most reliable way to force
                //the body and header checksum calculation
                this.SaveToStream(stream, this.Version);
            }
        }

        /// <summary>
        /// Loads all of the data found within the attribute file for access in this object.
        /// <exception cref="ArgumentNullException">If the file name is null.</exception>
        /// <exception cref="FileNotFoundException">If the file name is not found.</exception>
        /// <exception cref="System.InvalidOperationException">If the hex file version is
        /// not supported or file data is malformed.</exception>
        /// </summary>
        /// <param name="fileName">Name of the attribute file to load.</param>
        public void LoadFromFile(string fileName)
        {
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open,
                    FileAccess.Read))
                {
                    this.LoadFromStream(stream);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including file not found or a null name, comes out as
                // InvalidOperationException with the original as the inner exception.
                throw new InvalidOperationException(string.Format(
                    "Error loading IO9000 settings from file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Loads all of the data found within the provided System.IO.Stream object
        /// for access in this object.
        /// <exception cref="ArgumentNullException">If the stream object is null.</exception>
        /// <exception cref="ArgumentException">If the is a problem with the stream
        /// object, i.e., the stream is at an improper position, the stream is empty,
        /// the stream does not support reading, or the stream has been closed.</exception>
        /// <exception cref="ObjectDisposedException">If the method is called after disposal.</exception>
        /// <exception cref="System.InvalidOperationException">If the hex file version is
        /// not supported or file data is malformed.</exception>
        /// </summary>
        /// <param name="stream">Stream of the attribute file to load.</param>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Defaults are restored first, so fields from an earlier load never mix with the
                // new data. If loading fails part way, the object is left with defaults and
                // whatever fields were read before the failure.
                this.Clear(false);

                //find the file version
                long streamPosition = stream.Position;
                int fileVersion;
                try
                {
                    if (stream.Seek(5, SeekOrigin.Current) != (streamPosition + 5))
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                    // ReadByte returns -1 at end of stream, which then falls through to the
                    // unsupported version error.
                    fileVersion = stream.ReadByte();
                    if (stream.Seek(streamPosition, SeekOrigin.Begin) != (streamPosition))
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(
                        "Could not read the IO9000 settings version.", ex);
                }

                // Only layout 1 is known. Add a branch here and in SaveToStream together with any
                // new layout, and keep CurrentVersion in step.
                if (fileVersion == 1) //V1 file layout
                {
                    this.LoadFromStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format(
                        "IO9000 settings version '{0}' is not supported.", fileVersion));
                }

                //fire data changed event for everything
                this.DoDataChanged(string.Empty);
            }
            catch (Exception ex)
            {
                // InvalidOperationExceptions pass through unchanged so their messages survive. Any
                // other exception, such as a null stream, is wrapped.
                if (ex is InvalidOperationException)
                {
                    throw;
                }
                else
                {
                    throw new InvalidOperationException("Could not load data from stream.", ex);
                }
            }
        }

        /// <summary>
        /// Saves a hex attribute file of the current version represented
        /// by this object.
        /// <exception cref="ArgumentNullException">If the file name is null.</exception>
        /// <exception cref="Win32Exception">If there was an IO error.</exception>
        /// <exception cref="System.InvalidOperationException">If the file version is
        /// not supported or file data is malformed.</exception>
        /// </summary>
        /// <param name="fileName">The file name to save as.</param>
        public void SaveToFile(string fileName)
        {
            this.SaveToFile(fileName, this.CurrentVersion);
            return;
        }

        /// <summary>
        /// Saves the attribute file to the provided System.IO.Stream object
        /// for access in this object.
        /// <exception cref="ArgumentNullException">If the stream object is null.</exception>
        /// <exception cref="ArgumentException">If the is a problem with the stream
        /// object, i.e., the stream is at an improper position, the stream is empty,
        /// the stream does not support writing, or the stream has been closed.</exception>
        /// <exception cref="ObjectDisposedException">If the method is called after disposal.</exception>
        /// <exception cref="System.InvalidOperationException">If the hex file version is
        /// not supported or file data is malformed.</exception>
        /// </summary>
        /// <param name="stream">Stream of the attribute file to save to.</param>
        public void SaveToStream(Stream stream)
        {
            this.SaveToStream(stream, this.CurrentVersion);
        }

        /// <summary>
        /// Saves a hex IO9000 settings file of the current version represented
        /// by this object.
        /// <exception cref="ArgumentNullException">If the file name is null.</exception>
        /// <exception cref="Win32Exception">If there was an IO error.</exception>
        /// <exception cref="System.InvalidOperationException">If the file version is
        /// not supported or file data is malformed.</exception>
        /// </summary>
        /// <param name="fileName">The file name to save as.</param>
        /// <param name="version">The version of file format to perform the save.</param>
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // The settings are encoded in memory first, so an encoding failure leaves an
                // existing file untouched. Create then truncates it before writing.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    this.SaveToStream(memoryStream, version);
                    using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        memoryStream.WriteTo(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(string.Format(
                    "Error saving the IO9000 settings to file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Saves the attribute file to the provided System.IO.Stream object
        /// for access in this object.
        /// <exception cref="ArgumentNullException">If the stream object is null.</exception>
        /// <exception cref="ArgumentException">If the is a problem with the stream
        /// object, i.e., the stream is at an improper position, the stream is empty,
        /// the stream does not support writing, or the stream has been closed.</exception>
        /// <exception cref="ObjectDisposedException">If the method is called after disposal.</exception>
        /// <exception cref="System.InvalidOperationException">If the hex file version is
        /// not supported or file data is malformed.</exception>
        /// </summary>
        /// <param name="stream">Stream of the attribute file to save to.</param>
        /// <param name="version">The version of file format to perform the save.</param>
        public void SaveToStream(Stream stream, byte version)
        {
            try
            {
                if (version == 1) // V1 file layout
                {
                    this.SaveToStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format(
                        "IO9000 settings version '{0}' not supported.", version));
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                {
                    throw;
                }
                else
                {
                    throw new InvalidOperationException(
                        "Error saving the IO9000 settings to stream.", ex);
                }
            }
        }
        #endregion Public Functions

        #region Private Functions
        /// <summary>
        /// Loads file format version 1 data from a stream.
        /// <exception cref="ArgumentNullException">If the stream object is null.</exception>
        /// <exception cref="ArgumentException">If the is a problem with the stream
        /// object, i.e., the stream is at an improper position, the stream is empty,
        /// the stream does not support writing, or the stream has been closed.</exception>
        /// </summary>
        /// <exception cref="ObjectDisposedException">If the method is called after disposal.</exception>
        /// <exception cref="System.InvalidOperationException">If there is a tool error or
        /// file data is malformed.</exception>
        /// </summary>
        /// <param name="stream">Stream of the attribute file to load.</param>
        private void LoadFromStreamVersion1(Stream stream)
        {
            // A version 1 record is 45 bytes: a 14 byte header (Version1HeaderSize) followed by a
            // 31 byte body (Version1BodySize). The read count is not checked, so a short stream
            // leaves the tail zero and the checks below reject it.
            byte[] rawData = new byte[Version1HeaderSize + Version1BodySize];
            stream.Read(rawData, 0, rawData.Length);

            // The header CRC at bytes 12-13 covers bytes 0-11, so it also covers the body CRC at
            // bytes 10-11. The calculated value is byte-reversed before it is compared, which
            // matches how SaveToStreamVersion1 caches it.
            this._headerCrc = BitConverter.ToUInt16(rawData, 12);
            if (this._headerCrc != Utility.ReverseBytes(ModbusChecksum.CalculateCrc(rawData, 0, 12)))
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }
            // The body CRC is checked only after the header CRC, so a body CRC field that has been
            // altered is already caught by the header check.
            this._bodyCrc = BitConverter.ToUInt16(rawData, 10);
            // The body runs from offset 14 for 31 bytes and ends at byte 44, the last byte of the
            // buffer.
            if (this._bodyCrc != Utility.ReverseBytes(ModbusChecksum.CalculateCrc(rawData, Version1HeaderSize, Version1BodySize)))
            {
                throw new InvalidOperationException("File body CRC mismatch.");
            }

            this.FileNumber = rawData[0];
            // Version 1 records must carry file number 0x17. Clear sets 0x1B, so a freshly cleared
            // object holds a value that differs from anything that loads successfully.
            if (this.FileNumber != 0x17)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            // The manufacturer ID is two bytes at offsets 1-2, read in BitConverter's byte order.
            this.ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(rawData, 1);
            if (this.ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            this._version = rawData[5];
            if (this._version != 1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }
            // The body size must be exactly 31. A different value means a layout this loader
            // cannot place fields in.
            if (BitConverter.ToUInt32(rawData, 6) != Version1BodySize)
            {
                throw new InvalidOperationException("File body size mismatch.");
            }
            this._manufacturingTime =
                Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(rawData, 14));
            // The model byte is cast without a range check, so unknown values load as undefined
            // enum members.
            this._modelType = (Enumerations.IO9000ModelType)rawData[18];
            StringBuilder serialNumber = new StringBuilder();
            // The serial number is built as 12 uppercase hex digits from bytes 24 down to 19. For
            // example, bytes 19-24 = 01 02 03 04 05 06 give "060504030201".
            for (int i = 5; i >= 0; i--)
            {
                serialNumber.Append(rawData[19 + i].ToString("X2"));
            }
            this._serialNumber = serialNumber.ToString();
            this._inputACountsAdc4mA = BitConverter.ToUInt16(rawData, 25);
            this._inputACountsAdc20mA = BitConverter.ToUInt16(rawData, 27);
            this._inputBCountsAdc4mA = BitConverter.ToUInt16(rawData, 29);
            this._inputBCountsAdc20mA = BitConverter.ToUInt16(rawData, 31);
            this._outputACountsDac4mA = BitConverter.ToUInt16(rawData, 33);
            this._outputACountsDac20mA = BitConverter.ToUInt16(rawData, 35);
            this._outputBCountsDac4mA = BitConverter.ToUInt16(rawData, 37);
            this._outputBCountsDac20mA = BitConverter.ToUInt16(rawData, 39);
            this._outputCCountsDac4mA = BitConverter.ToUInt16(rawData, 41);
            this._outputCCountsDac20mA = BitConverter.ToUInt16(rawData, 43);
        }

        /// <summary>
        /// Saves this object's data into a System.IO.Stream in file format
        /// version 1.
        /// <exception cref="ArgumentNullException">If the stream object is null.</exception>
        /// <exception cref="ArgumentException">If the is a problem with the stream
        /// object, i.e., the stream is at an improper position, the stream is empty,
        /// the stream does not support writing, or the stream has been closed.</exception>
        /// </summary>
        /// <exception cref="ObjectDisposedException">If the method is called after disposal.</exception>
        /// <exception cref="System.InvalidOperationException">If there is a tool error or
        /// file data is malformed.</exception>
        /// </summary>
        /// <param name="stream">Destination stream to write an IO9000 settings file.</param>
        private void SaveToStreamVersion1(Stream stream)
        {
            byte[] rawData = new byte[Version1HeaderSize + Version1BodySize];

            #region Request Header
            // Saving always stamps the version 1 file number, manufacturer and version, whatever
            // values Clear or a load left in these fields.
            this.FileNumber = 0x17;
            this.ManufacturerId = ManufacturerIdType.Garlavia;
            this._version = (byte)1;

            rawData[0] = this.FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)this.ManufacturerId), 0, rawData, 1, 2);
            // Bytes 3-4 are always written as zero. The loader does not check them.
            Array.Copy(BitConverter.GetBytes((ushort)0), 0, rawData, 3, 2);
            rawData[5] = this._version;
            // The body length field (bytes 6-9) must equal Version1BodySize. The loader rejects
            // any record where it does not.
            Array.Copy(BitConverter.GetBytes((uint)Version1BodySize), 0, rawData, 6, 4);
            // The manufacturing time is stored as a 32-bit count of seconds from Y2KTime, in
            // BitConverter's byte order, like every other multi-byte field here.
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(this._manufacturingTime)), 0,
                rawData, 14, 4);

            rawData[18] = (byte)this._modelType;
            // Character pair i of the serial string goes to byte 24-i, so "0A0B0C0D0E0F" puts 0x0A
            // at byte 24, where the loader starts. A pair that is missing because the string is
            // short becomes 0. A pair that is not hex makes byte.Parse throw, and SaveToStream
            // wraps that error.
            for (int i = 5; i >= 0; i--)
            {
                string twoDigits;
                try
                {
                    twoDigits = string.Format("{0}",
                        this._serialNumber.Substring(i * 2, 2));
                }
                catch
                {
                    // Substring throws when the string has fewer than i*2+2 characters, or when it
                    // is null. In that case the byte is written as zero.
                    twoDigits = "0";
                }
                rawData[24 - i] = byte.Parse(twoDigits, NumberStyles.HexNumber);
            }
            Array.Copy(BitConverter.GetBytes(this.InputACountsAdc4mA), 0, rawData, 25, 2);
            Array.Copy(BitConverter.GetBytes(this.InputACountsAdc20mA), 0, rawData, 27, 2);
            Array.Copy(BitConverter.GetBytes(this.InputBCountsAdc4mA), 0, rawData, 29, 2);
            Array.Copy(BitConverter.GetBytes(this.InputBCountsAdc20mA), 0, rawData, 31, 2);
            Array.Copy(BitConverter.GetBytes(this.OutputACountsDac4mA), 0, rawData, 33, 2);
            Array.Copy(BitConverter.GetBytes(this.OutputACountsDac20mA), 0, rawData, 35, 2);
            Array.Copy(BitConverter.GetBytes(this.OutputBCountsDac4mA), 0, rawData, 37, 2);
            Array.Copy(BitConverter.GetBytes(this.OutputBCountsDac20mA), 0, rawData, 39, 2);
            Array.Copy(BitConverter.GetBytes(this.OutputCCountsDac4mA), 0, rawData, 41, 2);
            Array.Copy(BitConverter.GetBytes(this.OutputCCountsDac20mA), 0, rawData, 43, 2);

            // The body CRC is computed only after every body byte (14-44) has been filled. Any
            // field written after this line would not be covered by the checksum.
            this._bodyCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(rawData, Version1HeaderSize, Version1BodySize));
            Array.Copy(BitConverter.GetBytes(this._bodyCrc.Value), 0, rawData, 10, 2);
            // This must follow the copy of the body CRC into bytes 10-11, because the header CRC
            // covers bytes 0-11. Computing it earlier would seal a header that still holds a zero
            // body CRC.
            this._headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(rawData, 0, 12));
            Array.Copy(BitConverter.GetBytes(this._headerCrc.Value), 0, rawData, 12, 2);
            #endregion Request Header

            // The stream receives the 45 byte record plus one trailing zero byte, 46 bytes in all.
            // The loader reads only the first 45.
            stream.Write(rawData, 0, rawData.Length);
            stream.WriteByte(0);
        }
        #endregion Private Functions
    }
}
