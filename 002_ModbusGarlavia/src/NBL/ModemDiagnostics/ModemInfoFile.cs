using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Modbus.Garlavia.NBL.ModemDiagnostics
{
    /// <summary>
    /// Base class for the modem information file.
    /// </summary>
    public class ModemInfoFile : IModemInfoFile
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ModemInfoFile"/> class.
        /// </summary>
        public ModemInfoFile()
        {
            // Leaves the NotDetected and empty defaults until a load succeeds.
            this.Clear();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the modem information template version.
        /// </summary>
        public int ModemInfoTemplateVersion { get; private set; }

        /// <summary>
        /// Gets the modem information file number.
        /// </summary>
        public int ModemInfoFileNumber { get; private set; }

        /// <summary>
        /// Gets the modem manufacturer.
        /// </summary>
        public ModemManufacturerType ModemManufacturer { get; private set; }

        /// <summary>
        /// Gets the type of the modem.
        /// </summary>
        /// <value>
        /// The type of the modem.
        /// </value>
        public eModemType ModemType { get; private set; }

        /// <summary>
        /// Gets the modem firmware version.
        /// </summary>
        public string ModemFirmwareVersion { get; private set; }

        /// <summary>
        /// Gets the modem serial number.
        /// </summary>
        public string ModemSerialNumber { get; private set; }

        /// <summary>
        /// Gets the checksum.
        /// </summary>
        public int? Checksum { get; protected set; }

        #endregion

        #region Public

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            var result = new StringBuilder();

            result.AppendLine(string.Format("ModemInfoTemplateVersion: {0}", this.ModemInfoTemplateVersion));
            result.AppendLine(string.Format("ModemInfoFileNumber: {0}", this.ModemInfoFileNumber));
            result.AppendLine(string.Format("ModemManufacturer: {0}", this.ModemManufacturer));
            result.AppendLine(string.Format("ModemType: {0}", this.ModemType));
            result.AppendLine(string.Format("ModemFirmwareVersion: {0}", this.ModemFirmwareVersion));
            result.AppendLine(string.Format("ModemSerialNumber: {0}", this.ModemSerialNumber));
            result.AppendLine(string.Format("Checksum: {0}", this.Checksum));

            return result.ToString();
        }

        /// <summary>
        /// Clears the file object.
        /// </summary>
        protected void Clear()
        {
            this.ModemInfoTemplateVersion = 0;
            this.ModemInfoFileNumber = 0;
            this.ModemManufacturer = ModemManufacturerType.NotDetected;
            this.ModemType = eModemType.NotDetected;
            this.ModemFirmwareVersion = string.Empty;
            this.ModemSerialNumber = string.Empty;
            // Nothing in this class sets Checksum after loading, so it stays null here.
            this.Checksum = null;
        }

        /// <summary>
        /// Gets the size of the file header.
        /// </summary>
        /// <param name="modemInfoTemplateVersion">The modem information template version.</param>
        /// <returns>The size of the file header.</returns>
        protected static int GetFileHeaderSize(int modemInfoTemplateVersion)
        {
            // 60 = four single-byte fields + 40 firmware bytes + 16 serial bytes. 63 is the same
            // with a 19-byte serial. Keep these in step with the LoadHeaderFromBytesN offsets and
            // the version switch in LoadFromStream.
            switch (modemInfoTemplateVersion)
            {
                case 1:
                case 2:
                    return 60;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
				case 8:
                    return 63;
                default:
                    throw new InvalidOperationException(string.Format("Modem information file version '{0}' not supported.", modemInfoTemplateVersion));
            }
        }

        /// <summary>
        /// Replace all control characters below space ' ' by underscore.
        /// Carriage return and linefeed characters are replaced by spaces.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <returns>Changed string if needed.</returns>
        protected static string ReplaceChars(string source)
        {
            // CR and LF become spaces. Every other char below 0x20, tab included, becomes '_'.
            // Example: "A\r\n\tB" gives "A  _B". A null source throws NullReferenceException.
            return new string((from c in source.Replace('\r', ' ').Replace('\n', ' ') select c < ' ' ? '_' : c).ToArray());
        }

        /// <summary>
        /// Loads the file object from the specifie stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>The loaded modem information file.</returns>
        public static IModemInfoFile LoadFromStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // Try to read and identify the file at first.
            try
            {
                // ReadByte returns -1 at end of stream, which reaches the unsupported-version
                // exception.
                var version = stream.ReadByte();

                // Get the size of the header part of the specific file which contains the size of the file to read.
                var headerSize = GetFileHeaderSize(version);

                // Read the header first with basic check of the modem type and file size
                var data = new byte[headerSize];
                // The version byte has already been consumed, so it is stored at index 0 and the
                // rest of the header is read from offset 1.
                data[0] = (byte)version;

                // Stream.Read may return fewer bytes than requested. Any short read here fails the
                // load, even if more bytes would follow.
                if (stream.Read(data, 1, headerSize - 1) != headerSize - 1)
                {
                    throw new InvalidOperationException("Could not read file header from stream.");
                }

                // Then we can get the modem type and file size.
                eModemType modemType;
                // Every supported version keeps the modem type at byte 3.
                switch (version)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        // The cast is not range-checked; unknown values fall to the default cases
                        // below.
                        modemType = (eModemType)data[3];
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("Modem information file version '{0}' not supported.", version));
                }

                byte[] fullData = null;
                int fileSize;
                // For an unknown modem type the header alone is the whole file, and no checksum is
                // checked.
                switch (modemType)
                {
                    case eModemType.MultiTech_GPRS:
                        fileSize = GprsModemInfoFile.GetFileSize(version);
                        break;
                    case eModemType.MultiTech_Verizon:
                    case eModemType.MultiTech_Sprint:
                        fileSize = CdmaModemInfoFile.GetFileSize(version);
                        break;
                    case eModemType.MultiTech_Dialup:
                        fileSize = DialupModemInfoFile.GetFileSize(version);
                        break;
                    case eModemType.MultiTech_EV3_Verizon:
                        fileSize = Ev3VerizonModemInfoFile.GetFileSize(version);
                        break;
                    case eModemType.MultiTech_H5_GPRS:
                        fileSize = H5GprsModemInfoFile.GetFileSize(version);
                        break;
                    case eModemType.Lat3_ATT:
                        fileSize = Lat3AttModemInfoFile.GetFileSize(version);
                        break;
					case eModemType.Lvw3_Verizon:
						fileSize = Lvw3VerizonModemInfoFile.GetFileSize(version);
						break;
                    default:
                        fileSize = headerSize;
                        fullData = data;
                        break;
                }

                // Read the full file data if its not already in the full data buffer.
                if (fullData == null)
                {
                    // fileSize must be at least headerSize. A smaller value makes Array.Copy throw
                    // ArgumentException, which is wrapped below.
                    fullData = new byte[fileSize];
                    // Copy the already read part.
                    Array.Copy(data, fullData, data.Length);

                    // Read the remaining bytes from the stream.
                    int size = fileSize - headerSize;
                    if (stream.Read(fullData, headerSize, size) != size)
                    {
                        throw new InvalidOperationException("Could not read file data from stream.");
                    }

                    // At the end we need to check the checksum.
                    // The CRC16 is calculated over the whole file minus the CRC16 checksum.
                    var readChecksum = Utility.MakeWord(fullData[fileSize - 1], fullData[fileSize - 2]);
                    // Example for fileSize 100: the CRC covers bytes 0–97 and is stored in bytes
                    // 98–99. The last byte is passed to MakeWord first, the reverse of the
                    // capture-file order.
                    var calculatedChecksum = ModbusChecksum.CalculateCrc(fullData, (uint)(fileSize - 2));
                    if (readChecksum != calculatedChecksum)
                    {
                        throw new InvalidOperationException("File checksum is invalid.");
                    }
                }

                IModemInfoFile file;
                // Keep this switch in step with the size switch above. A type with a load case but
                // no size case gets only the header, with no checksum check. file is typed as the
                // interface, so the casts are needed to reach LoadFromBytes.
                switch (modemType)
                {
                    case eModemType.MultiTech_GPRS:
                        file = new GprsModemInfoFile();
                        ((GprsModemInfoFile)file).LoadFromBytes(fullData);
                        break;
                    case eModemType.MultiTech_Verizon:
                    case eModemType.MultiTech_Sprint:
                        file = new CdmaModemInfoFile();
                        ((CdmaModemInfoFile)file).LoadFromBytes(fullData);
                        break;
                    case eModemType.MultiTech_Dialup:
                        file = new DialupModemInfoFile();
                        ((DialupModemInfoFile)file).LoadFromBytes(fullData);
                        break;
                    case eModemType.MultiTech_EV3_Verizon:
                        file = new Ev3VerizonModemInfoFile();
                        ((Ev3VerizonModemInfoFile)file).LoadFromBytes(fullData);
                        break;
                    case eModemType.MultiTech_H5_GPRS:
                        file = new H5GprsModemInfoFile();
                        ((H5GprsModemInfoFile)file).LoadFromBytes(fullData);
                        break;
                    case eModemType.Lat3_ATT:
                        file = new Lat3AttModemInfoFile();
                        ((Lat3AttModemInfoFile)file).LoadFromBytes(fullData);
                        break;
					case eModemType.Lvw3_Verizon:
						file = new Lvw3VerizonModemInfoFile();
						((Lvw3VerizonModemInfoFile)file).LoadFromBytes(fullData);
						break;
                    default:
                        // Parses only the common header fields.
                        file = new ModemInfoFile();
                        ((ModemInfoFile)file).LoadFromBytes(fullData);
                        break;
                }

                return file;
            }
            catch (InvalidOperationException)
            {
                // Unsupported version, short read and bad checksum pass through unchanged. Other
                // exceptions, such as an out-of-range index, are wrapped. The stream is neither
                // closed nor rewound here; the caller owns it.
                throw;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Could not read file from stream.", ex);
            }
        }

        /// <summary>
        /// Load the file content from the specified data.
        /// </summary>
        /// <param name="data">Data.</param>
        protected virtual void LoadFromBytes(byte[] data)
        {
            // The switch dispatches on data[0] itself, so the version guards in the loaders cannot
            // fail on this path.
            this.ModemInfoTemplateVersion = data[0];
            switch (this.ModemInfoTemplateVersion)
            {
                case 1:
                    this.LoadHeaderFromBytes1(data);
                    break;
                case 2:
                    this.LoadHeaderFromBytes2(data);
                    break;
                case 3:
                    this.LoadHeaderFromBytes3(data);
                    break;
                case 4:
                    this.LoadHeaderFromBytes4(data);
                    break;
                case 5:
                    this.LoadHeaderFromBytes5(data);
                    break;
                case 6:
                    this.LoadHeaderFromBytes6(data);
                    break;
                case 7:
                    this.LoadHeaderFromBytes7(data);
                    break;
                case 8:
                    this.LoadHeaderFromBytes8(data);
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Modem information template version '{0}' not supported.", this.ModemInfoTemplateVersion));
            }

            // Sanitizes after the loader has run. Invalid UTF-8 bytes were already decoded as
            // U+FFFD, which is kept.
            this.ModemFirmwareVersion = ReplaceChars(this.ModemFirmwareVersion);
            this.ModemSerialNumber = ReplaceChars(this.ModemSerialNumber);
        }

        /// <summary>
        /// Loads the header from the specified bytes for version 1.
        /// It contains the following fields:
        /// - Version: 1 Byte
        /// - File Counter: 1 Byte
        /// - Modem Manufacturer: 1 Byte
        /// - Modem Type: 1 Byte
        /// - Firmware Version: 40 Bytes (ASCII, padded with null characters at the end)
        /// - Serial Number: 16 Bytes
        /// </summary>
        /// <param name="data">The data.</param>
        private void LoadHeaderFromBytes1(byte[] data)
        {
            // Only LoadFromBytes calls this, with data[0] already 1, so the guard matters only for
            // some other caller.
            if (data[0] != 1)
            {
                throw new ArgumentException("Data is not version 1.");
            }

            this.ModemInfoFileNumber = data[1];
            this.ModemManufacturer = (ModemManufacturerType)data[2];
            this.ModemType = (eModemType)data[3];
            // Firmware is bytes 4–43 and serial is 44–59, ending at 60, the version 1 header size.
            // TrimEnd strips only trailing nulls; an embedded null later becomes '_', e.g.
            // "1.0\0x\0\0" gives "1.0_x".
            this.ModemFirmwareVersion = Encoding.UTF8.GetString(data, 4, 40).TrimEnd('\0');
            this.ModemSerialNumber = Encoding.UTF8.GetString(data, 44, 16).TrimEnd('\0');
        }

        /// <summary>
        /// Loads the header from the specified bytes for version 2.
        /// </summary>
        /// <param name="data">The data.</param>
        private void LoadHeaderFromBytes2(byte[] data)
        {
            // Version 2 uses the same layout as version 1, with a 16-byte serial and a 60-byte
            // header.
            if (data[0] != 2)
            {
                throw new ArgumentException("Data is not version 2.");
            }

            this.ModemInfoFileNumber = data[1];
            this.ModemManufacturer = (ModemManufacturerType)data[2];
            this.ModemType = (eModemType)data[3];
            this.ModemFirmwareVersion = Encoding.UTF8.GetString(data, 4, 40).TrimEnd('\0');
            this.ModemSerialNumber = Encoding.UTF8.GetString(data, 44, 16).TrimEnd('\0');
        }

        /// <summary>
        /// Loads the header from the specified bytes for version 3.
        /// It contains the following fields:
        /// - Version: 1 Byte
        /// - File Counter: 1 Byte
        /// - Modem Manufacturer: 1 Byte
        /// - Modem Type: 1 Byte
        /// - Firmware Version: 40 Bytes (ASCII, padded with null characters at the end)
        /// - Serial Number: 19 Bytes
        /// </summary>
        /// <param name="data">The data.</param>
        private void LoadHeaderFromBytes3(byte[] data)
        {
            if (data[0] != 3)
            {
                throw new ArgumentException("Data is not version 3.");
            }

            this.ModemInfoFileNumber = data[1];
            this.ModemManufacturer = (ModemManufacturerType)data[2];
            this.ModemType = (eModemType)data[3];
            this.ModemFirmwareVersion = Encoding.UTF8.GetString(data, 4, 40).TrimEnd('\0');
            // Serial is bytes 44–62, matching the 63-byte header of versions 3 to 8.
            this.ModemSerialNumber = Encoding.UTF8.GetString(data, 44, 19).TrimEnd('\0');
        }

        /// <summary>
        /// Loads the header from the specified bytes for version 4.
        /// It contains the following fields:
        /// - Version: 1 Byte
        /// - File Counter: 1 Byte
        /// - Modem Manufacturer: 1 Byte
        /// - Modem Type: 1 Byte
        /// - Firmware Version: 40 Bytes (ASCII, padded with null characters at the end)
        /// - Serial Number: 19 Bytes
        /// </summary>
        /// <param name="data">The data.</param>
        private void LoadHeaderFromBytes4(byte[] data)
        {
            if (data[0] != 4)
            {
                throw new ArgumentException("Data is not version 4.");
            }

            this.ModemInfoFileNumber = data[1];
            this.ModemManufacturer = (ModemManufacturerType)data[2];
            this.ModemType = (eModemType)data[3];
            this.ModemFirmwareVersion = Encoding.UTF8.GetString(data, 4, 40).TrimEnd('\0');
            // Same offsets as version 3.
            this.ModemSerialNumber = Encoding.UTF8.GetString(data, 44, 19).TrimEnd('\0');
        }

        /// <summary>
        /// Loads the header from the specified bytes for version 5.
        /// It contains the following fields:
        /// - Version: 1 Byte
        /// - File Counter: 1 Byte
        /// - Modem Manufacturer: 1 Byte
        /// - Modem Type: 1 Byte
        /// - Firmware Version: 40 Bytes (ASCII, padded with null characters at the end)
        /// - Serial Number: 19 Bytes
        /// </summary>
        /// <param name="data">The data.</param>
        private void LoadHeaderFromBytes5(byte[] data)
        {
            if (data[0] != 5)
            {
                throw new ArgumentException("Data is not version 5.");
            }

            this.ModemInfoFileNumber = data[1];
            this.ModemManufacturer = (ModemManufacturerType)data[2];
            this.ModemType = (eModemType)data[3];
            this.ModemFirmwareVersion = Encoding.UTF8.GetString(data, 4, 40).TrimEnd('\0');
            // Same offsets as version 3.
            this.ModemSerialNumber = Encoding.UTF8.GetString(data, 44, 19).TrimEnd('\0');
        }

        /// <summary>
        /// Loads the header from the specified bytes for version 6.
        /// It contains the following fields:
        /// - Version: 1 Byte
        /// - File Counter: 1 Byte
        /// - Modem Manufacturer: 1 Byte
        /// - Modem Type: 1 Byte
        /// - Firmware Version: 40 Bytes (ASCII, padded with null characters at the end)
        /// - Serial Number: 19 Bytes
        /// </summary>
        /// <param name="data">The data.</param>
        private void LoadHeaderFromBytes6(byte[] data)
        {
            if (data[0] != 6)
            {
                throw new ArgumentException("Data is not version 6.");
            }

            this.ModemInfoFileNumber = data[1];
            this.ModemManufacturer = (ModemManufacturerType)data[2];
            this.ModemType = (eModemType)data[3];
            this.ModemFirmwareVersion = Encoding.UTF8.GetString(data, 4, 40).TrimEnd('\0');
            // Same offsets as version 3.
            this.ModemSerialNumber = Encoding.UTF8.GetString(data, 44, 19).TrimEnd('\0');
        }

        /// <summary>
        /// Loads the header from the specified bytes for version 7.
        /// It contains the following fields:
        /// - Version: 1 Byte
        /// - File Counter: 1 Byte
        /// - Modem Manufacturer: 1 Byte
        /// - Modem Type: 1 Byte
        /// - Firmware Version: 40 Bytes (ASCII, padded with null characters at the end)
        /// - Serial Number: 19 Bytes
        /// </summary>
        /// <param name="data">The data.</param>
        private void LoadHeaderFromBytes7(byte[] data)
        {
            if (data[0] != 7)
            {
                throw new ArgumentException("Data is not version 7.");
            }

            this.ModemInfoFileNumber = data[1];
            this.ModemManufacturer = (ModemManufacturerType)data[2];
            this.ModemType = (eModemType)data[3];
            this.ModemFirmwareVersion = Encoding.UTF8.GetString(data, 4, 40).TrimEnd('\0');
            // Same offsets as version 3.
            this.ModemSerialNumber = Encoding.UTF8.GetString(data, 44, 19).TrimEnd('\0');
        }
        
		/// <summary>
        /// Loads the header from the specified bytes for version 8.
        /// It contains the following fields:
        /// - Version: 1 Byte
        /// - File Counter: 1 Byte
        /// - Modem Manufacturer: 1 Byte
        /// - Modem Type: 1 Byte
        /// - Firmware Version: 40 Bytes (ASCII, padded with null characters at the end)
        /// - Serial Number: 19 Bytes
        /// </summary>
        /// <param name="data">The data.</param>
        private void LoadHeaderFromBytes8(byte[] data)
        {
            if (data[0] != 8)
            {
                throw new ArgumentException("Data is not version 8.");
            }

            this.ModemInfoFileNumber = data[1];
            this.ModemManufacturer = (ModemManufacturerType)data[2];
            this.ModemType = (eModemType)data[3];
            this.ModemFirmwareVersion = Encoding.UTF8.GetString(data, 4, 40).TrimEnd('\0');
            // Same offsets as version 3.
            this.ModemSerialNumber = Encoding.UTF8.GetString(data, 44, 19).TrimEnd('\0');
        }
        

        #endregion
    }
}
