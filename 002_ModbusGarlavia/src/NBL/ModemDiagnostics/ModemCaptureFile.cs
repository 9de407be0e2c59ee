using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Modbus.Garlavia.NBL.ModemDiagnostics
{
    /// <summary>
    /// Modem Capture file.
    /// </summary>
    public class ModemCaptureFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModemCaptureFile"/> class.
        /// </summary>
        public ModemCaptureFile()
        {
            this.Clear();
        }

        /// <summary>
        /// Gets the modem capture records.
        /// </summary>
        /// <value>
        /// The records.
        /// </value>
        public List<CaptureRecord> Records { get; private set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            var result = new StringBuilder();

            result.AppendLine(string.Format("Number of records: {0}", this.Records.Count));

            return result.ToString();
        }

        /// <summary>
        /// Clears the file object.
        /// </summary>
        protected void Clear()
        {
            // Records is only replaced here, so each LoadFromStream call appends to whatever
            // earlier loads left in the list.
            this.Records = new List<CaptureRecord>();
        }

        /// <summary>
        /// Loads the object data from the specified file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void LoadFromFile(string fileName)
        {
            // A missing file throws FileNotFoundException here, outside the wrapping try in
            // LoadFromStream, so it reaches the caller unwrapped.
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                this.LoadFromStream(stream);
            }
        }

        /// <summary>
        /// Loads the file object from the specifie stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void LoadFromStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            try
            {
                // Disposing the BinaryReader also closes the caller's stream. On .NET Framework
                // 4.0 there is no constructor that leaves it open.
                using (var binaryReader = new BinaryReader(stream))
                {
                    var offset = binaryReader.BaseStream.Position;
                    // Record layout is a 4-byte tick count, a 1-byte source flag, a 1-byte data
                    // length, that many data bytes, then a 2-byte checksum. The loop runs only
                    // while more than those 8 fixed bytes remain past offset.
                    while (offset + sizeof(uint) + sizeof(byte) + 1 + 2 < binaryReader.BaseStream.Length)
                    {
                        // BinaryReader reads this little-endian.
                        var ticks = binaryReader.ReadUInt32();

                        // add check for page erase,ticks value FFFFFFFF
                        if (ticks == 0xFFFFFFFF)
                        {
                            // Reading stops at the first erased slot, and no bytes after it are
                            // examined.
                            break;
                        }
                        
                        var source = binaryReader.ReadBoolean();
                        var length = binaryReader.ReadByte();
                        // At end of stream ReadBytes can return fewer than length bytes. The
                        // following ReadUInt16 then throws EndOfStreamException, which is wrapped
                        // below.
                        var dataBuffer = binaryReader.ReadBytes(length);
                        var readChecksum = binaryReader.ReadUInt16();
                        var size = binaryReader.BaseStream.Position - offset;
                        // Seeking back and re-reading the whole record, checksum included, puts
                        // its raw bytes in messageBuffer. The position ends up just past the
                        // record again. The CRC covers every byte before the checksum, and a
                        // record that fails it is passed over.
                        binaryReader.BaseStream.Seek(offset, SeekOrigin.Begin);
                        var messageBuffer = binaryReader.ReadBytes((int)size);
                        if (ModbusChecksum.CalculateCrc(messageBuffer, (uint)(size - 2)) == readChecksum)
                        {
                            var record = new CaptureRecord(ticks, source, dataBuffer);
                            this.Records.Add(record);
                        }
                        offset = binaryReader.BaseStream.Position;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // Rethrown unchanged so it is not wrapped a second time.
                throw;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Could not read file from stream.", ex);
            }
        }

        /// <summary>
        /// Class that represents a capture record.
        /// </summary>
        public class CaptureRecord
        {
            /// <summary>
            /// Static, so it is shared by every record of every file. The connect state carries
            /// from one record to the next, and across separate loads.
            /// </summary>
            private static bool isConnect;
            /// <summary>
            /// Initializes a new instance of the <see cref="CaptureRecord"/> class.
            /// </summary>
            /// <param name="secondsSinceY2K">
            /// The seconds since y2k.
            /// </param>
            /// <param name="fromModem">
            /// The from modem.
            /// </param>
            /// <param name="data">The data.</param>
            internal CaptureRecord(long secondsSinceY2K, bool fromModem, IEnumerable<byte> data)
            {
                // Example: 86400 gives 2000-01-02 00:00:00 with Kind Unspecified. The largest uint
                // value reaches about the year 2136.
                var y2k = new DateTime(2000, 1, 1);
                this.Timestamp = y2k.AddSeconds(secondsSinceY2K);
                this.FromModem = fromModem;
                this.Data = CaptureRecord.Decrypt(data);
            }

            /// <summary>
            /// Gets the timestamp.
            /// </summary>
            /// <value>The timestamp.</value>
            public DateTime Timestamp { get; }

            /// <summary>
            /// Gets a value indicating whether this CaptureRecord is from modem.
            /// </summary>
            /// <value><c>true</c> if from modem; otherwise, <c>false</c>.</value>
            public bool FromModem { get; }

            /// <summary>
            /// Gets the data.
            /// </summary>
            /// <value>The data.</value>
            public string Data { get; }

            /// <summary>
            /// Decrypts the specified data.
            /// </summary>
            /// <param name="data">The data.</param>
            /// <returns>The decrypted data.</returns>
            private static string Decrypt(IEnumerable<byte> data)
            {
                if (data == null)
                {
                    return string.Empty;
                }

                var decrypted = new StringBuilder();

                foreach (var b in data)
                {
                    // Each byte is XORed with 0x09 and taken directly as a char code 0–255; no
                    // text encoding is applied.
                    decrypted.Append((char)(b ^ 0x09));
                }
                // After a CONNECT record, the following records are shown as lowercase hex pairs,
                // two chars per byte. This lasts until one whose XORed text contains "AT#"
                // (case-sensitive). That record stays text and ends hex mode.
                if (isConnect)
                {
                    if (decrypted.ToString().Contains("AT#"))
                    {
                        isConnect = false;
                    }
                    else
                    {
                        decrypted.Clear();
                        foreach (var b in data)
                        {
                            decrypted.AppendFormat("{0:x2}", b );

                        }
                    }
                }
                // Checked after the hex step, so the record containing CONNECT is itself shown as
                // text. Hex output can never contain "CONNECT" because N, O and T are not hex
                // digits, so hex mode ends only through AT#.
                if (decrypted.ToString().ToUpper().Contains("CONNECT"))
                {
                    isConnect = true;
                }
                
                // Only one break is inserted, after the 200th char. For example, a 150-byte record
                // in hex mode is 300 chars and splits into 200 + 100.
                if (decrypted.Length > 200)
                {

                    decrypted.Insert(200, Environment.NewLine);
                }
                return decrypted.ToString();
            }
        }
    }
}
