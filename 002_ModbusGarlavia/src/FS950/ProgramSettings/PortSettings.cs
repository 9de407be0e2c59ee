/*
 * Holds one port's communication settings and moves them to and from a fixed 15-byte block inside
 * a raw byte array. The constructor calls Clear, so a new instance starts at the defaults.
 * LoadFromBytes overwrites the properties from a buffer at a given offset, and SaveToBytes writes
 * them back at an offset. Both methods use the same field layout and the same bounds check against
 * ByteSize, and both report failure by returning false instead of throwing.
 */
using Modbus.Garlavia.FS950.Enumerations;
using System;
using System.Linq;
using System.Text;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class PortSettings
    {
        public PortSettings()
        {
            Clear();
        }

        /// <summary>
        /// Block layout by offset: 0 protocol, 1–4 baud rate, 5–8 max baud rate, 9 parity, 10–11
        /// min response time, 12–13 max response time, 14 register order.
        /// </summary>
        public const byte ByteSize = (byte)15;


        public CommProtocol ProtocolType { get; set; }

        public BaudRateType BaudRate { get; set; }

        public BaudRateType MaxBaudRate { get; set; }

        public ParityType Parity { get; set; }

        public UInt16 MinResponseTime { get; set; }

        public UInt16 MaxResponseTime { get; set; }

        public EndianOrderType RegisterOrder { get; set; }

        /// <summary>
        /// Clears all port settings to default values
        /// </summary>
        public void Clear()
        {
            ProtocolType = CommProtocol.ModbusRTU;
            BaudRate = BaudRateType.Baud115200;
            MaxBaudRate = BaudRateType.Baud115200;
            Parity = ParityType.None;
            MinResponseTime = 30;
            MaxResponseTime = 1000;
            RegisterOrder = EndianOrderType.Little;
        }

        /// <summary>
        /// Each setting goes on its own line, with lines separated by CRLF.
        /// </summary>
        public override string ToString()
        {
            StringBuilder temp = new StringBuilder();
            temp.AppendFormat("Protocol Type: {0}\r\nBaud Rate: {1}\r\nMax Baud Rate: {2}",
                ProtocolType, BaudRate, MaxBaudRate);
            temp.AppendFormat("\r\nParity: {0}\r\nMin Response Time: {1}\r\nMax Response Time: {2}",
                Parity, MinResponseTime, MaxResponseTime);
            temp.AppendFormat("\r\nRegister Order: {0}",RegisterOrder);
            return temp.ToString();
        }

        /// <summary>
        /// Loads a port from an array of bytes.
        /// </summary>
        /// <param name="data">raw data captured from the analyzer</param>
        /// <param name="dataPos">starting position in the data</param>
        /// <returns>true on success</returns>
        internal bool LoadFromBytes(byte[] data, UInt16 dataPos)
        {
            // Rejects a block that would run past the end of the array; for example, dataPos 10
            // needs a Length of at least 25.
            if (data.Length < (dataPos + ByteSize))
            {
                return false;
            }
            try
            {
                // Single-byte fields are cast straight to their enums, so a byte with no matching
                // member is stored as is instead of being rejected.
                ProtocolType = (CommProtocol)data[dataPos];
                BaudRate = (BaudRateType)Utility.MakeLong(
                    Utility.MakeWord(data[dataPos + 1], data[dataPos + 2]),
                    Utility.MakeWord(data[dataPos + 3], data[dataPos + 4]));
                MaxBaudRate = (BaudRateType)Utility.MakeLong(
                    Utility.MakeWord(data[dataPos + 5], data[dataPos + 6]),
                    Utility.MakeWord(data[dataPos + 7], data[dataPos + 8]));
                Parity = (ParityType)data[dataPos + 9];
                MinResponseTime = Utility.MakeWord(data[dataPos + 10], data[dataPos + 11]);
                MaxResponseTime = Utility.MakeWord(data[dataPos + 12], data[dataPos + 13]);
                RegisterOrder = (EndianOrderType)data[dataPos + 14];
                return true;
            }
            catch { }
            // Reached only after an exception, and any properties assigned before it keep their
            // new values.
            return false;
        }

        /// <summary>
        /// saves a port to a series of bytes 
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="dataPos">first position</param>
        /// <returns>true on success</returns>
        internal bool SaveToBytes(byte[] data, UInt16 dataPos)
        {
            if (data.Length < (dataPos + ByteSize))
            {
                return false;
            }
            try
            {
                // Casting to byte keeps only the low eight bits of the enum value.
                data[dataPos] = (byte)ProtocolType;
                UInt32 temp;
                temp = (UInt32)BaudRate;
                // Four-byte values are written least significant byte first, at offsets 1–4 and
                // 5–8.
                data[dataPos + 1] = (byte)(temp);
                data[dataPos + 2] = (byte)(temp >> 8);
                data[dataPos + 3] = (byte)(temp >> 16);
                data[dataPos + 4] = (byte)(temp >> 24);
                temp = (UInt32)MaxBaudRate;
                data[dataPos + 5] = (byte)(temp);
                data[dataPos + 6] = (byte)(temp >> 8);
                data[dataPos + 7] = (byte)(temp >> 16);
                data[dataPos + 8] = (byte)(temp >> 24);
                data[dataPos + 9] = (byte)Parity;
                // For example, 1000 (0x03E8) puts 0xE8 at offset 10 and 0x03 at offset 11.
                data[dataPos + 10] = (byte)MinResponseTime;
                data[dataPos + 11] = (byte)(MinResponseTime >> 8);
                data[dataPos + 12] = (byte)MaxResponseTime;
                data[dataPos + 13] = (byte)(MaxResponseTime >> 8);
                data[dataPos + 14] = (byte)RegisterOrder;
                return true;
            }
            catch { }
            return false;
        }
    }
}
