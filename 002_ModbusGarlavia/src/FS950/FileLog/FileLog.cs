namespace Modbus.Garlavia.FS950.FileLog
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Modbus.Garlavia.FS950.Enumerations;

    /// <summary>
    /// File Log.
    /// </summary>
    public class FileLog : IFileLog
    {
        #region Constants and Fields

        /// <summary>
        /// Current version of the file format.
        /// </summary>
        private byte _version;

        /// <summary>
        /// Body checksum field.
        /// </summary>
        private ushort? _bodyCrc;

        /// <summary>
        /// Header checksum field.
        /// </summary>
        private ushort? _headerCrc;

        /// <summary>
        /// Records in the file log.
        /// </summary>
        private readonly List<IFileLogRecord> _records = new List<IFileLogRecord>();

        /// <summary>
        /// Header size for version 1 files.
        /// </summary>
        private const int Version1HeaderSize = 14;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FileLog"/> class.
        /// </summary>
        public FileLog()
        {
            this.Clear(false);
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Event for the data changed event.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the current version of the file format.
        /// </summary>
        public byte CurrentVersion
        {
            get
            {
                // Only version 1 can be loaded or saved, so this is also the default version that
                // Clear sets.
                return 1;
            }
        }

        /// <summary>
        /// Gets the file number
        /// </summary>
        public byte FileNumber { get; private set; }

        /// <summary>
        /// Gets the manufacturer ID of the device that created the log.
        /// </summary>
        public ManufacturerIdType ManufacturerId { get; private set; }

        /// <summary>
        /// Gets the instrument id of the device that created the log.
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
                // Only the body checksum is dropped here, so it is recomputed on next read; the
                // header checksum covers it and is recomputed with it.
                this._bodyCrc = null;
                this.DoDataChanged("Version");
            }
        }

        /// <summary>
        /// Gets the body checksum
        /// </summary>
        public ushort BodyCrc
        {
            get
            {
                if(!this._bodyCrc.HasValue)
                {
                    // Set to zero before saving so a failed save leaves zero instead of null, and
                    // the getter still returns a value.
                    this._bodyCrc = 0;
                    try
                    {
                        this.FinalizeFile();
                    }
                    catch
                    {
                        this._bodyCrc = 0;
                        this._headerCrc = 0;
                    }
                }
                return this._bodyCrc.Value;
            }
        }

        /// <summary>
        /// Gets the header checksum
        /// </summary>
        public ushort HeaderCrc
        {
            get 
            {
                if(!this._headerCrc.HasValue || !this._bodyCrc.HasValue)
                {
                    this._headerCrc = 0;
                    try
                    {
                        this.FinalizeFile();
                    }
                    catch
                    {
                        this._headerCrc = 0;
                    }
                }
                return this._headerCrc.Value;
            }
        }

        /// <summary>
        /// Gets the records.
        /// </summary>
        public IList<IFileLogRecord> Records
        {
            get
            {
                // Callers get a read-only view, so records can only change through loading or
                // clearing.
                return this._records.AsReadOnly();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Indicates that the data for the file log has changed.
        /// </summary>
        /// <remarks>
        /// The OnDataChanged event is sent with an empty string for the 
        /// data name when all the data of the file log changed.
        /// </remarks>
        /// <param name="dataName">Name of the data that changed.</param>
        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
            {
                OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        /// <summary>
        /// Clears out all the Dat in the File Log.
        /// </summary>
        public void Clear()
        {
            this.Clear(true);
        }

        /// <summary>
        /// Clears all of the data and optionally raises the OnDataChanged event.
        /// </summary>
        /// <param name="callDataChangedEvent">A value indicating whether or not to call the OnDataChanged event</param>
        private void Clear(bool callDataChangedEvent)
        {
            // Restores the fixed identity this format requires: file number 28, this manufacturer
            // and this instrument.
            this._records.Clear();
            this.FileNumber = 28;
            this.ManufacturerId = ManufacturerIdType.Garlavia;
            this.InstrumentId = InstrumentIdType.FS950;
            this._version = this.CurrentVersion;
            this._bodyCrc = null;
            this._headerCrc = null;

            if(callDataChangedEvent)
            {
                this.DoDataChanged(string.Empty);
            }
        }

        /// <summary>
        /// Calculates the checksums and saves them in the properties.
        /// </summary>
        private void FinalizeFile()
        {
            using(var stream = new MemoryStream())
            {
                // The bytes written are discarded; only the checksums SaveToStream caches are
                // kept.
                this.SaveToStream(stream, this.Version);
            }
        }

        /// <summary>
        /// Loads the File Log Data from a file.
        /// </summary>
        /// <param name="fileName">Name of the source file.</param>
        public void LoadFromFile(string fileName)
        {
            try
            {
                using(var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    this.LoadFromStream(fileStream);
                }
            }
            catch(Exception ex)
            {
                // Every failure, including open errors, reaches the caller as
                // InvalidOperationException with the file name.
                throw new InvalidOperationException(string.Format("Error loading file log from file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Loads the data from a stream.
        /// </summary>
        /// <param name="stream">The source stream.</param>
        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Any previous contents are dropped before the version is known, so a failed load
                // leaves the log cleared.
                this.Clear(false);

                // First we need to figure out what version to use
                var initialPosition = stream.Position;

                // The version byte sits at offset 5 of the header, after the file number,
                // manufacturer and instrument fields.
                int version;
                try
                {
                    // The stream must be seekable; the version is peeked and the position restored
                    // so the version loader reads the header from its start.
                    if(stream.Seek(5, SeekOrigin.Current) != (initialPosition + 5))
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }

                    // ReadByte returns -1 at end of stream, which then fails as an unsupported
                    // version.
                    version = stream.ReadByte();

                    if(stream.Seek(initialPosition, SeekOrigin.Begin) != initialPosition)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                }
                catch(Exception ex)
                {
                    throw new InvalidOperationException("Could not read the file log version.", ex);
                }

                if(version == 1)
                {
                    this.LoadFromStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("File log version '{0}' is not supported.", version));
                }

                this.DoDataChanged(string.Empty);
            }
            catch(Exception ex)
            {
                // InvalidOperationException already carries a useful message, so it passes
                // through; other errors are wrapped.
                if(ex is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Could not load data from stream.", ex);
            }
        }

        /// <summary>
        /// Saves the data to a file using the current version.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void SaveToFile(string fileName)
        {
            this.SaveToFile(fileName, this.CurrentVersion);
        }

        /// <summary>
        /// Saves the data to a stream using the current version.
        /// </summary>
        /// <param name="stream">The stream to save the log to.</param>
        public void SaveToStream(Stream stream)
        {
            this.SaveToStream(stream, this.CurrentVersion);
        }

        /// <summary>
        /// Saves the data to a file using the version specified.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="version">The version to write.</param>
        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                // The log is encoded in memory first, so an encoding failure leaves an existing
                // file untouched. FileMode.Create then truncates it before writing.
                using(var memoryStream = new MemoryStream())
                {
                    this.SaveToStream(memoryStream, version);
                    using(var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        memoryStream.WriteTo(fileStream);
                    }
                }
            }
            catch(Exception ex)
            {
                throw new InvalidOperationException(string.Format("Error saving the file log to file: '{0}'.", fileName), ex);
            }
        }

        /// <summary>
        /// Saves the data to a stream using the version specified.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="version">The version.</param>
        /// <exception cref="InvalidOperationException"><c>InvalidOperationException</c>.</exception>
        public void SaveToStream(Stream stream, byte version)
        {
            try
            {
                if(version == 1)
                {
                    this.SaveToStreamVersion1(stream);
                }
                else
                {
                    // Only version 1 can be written.
                    throw new InvalidOperationException(string.Format("File log version '{0}' not supported.", version));
                }
            }
            catch(Exception ex)
            {
                if(ex is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Error saving the file log to stream.", ex);
            }
        }

        /// <summary>
        /// Gets the file body.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>Main file body.</returns>
        public static IFileLogRecord GetFileBody(Stream stream)
        {
            // Reads a single record at the current stream position, not a whole file with its file
            // header.
            var result = new FileLogRecord();
            result.LoadFromStream(stream);

            return result;
        }

        /// <summary>
        /// Loads the file data from a stream using version 1 format.
        /// </summary>
        /// <param name="stream">The stream.</param>
        private void LoadFromStreamVersion1(Stream stream)
        {
            // Read the header from the file.
            byte[] buffer = new byte[FileLog.Version1HeaderSize];

            // The header is 14 bytes: file number (0), manufacturer (1-2), instrument (3-4),
            // version (5), body length (6-9), body checksum (10-11), header checksum (12-13).
            stream.Read(buffer, 0, FileLog.Version1HeaderSize);

            //Header Crc
            this._headerCrc = BitConverter.ToUInt16(buffer, 12);
            // The checksum covers the first 12 bytes only. The computed value is byte-swapped to
            // compare it with the stored one.
            ushort headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 12));
            if(this._headerCrc != headerCrc)
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            // Identity fields are checked after the checksum passes, so a corrupt header is
            // reported as a checksum mismatch first.
            this.FileNumber = buffer[0];
            this.ManufacturerId = (ManufacturerIdType)BitConverter.ToUInt16(buffer, 1);
            this.InstrumentId = (InstrumentIdType)BitConverter.ToUInt16(buffer, 3);
            this._version = buffer[5];

            // File Size/Length
            var length = BitConverter.ToUInt32(buffer, 6);

            // The stored body checksum is kept but never compared with the body.
            this._bodyCrc = BitConverter.ToUInt16(buffer, 10);

            if(this.FileNumber != 28)
            {
                throw new InvalidOperationException("File number mismatch.");
            }

            if(this.ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }

            if(this.InstrumentId != InstrumentIdType.FS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }

            if(this._version != 1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // Set the endpoint of what we are going to read.
            var end = stream.Position + length;

            try
            {
                var buffer2 = new byte[2];

                // Scans for the 0xAAAA record marker one byte at a time, so bytes that are not a
                // record, such as padding, are skipped.
                while(stream.Position < end)
                {
                    var position = stream.Position;
                    if(stream.Read(buffer2, 0, 2) != 2)
                    {
                        // A short read means the stream ended before the declared length.
                        break;
                    }

                    if(BitConverter.ToUInt16(buffer2, 0) != 0xAAAA)
                    {
                        // Move over a byte and try again
                        if(stream.Seek(-1, SeekOrigin.Current) != (position + 1))
                        {
                            break;
                        }

                        continue;
                    }

                    // We have found a record header
                    if(stream.Seek(-2, SeekOrigin.Current) != position)
                    {
                        break;
                    }

                    try
                    {
                        var record = new FileLogRecord();

                        record.LoadFromStream(stream);
                        this._records.Add(record);
                    }
                    catch
                    {
                        if(stream.Seek(position + 1, SeekOrigin.Begin) != (position + 1))
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Always ends exactly at the declared body end, even if the scan stopped early or
                // overran it.
                stream.Position = end;
            }
        }

        /// <summary>
        /// Saves the file data to a stream using version 1 format.
        /// </summary>
        /// <param name="stream">
        /// The stream to save the log to.
        /// </param>
        private void SaveToStreamVersion1(Stream stream)
        {
            var initialPosition = stream.Position;

            // Saving always writes version 1 and file number 28, whatever the fields held before.
            this._version = 1;
            this.FileNumber = 28;

            // Create an empty header
            this._bodyCrc = 0xFFFF;
            var headerBuffer = new byte[FileLog.Version1HeaderSize];

            headerBuffer[0] = this.FileNumber;
            Array.Copy(BitConverter.GetBytes((ushort)this.ManufacturerId), 0, headerBuffer, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)this.InstrumentId), 0, headerBuffer, 3, 2);
            headerBuffer[5] = this._version;
            Array.Copy(BitConverter.GetBytes(this._bodyCrc.Value), 0, headerBuffer, 10, 2);

            // A placeholder header is written first so the body starts at the right offset; length
            // and checksum are filled in afterwards.
            stream.Write(headerBuffer, 0, FileLog.Version1HeaderSize);

            // Write the body out now
            foreach(FileLogRecord record in this._records)
            {
                record.SaveToStream(stream);
            }

            // Now we need to write out the header for real
            var endPosition = stream.Position;
            // The length counts only the record bytes after the header, and is taken before the
            // padding byte below. Example: header at 0 and stream ending at 114 gives a length of
            // 100.
            Array.Copy(BitConverter.GetBytes((uint)(endPosition - (initialPosition + FileLog.Version1HeaderSize))), 0, headerBuffer, 6, 4);

            // Pads the whole file to an even size; the padding byte is outside the recorded
            // length.
            if((endPosition - initialPosition) % 2 != 0)
            {
                stream.WriteByte(0);
                endPosition++;
            }

            // The checksum is stored byte-swapped, matching the reversal done when loading.
            this._headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBuffer, 0, 12));
            Array.Copy(BitConverter.GetBytes(this._headerCrc.Value), 0, headerBuffer, 12, 2);

            // Requires a seekable stream, to go back and overwrite the placeholder header.
            stream.Position = initialPosition;
            stream.Write(headerBuffer, 0, FileLog.Version1HeaderSize);

            // Leaves the stream after the padding so the caller can keep writing.
            stream.Position = endPosition;
        }

        #endregion
    }
}
