/*
 * Reads fixed-width numbers through a BinaryReader, which decodes little-endian, and swaps the
 * bytes when the caller asks for big-endian. The signed variants read the unsigned value and cast
 * it, so the bit pattern is kept.
 */
using System;
using System.IO;

namespace Modbus.Garlavia.BL9000.Diagnostics
{
    internal static class IOHelper
    { 
        public static UInt16 ReadUInt16(BinaryReader r, bool bigEndian)
        {
            UInt16 result = r.ReadUInt16();
            if (bigEndian)
            {
                // Example: bytes 12 34 come back from ReadUInt16 as 0x3412, and the swap gives
                // 0x1234.
                result = (UInt16)(((result >> 8) & 0xFF) | ((result << 8) & 0xFF00));
            }
            return result;
        }

        public static Int16 ReadInt16(BinaryReader r, bool bigEndian)
        {
            // The cast keeps the bits, so a swapped 0xFFFF becomes -1.
            return (Int16)ReadUInt16(r, bigEndian);
        }

        public static UInt32 ReadUInt32(BinaryReader r, bool bigEndian)
        {
            UInt32 result = r.ReadUInt32();
            if (bigEndian)
            {
                result = (UInt32) (((result >> 24) & 0x000000FF) | 
                                   ((result >>  8) & 0x0000FF00) | 
                                   ((result <<  8) & 0x00FF0000) | 
                                   ((result << 24) & 0xFF000000));
            }
            return result;
        }

        public static Int32 ReadInt32(BinaryReader r, bool bigEndian)
        {
            return (Int32)ReadUInt32(r, bigEndian);
        }

        public static Single ReadSingle(BinaryReader r, bool bigEndian)
        {
            if (!bigEndian)
            {
                return r.ReadSingle();
            }
            else
            {
                byte[] bytes = r.ReadBytes(4);
                // Reverses the four bytes before BitConverter rebuilds the float from them.
                Array.Reverse(bytes);
                return (BitConverter.ToSingle(bytes, 0));
            }
        }
    }
}
