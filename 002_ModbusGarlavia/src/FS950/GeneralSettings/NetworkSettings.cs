/*
 * Holds network settings: four modem parameter strings, a modem frequency band, a server IPv4
 * address and a port. It packs them to and from a fixed 263-byte version 1 block at a caller-given
 * offset in a shared buffer. The constructor fills the string list to its count of four and then
 * calls Clear to set defaults; later code indexes that list by position. LoadFromBytes and
 * SaveToBytes return false, rather than throwing, for an unknown version, a too-short buffer or an
 * error while copying.
 */
using System;
using System.Text;
using System.Collections.Generic;


namespace Modbus.Garlavia.FS950.GeneralSettings
{
    public class NetworkSettings
    {
        /// <summary>
        /// The block is 4 strings × 64 bytes, plus 1 frequency byte, 4 address bytes and 2 port
        /// bytes: 256 + 7 = 263.
        /// </summary>
        public const ushort ByteSize_V1 = 263;    // 263 bytes

        public const byte ModemParameterStringCount = 4;
        private const byte ModemParameterStringSize = 64;

        private const byte ServerIPAddressSize = 4;

        private readonly char[] NullTrimParam = new char[] { '\0' };

        public enum eFrequencyID
        {
            /// <summary>
            /// 850 MHz
            /// </summary>
            MonoBand850MHz,
            /// <summary>
            /// 900 MHz
            /// </summary>
            MonoBand900MHz,
            /// <summary>
            /// 1800 MHz
            /// </summary>
            MonoBand1800MHz,
            /// <summary>
            /// 1900 MHz
            /// </summary>
            MonoBand1900MHz,
            /// <summary>
            /// 850 and 1900 MHz
            /// </summary>
            DualBand850_1900MHz,
            /// <summary>
            /// 900 and 1800 MHz
            /// </summary>
            DualBand900_1800MHz,
            /// <summary>
            /// 900 and 1900 MHz
            /// </summary>
            DualBand900_1900MHz
        }

        /// <summary>
        /// The constructor fills this list to ModemParameterStringCount entries. Clear and
        /// LoadFromBytes1 assign by index and rely on that count.
        /// </summary>
        List<string> _modemParameterStrings = new List<string>();
        byte[] _serverIPAddress = new byte[ServerIPAddressSize];

        public NetworkSettings()
        {
            // The entries must exist before Clear runs, since Clear assigns by index and would
            // throw on an empty list.
            for (int i = 0; i < ModemParameterStringCount; i++)
                _modemParameterStrings.Add(string.Empty);

            Clear();
        }

        /// <summary>
        /// Gets a list of the modem parameter strings.
        /// </summary>
        public IList<string> ModemParameterStrings
        {
            // Returns the stored list itself, so edits made through it bypass the length check in
            // SetModemParameterString.
            get { return _modemParameterStrings; }
        }

        /// <summary>
        /// Gets or sets the server port number.
        /// </summary>
        public ushort ServerPortNumber { get; set; }

        /// <summary>
        /// Gets or sets the modem frequency radio button option.
        /// </summary>
        public eFrequencyID ModemFrequency { get; set; }

        public string ServerIPAddress
        {
            get { return string.Format("{0}.{1}.{2}.{3}", _serverIPAddress[0], _serverIPAddress[1], _serverIPAddress[2], _serverIPAddress[3]); }
            set
            {
                string[] strValue = value.Split('.');
                Array.Clear(_serverIPAddress, 0, ServerIPAddressSize);

                for (int i = 0; i < ServerIPAddressSize; i++)
                {
                    try
                    {
                        _serverIPAddress[i] = Convert.ToByte(strValue[i]);
                    }
                    catch
                    {
                        _serverIPAddress[i] = 0;
                    }
                }
            }
        }

        public void Clear()
        {
            for (int i = 0; i < ModemParameterStringCount; i++)
                _modemParameterStrings[i] = string.Empty;

            Array.Clear(_serverIPAddress, 0, ServerIPAddressSize);
            ServerPortNumber = 9999;
            ModemFrequency = eFrequencyID.DualBand850_1900MHz;
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("Server IP Address: {0}\r\nServer Port Number: {1}", ServerIPAddress, ServerPortNumber);
            for (int i = 0; i < ModemParameterStringCount; i++)
            {
                text.AppendFormat("\r\nModem Param String {0}: '{1}'", i, GetModemParameterString(i));
            }
            text.AppendFormat("\r\nModemFrequency: {0}", ModemFrequency);

            return text.ToString();
        }

        /// <summary>
        /// Gets the modem parameter string for the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>String for the specified index.</returns>
        public string GetModemParameterString(int index)
        {
            if ((index < 0) || (index >= ModemParameterStringCount))
                throw new IndexOutOfRangeException();

            return ModemParameterStrings[index]; 
        }

        /// <summary>
        /// Sets the modem parameter string for the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value string.</param>
        public void SetModemParameterString(int index, string value)
        {
            if ((index < 0) || (index >= ModemParameterStringCount))
                throw new IndexOutOfRangeException();

            // Trailing NULs are removed before the 64-character length test, so a value padded to
            // its full slot is accepted.
            value = value.TrimEnd(NullTrimParam);
            if (value.Length > ModemParameterStringSize)
                throw new ArgumentException("Invalid ModemParameterString length");

            _modemParameterStrings[index] = value;
        }

        public bool LoadFromBytes(byte[] data, ushort dataPos, byte version)
        {
            if (version == 1)
                return LoadFromBytes1(data, dataPos);

            return false;
        }

        public bool SaveToBytes(byte[] data, ushort dataPos, byte version)
        {
            if (version == 1)
                return SaveToBytes1(data, dataPos);

            return false;
        }

        private bool LoadFromBytes1(byte[] data, ushort dataPos)
        {
            // dataPos is promoted to int for the addition, so the bound check cannot wrap. The
            // block must fit from dataPos through dataPos + 262.
            if (data.Length < (dataPos + ByteSize_V1))
                return false;

            try
            {
                Encoding enc = Encoding.UTF8;

                for (int i = 0; i < ModemParameterStringCount; i++)
                {
                    // Each 64-byte slot is decoded as UTF-8, with NULs trimmed from both ends.
                    // dataPos is a local copy, so advancing it does not move the caller's
                    // position.
                    _modemParameterStrings[i] = enc.GetString(data, dataPos, ModemParameterStringSize).Trim(NullTrimParam);
                    dataPos += ModemParameterStringSize;
                }

                ModemFrequency = (eFrequencyID)data[dataPos++];

                for (int i = 0; i < ServerIPAddressSize; i++)
                    _serverIPAddress[i] = data[dataPos++];

                // The port occupies the last two bytes of the block. SaveToBytes1 writes its low
                // byte first and its high byte second.
                ServerPortNumber = Utility.MakeWord(data[dataPos], data[dataPos + 1]);

                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool SaveToBytes1(byte[] data, ushort dataPos)
        {
            if (data.Length < (dataPos + ByteSize_V1))
                return false;

            try
            {
                for (int i = 0; i < ModemParameterStringCount; i++)
                {
                    string value = ModemParameterStrings[i];
                    for (int j = 0; j < ModemParameterStringSize; j++)
                    {
                        // Each character is written as the low 8 bits of its UTF-16 code. Strings
                        // are cut at 64 characters and shorter ones padded with zeros, so only
                        // ASCII text reads back unchanged through the UTF-8 decode in
                        // LoadFromBytes1.
                        data[dataPos] = (j < value.Length) ? (byte)value[j] : (byte)0;
                        dataPos++;
                    }
                }

                data[dataPos++] = (byte)ModemFrequency;

                for (int i = 0; i < ServerIPAddressSize; i++)
                    data[dataPos++] = _serverIPAddress[i];

                data[dataPos++] = (byte)ServerPortNumber;
                data[dataPos++] = (byte)(ServerPortNumber >> 8);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
