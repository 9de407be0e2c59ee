/*
 * Converts between 16-bit words and wider values: it packs bytes and words, writes a byte frame as
 * hex text and parses it back, and splits floats or doubles across two or four words. The array
 * converters resize the caller's output array through ref and assemble words with MakeLong,
 * MakeLong64 or shifts. In each float and double routine, bReverseWord swaps only word order,
 * never the bytes inside a word. The hex routines report failures as ModbusErrorCodes rather than
 * exceptions.
 */
using System;
namespace Modbus
{
    static class Utility
    {
        /// <summary>
        /// Swaps the two bytes, so 0x1234 becomes 0x3412.
        /// </summary>
        public static UInt16 ReverseBytes(UInt16 value)
        {
            return (UInt16)((value & 0xFFU) << 8 | (value & 0xFF00U) >> 8);
        }
        /// <summary>
        /// For example, bLow 0x34 and bHigh 0x12 give 0x1234.
        /// </summary>
        public static UInt16 MakeWord(byte bLow, byte bHigh)
        {
            return (UInt16)((bLow & 0xFF) | ((bHigh & 0xFF) << 8));
        }
        /// <summary>
        /// usLow fills bits 0-15 and usHigh fills bits 16-31, so MakeLong(0x5678, 0x1234) is
        /// 0x12345678.
        /// </summary>
        public static UInt32 MakeLong(UInt16 usLow, UInt16 usHigh)
        {
            return (UInt32)((usLow & 0xFFFF) | ((usHigh & 0xFFFF) << 16));
        }
        /// <summary>
        /// uiHigh is widened to 64 bits before the shift so it lands in bits 32-63 instead of being
        /// lost.
        /// </summary>
        public static UInt64 MakeLong64(UInt32 uiLow, UInt32 uiHigh)
        {
            return (UInt64)((UInt32)(uiLow & 0xFFFFFFFF) | (UInt64)(((UInt64)(uiHigh) << 32) & (UInt64)0xFFFFFFFF00000000));
        }

        /// <summary>
        /// Writes each of the first wRTULength bytes as two uppercase hex digits, so {0x01, 0x03}
        /// becomes "0103". Fewer than two bytes returns BadParameter. An array shorter than
        /// wRTULength also returns BadParameter, and sASCII then keeps the digits built before the
        /// failure.
        /// </summary>
        public static ModbusErrors.ModbusErrorCodes RTU2ASCII(byte[] arRTU, ushort wRTULength, out string sASCII)
        {
            sASCII = string.Empty;

            if (wRTULength < 2)
                return ModbusErrors.ModbusErrorCodes.BadParameter;

            try
            {
                for (int i = 0; i < wRTULength; i++)
                {
                    sASCII += (arRTU[i].ToString("X2"));
                }
            }
            catch
            {
                return ModbusErrors.ModbusErrorCodes.BadParameter;
            }
            return ModbusErrors.ModbusErrorCodes.Success;
        }
        /// <summary>
        /// Parses hex pairs back into bytes, so "0103" with length 4 sets arRTU[0]=0x01 and
        /// arRTU[1]=0x03. The length must be even and at least 2, and wRTULength must cover
        /// length/2 bytes. Bad digits or a too-short string or array return BadParameter, with
        /// bytes already written left in place.
        /// </summary>
        public static ModbusErrors.ModbusErrorCodes ASCII2RTU(string sASCII, ushort wASCIILength, ref byte[] arRTU, ushort wRTULength)
        {
            int i = 0;
            if ((wASCIILength - i) < 2 || (((wASCIILength - i) % 2) != 0))
                return ModbusErrors.ModbusErrorCodes.BadParameter;
            if (wRTULength < ((wASCIILength - i) / 2))
                return ModbusErrors.ModbusErrorCodes.BadParameter;

            try
            {
                for (int j = 0; j < ((wASCIILength - i) / 2); j++)
                {
                    arRTU[j] = Convert.ToByte(sASCII.Substring((j * 2) + i, 2), 16);
                }
            }
            catch
            {
                return ModbusErrors.ModbusErrorCodes.BadParameter;
            }
            return ModbusErrors.ModbusErrorCodes.Success;
        }

        /// <summary>
        /// Output length is usArray.Length / 2, so a trailing odd word is dropped. Unreversed, word
        /// 2i holds the low 16 bits, so {0x0000, 0x3F80} yields 1.0f; reversed, the same float
        /// comes from {0x3F80, 0x0000}.
        /// </summary>
        public static void WordArrayToSingleArray(ushort[] usArray, ref float[] sArray, bool bReverseWord)
        {
            Array.Resize<float>(ref sArray, usArray.Length / 2); 
            Int64 val;
            for (int i = 0; i < sArray.Length; i++)
            {
                if (bReverseWord)
                    val = (Int64)(((usArray[(2 * i) + 1] & 0xffff) | ((usArray[2 * i] & 0xffff) << 16)));
                else
                    val = (Int64)(((usArray[2 * i] & 0xffff) | ((usArray[(2 * i) + 1] & 0xffff) << 16)));
                // Only the first four of the Int64's eight bytes are read, which on a
                // little-endian host are its low 32 bits, the float's bit pattern.
                sArray[i] = BitConverter.ToSingle(BitConverter.GetBytes(val), 0);

            }
        }

        /// <summary>
        /// Inverse of WordArrayToSingleArray, so a round trip with the same bReverseWord restores
        /// the floats; 1.0f becomes {0x0000, 0x3F80}, or {0x3F80, 0x0000} when reversed.
        /// </summary>
        public static void SingleArrayToWordArray(float[] fArray, ref ushort[] usArray, bool bReverseWord)
        {
            Array.Resize<ushort>(ref usArray, fArray.Length * 2); 
            Int32 val;
            for (int i = 0; i < fArray.Length; i++)
            {
                val = BitConverter.ToInt32(BitConverter.GetBytes(fArray[i]), 0);
                if (bReverseWord)
                {
                    usArray[i * 2] = (ushort)(val >> 16);
                    usArray[(i * 2) + 1] = (ushort)(val);
                }
                else
                {
                    usArray[i *2] = (ushort)(val);
                    usArray[i*2 + 1] = (ushort)(val >> 16);
                }
            }
        }

        /// <summary>
        /// Reads groups of four words and ignores any leftover. Unreversed, word 4i is the lowest
        /// 16 bits, so 1.0 comes from {0, 0, 0, 0x3FF0}; reversed, word 4i is the highest, giving
        /// {0x3FF0, 0, 0, 0}.
        /// </summary>
        public static void WordArrayToDoubleArray(ushort[] usArray, ref double[] dArray, bool bReverseWord)
        {
            Array.Resize<double>(ref dArray, usArray.Length / 4); 
            UInt64 val; 
            for (int i = 0; i < dArray.Length; i++)
            {
                if (bReverseWord)
                    val = Utility.MakeLong64(Utility.MakeLong(usArray[i * 4 + 3], usArray[i * 4 + 2]), Utility.MakeLong(usArray[i * 4 + 1], usArray[i * 4]));
                else
                    val = Utility.MakeLong64(Utility.MakeLong(usArray[i * 4], usArray[i * 4 + 1]), Utility.MakeLong(usArray[i * 4 + 2], usArray[i * 4 + 3]));
                dArray[i] = BitConverter.ToDouble(BitConverter.GetBytes(val), 0);
            }
        }

        /// <summary>
        /// Produces the word order that WordArrayToDoubleArray expects for the same flag, four
        /// words per double.
        /// </summary>
        public static void DoubleArrayToWordArray(double[] dArray, ref ushort[] usArray, bool bReverseWord)
        {
            Array.Resize<ushort>(ref usArray, dArray.Length * 4); 
            Int64 val;
            for (int i = 0; i < dArray.Length; i++)
            {
                val = BitConverter.ToInt64(BitConverter.GetBytes(dArray[i]), 0);
                if (bReverseWord)
                { 
                    usArray[i * 4 + 3] = (ushort)(val);
                    usArray[i * 4 + 2] = (ushort)(val >> 16);
                    usArray[i * 4 + 1] = (ushort)(val >> 32);
                    usArray[i * 4] = (ushort)(val >> 48);
                }
                else
                {
                    usArray[i * 4] = (ushort)(val);
                    usArray[i * 4 + 1] = (ushort)(val >> 16);
                    usArray[i * 4 + 2] = (ushort)(val >> 32);
                    usArray[i * 4 + 3] = (ushort)(val >> 48);
                }
            }
        }

        /// <summary>
        /// Single-value form of SingleArrayToWordArray, with the same word order.
        /// </summary>
        public static ushort[] SingleToWordArray(float fValue, bool bReverseWord)
        {
            ushort[] usReturnWords = new ushort[2];
            Int32 val = BitConverter.ToInt32(BitConverter.GetBytes(fValue), 0);

            if (bReverseWord)
            {
                usReturnWords[0] = (ushort)(val >> 16);
                usReturnWords[1] = (ushort)(val);
            }
            else
            {
                usReturnWords[0] = (ushort)(val);
                usReturnWords[1] = (ushort)(val >> 16);
            }

            return usReturnWords;
        }
        /// <summary>
        /// Single-value form of DoubleArrayToWordArray; when reversed, the top 16 bits come first.
        /// </summary>
        public static ushort[] DoubleToWordArray(double dValue, bool bReverseWord)
        {
            ushort[] usReturnWords = new ushort [4];
            Int64 val = BitConverter.ToInt64(BitConverter.GetBytes(dValue), 0);

            if (bReverseWord)
            {
                usReturnWords[0] = (ushort)(val >> 48);
                usReturnWords[1] = (ushort)(val >> 32);
                usReturnWords[2] = (ushort)(val >> 16);
                usReturnWords[3] = (ushort)(val);
            }
            else
            {
                usReturnWords[0] = (ushort)(val);
                usReturnWords[1] = (ushort)(val >> 16);
                usReturnWords[2] = (ushort)(val >> 32);
                usReturnWords[3] = (ushort)(val >> 48);
            }

            return usReturnWords;
        }
    }
}
