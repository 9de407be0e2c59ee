using System;
using System.Collections.Generic;
using System.Text;

namespace Modbus.Garlavia.NBL.RPTemplate
{
    /// <summary>
    /// Device settings for the serial bus slave: its bus address and baud rate, stored in a 5-byte
    /// version 0 block (1 address byte, then 4 baud rate bytes).
    /// </summary>
    public class TIM9001Settings
    {
        #region Members

        /// <summary>
        /// Offered as choices only; BaudRate itself is not checked against this list on set or
        /// load.
        /// </summary>
        private readonly List<uint> _supportedBaudRates = new List<uint>() { 1200, 2400, 4800, 9600, 19200 };

        #endregion


        #region Constructor(s)
        public TIM9001Settings()
        {
            // Fills in the defaults so a new instance is usable before any buffer is loaded.
            this.Clear();
        }

        #endregion


        #region Public Definitions
        // Version 0: Initial Version
        public const ushort ByteSize_V0 = 5;

        #endregion


        #region Public Properties

        public IList<uint> SupportedBaudRates
        {
            // A read-only wrapper, so callers cannot change the offered rates.
            get { return this._supportedBaudRates.AsReadOnly(); }
        }

        public byte ModbusAddress { get; set; }
        public uint BaudRate { get; set; }
        
        #endregion


        #region Public Methods

        public void Clear()
        {
            // Defaults used by Clear and the constructor: 19200 baud, bus address 1.
            BaudRate = 19200;
            ModbusAddress = 1;
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder();

            str.AppendFormat("Modbus Address: {0}", ModbusAddress);
            str.AppendFormat("\r\nBaudRate: {0}", BaudRate);
            return str.ToString();
        }

        #endregion


        #region Internal Methods

        // Reads our information from the data buffer 
        // applying targeted version specific logic
        internal bool LoadFromBytes(byte[] data, UInt16 dataPos, byte version)
        {
            // Only version 0 is known; any other version leaves the values untouched and returns
            // false.
            if (version == 0)
                return this.LoadFromBytes0(data, dataPos);

            return false;
        }

        // Writes our information into the data buffer
        // applying targeted version specific logic
        internal bool SaveToBytes(byte[] data, UInt16 dataPos, byte version)
        {
            if (version == 0)
                return this.SaveToBytes0(data, dataPos);

            return false;
        }

        #endregion


        #region Private Methods
        
        // Version 0: Reads our information from the data buffer 
        // The data buffer is the *full* data buffered for details of all paths
        // dataPos being where *our* information starts in the buffer
        private bool LoadFromBytes0(byte[] data, UInt16 dataPos)
        {
            // Checks the whole 5-byte block is in range before reading, e.g. dataPos 10 needs a
            // buffer of at least 15 bytes.
            if (data.Length < dataPos + ByteSize_V0)
                return false;

            try
            {
                this.ModbusAddress = data[dataPos];
                // Read with the machine's byte order, which must match the order SaveToBytes0
                // writes.
                this.BaudRate = BitConverter.ToUInt32(data, dataPos+1);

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
            // Checks the block fits so nothing is written when the buffer is too short.
            if (data.Length < dataPos + ByteSize_V0)
                return false;

            try
            {
                data[dataPos] = ModbusAddress;
                // Writes the 4 baud rate bytes straight after the address byte, at dataPos + 1 to
                // dataPos + 4.
                Buffer.BlockCopy(BitConverter.GetBytes(BaudRate), 0, data, dataPos + 1, 4);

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
