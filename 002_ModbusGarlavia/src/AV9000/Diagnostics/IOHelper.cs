/*
 * Reads integers and floats through a BinaryReader, which reads little-endian, and byte-swaps each
 * value when bigEndian is true, so callers can parse either byte order with the same calls.
 */
using System;
using System.IO;

namespace Modbus.Garlavia.AV9000.Diagnostics
{
    internal static class IOHelper
    {
        public static UInt16 ReadUInt16(BinaryReader r, bool bigEndian)
        {
            ushort value = r.ReadUInt16();
            if (bigEndian)
            {
                // Swaps the two bytes: stream bytes 0x12 0x34 are read as 0x3412 and become
                // 0x1234.
                value = (ushort)(((value & 0xFF00) >> 8) | ((value & 0x00FF) << 8));
            }
            return value;
        }

        public static Int16 ReadInt16(BinaryReader r, bool bigEndian)
        {
            return (Int16)ReadUInt16(r, bigEndian);
        }

        public static UInt32 ReadUInt32(BinaryReader r, bool bigEndian)
        {
            uint value = r.ReadUInt32();
            if (bigEndian)
            {
                // Reverses all four bytes, so 0x78563412 becomes 0x12345678.
                value = (uint)(
                            ((value & 0xFF000000) >> 24) |
                            ((value & 0x00FF0000) >> 8) |
                            ((value & 0x0000FF00) << 8) |
                            ((value & 0x000000FF) << 24)
                            );
            }
            return value;
        }

        public static Int32 ReadInt32(BinaryReader r, bool bigEndian)
        {
            // The cast keeps the bits, so 0xFFFFFFFE gives -2.
            return (Int32)ReadUInt32(r, bigEndian);
        }

        public static Single ReadSingle(BinaryReader r, bool bigEndian)
        {
            if (!bigEndian)
            {
                return r.ReadSingle();
            }
            // A float is swapped as raw bytes before conversion, because its decoded value cannot
            // be byte-swapped afterwards the way the integers are.
            byte[] data = r.ReadBytes(4);
            Array.Reverse(data);
            return BitConverter.ToSingle(data, 0);
        }
    }
}
