using System;

namespace Modbus
{
	/// <summary>
	/// Checksums of the Modbus frames: the RTU CRC-16 (initial value 0xFFFF, reflected polynomial
	/// 0xA001, sent low byte first) and the ASCII LRC.
	/// </summary>
	public static class ModbusChecksum
	{
		public static ushort CalculateCrc(byte[] data, uint count)
		{
			return CalculateCrc(0xFFFF, data, 0, count);
		}

		public static ushort CalculateCrc(byte[] data, uint start, uint count)
		{
			return CalculateCrc(0xFFFF, data, start, count);
		}

		/// <summary>Continues a CRC from seed, so a long block can be checked in parts.</summary>
		public static ushort CalculateCrc(ushort seed, byte[] data, uint count)
		{
			return CalculateCrc(seed, data, 0, count);
		}

		private static ushort CalculateCrc(ushort seed, byte[] data, uint start, uint count)
		{
			uint crc = seed;
			for (uint i = start; i < start + count; i++)
			{
				crc ^= data[i];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
				}
			}
			return (ushort)crc;
		}

		/// <summary>
		/// The LRC of the bytes that the hex text stands for: the two's complement of their sum.
		/// </summary>
		public static byte CalculateLrc(string hexText, int length)
		{
			byte sum = 0;
			for (int i = 0; i + 1 < length; i += 2)
			{
				sum += Convert.ToByte(hexText.Substring(i, 2), 16);
			}
			return (byte)-sum;
		}
	}
}
