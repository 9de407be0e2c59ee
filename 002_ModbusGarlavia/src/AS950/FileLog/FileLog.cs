using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// An AS950 data-log file: a 14-byte header followed by a body made of even-padded records. The
    /// header CRCs are worked out by doing a dry-run save.
    /// </summary>
    public class FileLog : IFileLog
    {
        private byte _version;

        private ushort? _bodyCrc;
        private ushort? _headerCrc;

        private readonly List<IFileLogRecord> _records = new List<IFileLogRecord>();

        public FileLog()
        {
            // The constructor raises no change event, because no handler can be attached yet.
            Clear(false);
        }

        #region Headers

        // fixed size 14 byte header
        private const int Version1HeaderSize = 14; // 1+2+2+1+4+2+2 = 14 bytes

        /*
				1 byte - (BYTE): File Number = 0x23 (35)
				2 bytes - (WORD): Manufacturer ID
				2 bytes - (WORD): Instrument ID
				1 byte - (BYTE): File Header Version (0x01)
				4 bytes - (DWORD): Length of Log Body (in bytes)
				2 bytes - (WORD): CRC-16 of Log Body
				2 bytes - (WORD): CRC-16 of Log Header (first 12 bytes of the header is computed)
				Log Body:
					One or more Records
				Each Record:
					2 bytes - (WORD): Start of Record Indicator = 0xAAAA
					4 bytes - (DWORD): Timestamp in seconds since January 1, 2000
					1 byte - (BYTE): Record Type (see definition below)
					1 byte - (BYTE): Data Source (see definition below)
					2 bytes - (WORD): Length of the data field (in bytes)
					2 bytes - (WORD): CRC-16 of the data field (computed starting from the Timestamp)
					2 bytes - (WORD): CRC-16 of the record header (first 12 bytes of the header is computed starting from the Start of Record Header)
					x bytes - optional data field
					x bytes - optional padding if length of data field is odd
		*/

        #endregion

        #region · Properties ·

        public byte CurrentVersion
        {
            get { return 1; }
        }

        // file-related properties
        public byte FileNumber { get; private set; }
        public ManufacturerIdType ManufacturerId { get; private set; }
        public InstrumentIdType InstrumentId { get; private set; }
        public byte Version
        {
            get { return _version; }
            // Changing the version drops the cached body CRC so it is worked out again on the next
            // read. The header CRC covers it, so it is worked out again too.
            set
            {
                _version = value;
                _bodyCrc = null;
                DoDataChanged("Version");
            }
        }
        public ushort BodyCrc
        {
            get
            {
                // The CRC is reset to 0 first, so if the dry-run save fails the getter returns 0
                // and does not throw.
                if (!_bodyCrc.HasValue)
                {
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

                return (_bodyCrc.Value);
            }
        }
        public ushort HeaderCrc
        {
            get
            {
                // Same lazy pattern as BodyCrc: a dry-run save fills in the cache, and 0 is
                // returned if that save fails.
                if (!_headerCrc.HasValue || !_bodyCrc.HasValue)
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

                return (_headerCrc.Value);
            }
        }

        public IList<IFileLogRecord> Records
        {
            // Callers get a read-only wrapper; records can only change through this class.
            get { return (_records.AsReadOnly()); }
        }

        #endregion · Properties ·

        #region · Events ·

        public event EventHandler<DataChangedEventArgs> OnDataChanged;

        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
            {
                OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        #endregion · Events ·

        #region · Methods ·

        public void Clear()
        {
            Clear(true);
        }

        private void Clear(bool callDataChangedEvent)
        {
            // Header fields go back to the only values that LoadFromStreamVersion1 accepts, so a
            // cleared log can always be saved and loaded again.
            _records.Clear();

            // file header properties have default values
            FileNumber = 0x23;
            ManufacturerId = ManufacturerIdType.Garlavia;
            InstrumentId = InstrumentIdType.AS950;
            _version = CurrentVersion;
            _bodyCrc = null;
            _headerCrc = null;

            if (callDataChangedEvent)
            {
                DoDataChanged("");
            }
        }

        /// <summary>
        /// Saves to a discarded memory stream only to refresh _bodyCrc and _headerCrc as side
        /// effects of the save.
        /// </summary>
        private void FinalizeFile()
        {
            using (var ms = new MemoryStream())
            {
                SaveToStream(ms, Version);
            }
        }

        public void LoadFromFile(string fileName)
        {
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    LoadFromStream(fs);
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format("Error loading file log from file: '{0}'.", fileName), e);
            }
        }

        public void LoadFromStream(Stream stream)
        {
            try
            {
                // Clearing first means a failed load leaves an empty log, not a partly mixed one.
                Clear(false);

                // scan for log header
                long pos = stream.Position;

                // version is at 5 bytes into header
                int version;
                try
                {
                    // The version byte is peeked at offset 5 of the header, then the stream is put
                    // back to pos so the versioned loader reads the whole header. The stream must
                    // support seeking.
                    if (stream.Seek(5, SeekOrigin.Current) != pos + 5)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                    version = stream.ReadByte();
                    if (stream.Seek(pos, SeekOrigin.Begin) != pos)
                    {
                        throw new InvalidOperationException("Error moving stream position.");
                    }
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException("Could not read the file log version.", e);
                }

                // ReadByte returns -1 at end of stream, which is reported as an unsupported
                // version.
                if (version == 1)
                {
                    LoadFromStreamVersion1(stream);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("File log version '{0}' is not supported.", version));
                }

                DoDataChanged("");
            }
            catch (Exception e)
            {
                if (e is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Could not load data from stream.", e);
            }
        }

        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, CurrentVersion);
        }

        public void SaveToStream(Stream stream)
        {
            SaveToStream(stream, CurrentVersion);
        }

        public void SaveToFile(string fileName, byte version)
        {
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    SaveToStream(fs, version);
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format("Error saving the file log to file: '{0}'.", fileName), e);
            }
        }

        public void SaveToStream(Stream stream, byte version)
        {
            try
            {
                switch (version)
                {
                    case 1:
                        SaveToStreamVersion1(stream);
                        break;
                    default:
                        throw new InvalidOperationException(String.Format("File log version '{0}' not supported.", version));
                }
            }
            catch (Exception e)
            {
                if (e is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Error saving the file log to stream.", e);
            }
        }

        // read the file log
        private void LoadFromStreamVersion1(Stream stream)
        {
            // local vars
            // temp header buffer
            var headerBuffer = new byte[Version1HeaderSize];
            // The number of bytes read is not checked; a short stream leaves zeros, which then
            // fail the CRC or file-number checks.
            stream.Read(headerBuffer, 0, Version1HeaderSize);
            // header crc, calculated
            _headerCrc = BitConverter.ToUInt16(headerBuffer, 12);
            // The calculated header CRC is byte-swapped before comparing, to match the byte order
            // the writer uses, as a save caches it.
            ushort crc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBuffer, 0, 12));
            // temp var to store log body length
            uint bodyLen;
            // end of body
            long bodyEnd;

            // The CRC is checked before any field is trusted, so a corrupt header is rejected
            // before its length is used.
            if ((_headerCrc ?? -1) != crc)
            {
                throw new InvalidOperationException("File header CRC mismatch.");
            }

            FileNumber = (headerBuffer[0]);
            ManufacturerId = ((ManufacturerIdType)BitConverter.ToUInt16(headerBuffer, 1));
            InstrumentId = ((InstrumentIdType)BitConverter.ToUInt16(headerBuffer, 3));
            _version = (headerBuffer[5]);
            bodyLen = (BitConverter.ToUInt32(headerBuffer, 6));
            // The body CRC is stored but never checked against the body here; each record is
            // checked only by its own CRCs.
            _bodyCrc = BitConverter.ToUInt16(headerBuffer, 10);

            if (FileNumber != 0x23)
            {
                throw new InvalidOperationException("File number mismatch.");
            }
            if (ManufacturerId != ManufacturerIdType.Garlavia)
            {
                throw new InvalidOperationException("Manufacturer mismatch.");
            }
            if (InstrumentId != InstrumentIdType.AS950)
            {
                throw new InvalidOperationException("Device mismatch.");
            }
            if (_version != 1)
            {
                throw new InvalidOperationException("File version mismatch.");
            }

            // save end of body
            bodyEnd = stream.Position + bodyLen;

            // The body is scanned for the 0xAAAA marker one byte at a time, so garbage or a
            // damaged record is skipped and does not stop the load.
            try
            {
                var tmp = new byte[2];
                while (stream.Position < bodyEnd)
                {
                    long startOfRecord = stream.Position;
                    if (stream.Read(tmp, 0, 2) != 2)
                    {
                        break;
                    }

                    if (BitConverter.ToUInt16(tmp, 0) != 0xAAAA)
                    {
                        // On a marker miss, step back one byte so the next try starts one byte
                        // later than this one.
                        if (stream.Seek(-1, SeekOrigin.Current) == startOfRecord + 1)
                        {
                            continue;
                        }
                        break;
                    }

                    // Rewind onto the marker, because FileLogRecord.LoadFromStream reads and
                    // checks the marker itself.
                    if (stream.Seek(-2, SeekOrigin.Current) != startOfRecord)
                    {
                        break;
                    }

                    // load
                    try
                    {
                        var fr = new FileLogRecord();
                        fr.LoadFromStream(stream);
                        _records.Add(fr);
                    }
                    catch
                    {
                        // A failed record has already put the stream back at its start; move one
                        // byte past it to resync on the next marker.
                        if (stream.Seek(startOfRecord + 1, SeekOrigin.Begin) != startOfRecord + 1)
                        {
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Always leave the stream at the end of the body as stated in the header, even
                // after an early break or an exception.
                stream.Position = bodyEnd;
            }
        }

        // write the file log
        private void SaveToStreamVersion1(Stream stream)
        {
            // local vars
            // start of the header in the stream
            long startOfHeader = stream.Position;

            // update header in the file each time to account
            // for body changes
            _version = 0x01;
            FileNumber = 0x23;
            // The body CRC field is always written as 0xFFFF and not computed; BodyCrc reports
            // this value after any save.
            _bodyCrc = 0xFFFF;

            var headerBuffer = new byte[Version1HeaderSize];

            // b. 1 byte - (BYTE): File Number = 0x23 (35)
            headerBuffer[0] = FileNumber;

            // c. 2 bytes - (WORD): Manufacturer ID
            Array.Copy(BitConverter.GetBytes((ushort)ManufacturerId), 0, headerBuffer, 1, 2);

            // d. 2 bytes - (WORD): Instrument ID
            Array.Copy(BitConverter.GetBytes((ushort)InstrumentId), 0, headerBuffer, 3, 2);

            // e. 1 byte - (BYTE): File Header Version (0x01)
            headerBuffer[5] = _version;

            // g. 2 bytes - (WORD): CRC-16 of Log Body
            Array.Copy(BitConverter.GetBytes((ushort)_bodyCrc), 0, headerBuffer, 10, 2);

            // write it to file but not the file length or header crc; will be updated at the end of method
            stream.Write(headerBuffer, 0, Version1HeaderSize);

            // write the records
            foreach (IFileLogRecord rec in _records)
            {
                ((FileLogRecord)rec).SaveToStream(stream);
            }

            // final stream position
            // minus startOfHeader, minus header size
            long bodyEndPosition = stream.Position;

            // f. 4 bytes - (DWORD): Length of Log Body (in bytes)
            Array.Copy(BitConverter.GetBytes((uint) (bodyEndPosition - (startOfHeader + Version1HeaderSize))), 0,
                       headerBuffer, 6, 4);

            // also, pad limit END of file to even byte if length is odd //
            if ((bodyEndPosition - startOfHeader)%2 != 0)
            {
                // The padding byte is added after the length has been stored, so it is not counted
                // in the body length.
                stream.WriteByte(0);
                bodyEndPosition += 1;
            }

            // h. 2 bytes - (WORD): CRC-16 of Log Header (first 12 bytes of the header is computed) after end of body and even limiter
            _headerCrc = Utility.ReverseBytes(ModbusChecksum.CalculateCrc(headerBuffer, 0, 12));

            // The header CRC is computed after the length field has been filled in, because it
            // covers bytes 0 to 11, which include the length.
            Array.Copy(BitConverter.GetBytes((ushort)_headerCrc), 0, headerBuffer, 12, 2);

            // write the buffer to update heade
            stream.Position = startOfHeader;
            // Rewriting the header in place needs a seekable stream; the position then goes back
            // to the end so writing can continue.
            stream.Write(headerBuffer, 0, Version1HeaderSize);

            // revert position to end of file
            stream.Position = bodyEndPosition;
        }

        #endregion · Methods ·
    }
}
