using System;
using System.Collections.Generic;
using System.Text;

namespace Modbus.Garlavia.NBL.RPTemplate
{
    /// <summary>
    /// Cellular modem and server settings: four parameter strings, server IPv4 address and port,
    /// and from version 1 the modem band.
    /// </summary>
    public class TNetworkSettings
    {
        #region Nested Types
        /// <summary>
        /// Stored as one byte in the version 1 block, so the member order here fixes the byte
        /// values written; new bands must be added at the end.
        /// </summary>
        public enum eFrequencyID
        {
            MonoBand850MHz,
            MonoBand900MHz,
            MonoBand1800MHz,
            MonoBand1900MHz,
            DualBand850_1900MHz,
            DualBand900_1800MHz,
            DualBand900_1900MHz
        }
        #endregion


        #region Members
        /// <summary>
        /// Four strings of 64 bytes each make 256 bytes; adding 4 address bytes and 2 port bytes
        /// gives ByteSize_V0 = 262.
        /// </summary>
        public const byte ModemParameterStringCount = 4;
        private const byte ModemParameterStringSize = 64;
        private const byte ServerIPAddressSize = 4;

        /// <summary>
        /// A single '\0' char, used to strip the zero padding of fixed-length string fields.
        /// </summary>
        private readonly char[] NullTrimParam = new char[1];
        private readonly List<string> _modemParameterStrings = new List<string>();
        private readonly byte[] _serverIPAddress = new byte[ServerIPAddressSize];
        #endregion


        #region Constructor(s)
        public TNetworkSettings()
        {
            // Fills the list to its fixed count so later code can assign by index without adding.
            for (int i = 0; i < ModemParameterStringCount; i++)
                this._modemParameterStrings.Add(string.Empty);

            this.Clear();
        }
        #endregion


        #region Public Definitions
        // Version 0: Initial Version
        public const ushort ByteSize_V0 = 262;

        // Version 1: 
        // Added ModemFrequency field.
        public const ushort ByteSize_V1 = ByteSize_V0 + (ushort)1;
        #endregion


        #region Public Properties

        /// <summary>
        /// The list itself is returned, so setting an item here skips the length check in
        /// SetModemParameterString.
        /// </summary>
        public IList<string> ModemParameterStrings
        {
            get { return this._modemParameterStrings; }
        }
        
        public ushort ServerPortNumber { get; set; }

        public eFrequencyID ModemFrequency { get; set; }

        public string ServerIPAddress
        {
            get { return string.Format("{0}.{1}.{2}.{3}", this._serverIPAddress[0], this._serverIPAddress[1], this._serverIPAddress[2], this._serverIPAddress[3]); }
            set
            {
                // A null value throws here before the address is cleared; the old address is kept.
                string[] parts = value.Split('.');

                // Cleared first so any part that is missing or not a number 0-255 ends up 0, e.g.
                // "10.1" gives 10.1.0.0.
                Array.Clear(this._serverIPAddress, 0, ServerIPAddressSize);
                for (int i = 0; i < ServerIPAddressSize; i++)
                    try
                    {
                        // A missing part throws IndexOutOfRange and an out-of-range or bad number
                        // throws too; both are caught and leave 0.
                        this._serverIPAddress[i] = Convert.ToByte(parts[i]);
                    }
                    catch
                    {
                        this._serverIPAddress[i] = 0;
                    }
            }
        }
        
        #endregion


        #region Public Methods

        public void Clear()
        {
            for (int i = 0; i < ModemParameterStringCount; i++)
                this._modemParameterStrings[i] = string.Empty;

            Array.Clear(this._serverIPAddress, 0, ServerIPAddressSize);

            // Default server port 9999.
            ServerPortNumber = 9999;

            // default frequency for backwards compatibility
            ModemFrequency = eFrequencyID.DualBand850_1900MHz;
        }

        public override string ToString()
        {
            int i;
            StringBuilder str = new StringBuilder();

            str.AppendFormat("Server IP Address: {0}\r\nServer Port Number: {1}", ServerIPAddress, ServerPortNumber);
            for (i = 0; i < ModemParameterStringCount; i++)
                str.AppendFormat("\r\nModem Param String {0}: '{1}'", i, GetModemParameterString(i));

            str.AppendFormat("\r\nModemFrequency: {0}", ModemFrequency);

            return str.ToString();
        }

        public string GetModemParameterString(int index)
        {
            // Checks against the fixed count of 4 rather than the list size.
            if (index < 0 || index >= ModemParameterStringCount)
                throw new IndexOutOfRangeException();

            return ModemParameterStrings[index];
        }

        public void SetModemParameterString(int index, string value)
        {
            if (index < 0 || index >= ModemParameterStringCount)
                throw new IndexOutOfRangeException();

            // Trailing '\0' chars are dropped before the length check, so padded strings read from
            // a buffer pass back in.
            value = value.TrimEnd(NullTrimParam);
            // At most 64 chars fit in a field; longer strings are refused rather than cut short.
            if (value.Length > ModemParameterStringSize)
                throw new ArgumentException("Invalid ModemParameterString length");

            _modemParameterStrings[index] = value;
        }

        #endregion


        #region Internal Methods

        // Reads our information from the data buffer 
        // applying targeted version specific logic
        internal bool LoadFromBytes(byte[] data, UInt16 dataPos, byte version)
        {
            // Version 0 has no band byte; version 1 adds it. Unknown versions return false and
            // change nothing.
            switch (version)
            {
                case 0:
                    return LoadFromBytes0(data, dataPos);
                case 1:
                    return LoadFromBytes1(data, dataPos);
                default:
                    return false;
            }
        }

        // Writes our information into the data buffer
        // applying targeted version specific logic
        internal bool SaveToBytes(byte[] data, UInt16 dataPos, byte version)
        {
            switch (version)
            {
                case 0:
                    return SaveToBytes0(data, dataPos);
                case 1:
                    return SaveToBytes1(data, dataPos);
                default:
                    return false;
            }
        }
        
        #endregion


        #region Private Methods

        // Version 0: Reads our information from the data buffer 
        // The data buffer is the *full* data buffered for details of all paths
        // dataPos being where *our* information starts in the buffer
        private bool LoadFromBytes0(byte[] data, UInt16 dataPos)
        {
            // Checks the whole 262-byte block is in range before any field is changed.
            if (data.Length < dataPos + ByteSize_V0)
                return false;

            try
            {
                int i;
                Encoding encoder = System.Text.Encoding.UTF8;

                // read in string parts of client data
                for (i = 0; i < ModemParameterStringCount; i++)
                {
                    // Decodes the full 64-byte field and trims '\0' padding from both ends.
                    this._modemParameterStrings[i] = encoder.GetString(data, dataPos, ModemParameterStringSize).Trim(NullTrimParam);
                    dataPos += ModemParameterStringSize;
                }

                // read in the server ip address
                for (i = 0; i < ServerIPAddressSize; i++)
                    this._serverIPAddress[i] = data[dataPos++];

                // read in two byte unsigned int for server port number
                this.ServerPortNumber = Utility.MakeWord(data[dataPos], data[dataPos + 1]);

                return true;
            }
            catch 
            {
                return false;
            }
        }

        // Version 0: Writes our information into the data buffer 
        // The data buffer is the *full* data buffer for details of all paths
        // dataPos being where *our* information should start in the buffer
        private bool SaveToBytes0(byte[] data, UInt16 dataPos)
        {
            // Checks the block fits so a too-short buffer gets no partial write.
            if (data.Length < dataPos + ByteSize_V0)
                return false;

            try
            {
                int i;

                // save modem parameter strings
                for (i = 0; i < ModemParameterStringCount; i++)
                {
                    string parameterString = ModemParameterStrings[i];
                    
                    for (int j = 0; j < ModemParameterStringSize; j++)
                    {
                        // Each char is cast to one byte, so only chars below 256 keep their value;
                        // unused bytes are set to 0 as padding.
                        if (j < parameterString.Length)
                            data[dataPos] = (byte)parameterString[j];
                        else
                            data[dataPos] = 0;

                        dataPos++;
                    } 
                }

                // save server ip address
                for (i = 0; i < ServerIPAddressSize; i++)
                    data[dataPos++] = this._serverIPAddress[i];

                // save server port number
                data[dataPos++] = (byte)this.ServerPortNumber;
                data[dataPos++] = (byte)(this.ServerPortNumber >> 8);

                return true;
            }
            catch 
            {
                return false;
            }
        }


        // Version 1: Reads our information from the data buffer 
        // The data buffer is the *full* data buffered for details of all paths
        // dataPos being where *our* information starts in the buffer
        private bool LoadFromBytes1(byte[] data, UInt16 dataPos)
        {
            // Version 1 is 263 bytes: the version 0 block plus one band byte.
            if (data.Length < dataPos + ByteSize_V1)
                return false;

            try
            {
                int i;
                Encoding encoder = System.Text.Encoding.UTF8;

                // read in string parts of client data
                for (i = 0; i < ModemParameterStringCount; i++)
                {
                    this._modemParameterStrings[i] = encoder.GetString(data, dataPos, ModemParameterStringSize).Trim(NullTrimParam);
                    dataPos += ModemParameterStringSize;
                }

                // The band byte sits between the strings and the server address, at offset 256
                // from the block start, and this moves the address and port one byte later than in
                // version 0. The value is cast without checking it is a defined member.
                this.ModemFrequency = (eFrequencyID)data[dataPos++];

                // read in the server ip address
                for (i = 0; i < ServerIPAddressSize; i++)
                    this._serverIPAddress[i] = data[dataPos++];

                // read in two byte unsigned int for server port number
                this.ServerPortNumber = Utility.MakeWord(data[dataPos], data[dataPos + 1]);

                return true;
            }
            catch
            {
                return false;
            }
        }
        // Version 1: Writes our information into the data buffer 
        // The data buffer is the *full* data buffer for details of all paths
        // dataPos being where *our* information should start in the buffer
        private bool SaveToBytes1(byte[] data, UInt16 dataPos)
        {
            // Checks the 263-byte block fits before writing.
            if (data.Length < dataPos + ByteSize_V1)
                return false;

            try
            {
                int i;

                // save modem parameter strings
                for (i = 0; i < ModemParameterStringCount; i++)
                {
                    string parameterString = ModemParameterStrings[i];

                    for (int j = 0; j < ModemParameterStringSize; j++)
                    {
                        if (j < parameterString.Length)
                            data[dataPos] = (byte)parameterString[j];
                        else
                            data[dataPos] = 0;

                        dataPos++;
                    }
                }

                // Must be at the same offset that LoadFromBytes1 reads, right after the 256 string
                // bytes.
                data[dataPos++] = (byte)this.ModemFrequency;

                // save server ip address
                for (i = 0; i < ServerIPAddressSize; i++)
                    data[dataPos++] = this._serverIPAddress[i];

                // save server port number
                data[dataPos++] = (byte)this.ServerPortNumber;
                data[dataPos++] = (byte)(this.ServerPortNumber >> 8);

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
