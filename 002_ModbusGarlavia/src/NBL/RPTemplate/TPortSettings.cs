/*
 * Holds a port's serial link settings and copies them to or from a fixed 15-byte record at a given
 * offset in a larger buffer. Protocol, parity and register order take one byte each. Each baud
 * rate takes four bytes, and each response time, in milliseconds, takes two. SaveToBytes writes
 * multi-byte fields low byte first, and LoadFromBytes rebuilds them through Utility.MakeWord and
 * MakeLong. Both methods share the same bounds check and return false instead of throwing. The
 * constructor calls Clear for Modbus RTU at 115200 baud with no parity, 30 to 1000 ms response
 * times and little-endian register order.
 */
namespace Modbus.Garlavia.NBL.RPTemplate
{
	using System;
	using System.Text;


	public class TPortSettings
	{
		/// <summary>
		/// Layout: offset 0 protocol, 1 to 4 baud rate, 5 to 8 max baud rate, 9 parity, 10 to 11
		/// min response, 12 to 13 max response, 14 register order.
		/// </summary>
		public const byte ByteSize = 15; // bytes

		public TPortSettings()
		{
			this.Clear();
		}

		public eCommProtocol ProtocolType { get; set; }

		public eCommBaudRate BaudRate { get; set; }

		public eCommBaudRate MaxBaudRate { get; set; }

		public eCommParity Parity { get; set;}

		public ushort MinResponseTime { get; set; }	// ms

		public ushort MaxResponseTime { get; set; }	// ms

		public eRegisterOrder RegisterOrder { get; set; }

		public void Clear()
		{
			this.ProtocolType = eCommProtocol.ModbusRTU;
			this.BaudRate = eCommBaudRate.br115200;
			this.MaxBaudRate = eCommBaudRate.br115200;
			this.Parity = eCommParity.None;
			this.MinResponseTime = 30;	// ms
			this.MaxResponseTime = 1000;	// ms
			this.RegisterOrder = eRegisterOrder.LittleEndian;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Protocol Type: {0}" + "\r\n" + "Baud Rate: {1}" + "\r\n" + "Max Baud Rate: {2}", this.ProtocolType, this.BaudRate, this.MaxBaudRate);
			sb.AppendFormat("\r\n" + "Parity: {0}" + "\r\n" + "Min Response Time: {1}" + "\r\n" + "Max Response Time: {2}", this.Parity, this.MinResponseTime, this.MaxResponseTime);
			sb.AppendFormat("\r\n" + "Register Order: {0}", this.RegisterOrder);
			return sb.ToString();
		}

		internal bool LoadFromBytes(byte[] data, ushort dataPos)
		{
			if (data.Length < dataPos + ByteSize)
				return false;
			try // Just to avoid exceptions here
			{
				this.ProtocolType = (eCommProtocol)data[dataPos];
				// Two adjacent byte pairs form two words, which are then joined into the 32-bit
				// baud rate, each passed in ascending offset order.
				this.BaudRate = (eCommBaudRate)Utility.MakeLong(
					Utility.MakeWord(data[dataPos + 1], data[dataPos + 2]), 
					Utility.MakeWord(data[dataPos + 3], data[dataPos + 4]));
				this.MaxBaudRate = (eCommBaudRate)Utility.MakeLong(
					Utility.MakeWord(data[dataPos + 5], data[dataPos + 6]), 
					Utility.MakeWord(data[dataPos + 7], data[dataPos + 8]));
				this.Parity = (eCommParity)data[dataPos + 9];
				this.MinResponseTime = Utility.MakeWord(data[dataPos + 10], data[dataPos + 11]);
				this.MaxResponseTime = Utility.MakeWord(data[dataPos + 12], data[dataPos + 13]);
				this.RegisterOrder = (eRegisterOrder)data[dataPos + 14];
				return true;
			}
			catch
			{
				return false;
			}
		}

		internal bool SaveToBytes(byte[] data, ushort dataPos)
		{
			// The sum is an int, so a dataPos of 20 needs a buffer of at least 35 bytes.
			if (data.Length < dataPos + ByteSize)
				return false;
			try // Just to avoid exceptions here
			{
				data[dataPos] = (byte)this.ProtocolType;
				// The rate is split low byte first; a value of 115200 (0x0001C200) is written as
				// 0x00, 0xC2, 0x01, 0x00.
				UInt32 temp = (UInt32)this.BaudRate;
				data[dataPos + 1] = (byte)(temp);
				data[dataPos + 2] = (byte)(temp >> 8);
				data[dataPos + 3] = (byte)(temp >> 16);
				data[dataPos + 4] = (byte)(temp >> 24);
				temp = (UInt32)this.MaxBaudRate;
				data[dataPos + 5] = (byte)(temp);
				data[dataPos + 6] = (byte)(temp >> 8);
				data[dataPos + 7] = (byte)(temp >> 16);
				data[dataPos + 8] = (byte)(temp >> 24);
				data[dataPos + 9] = (byte)this.Parity;
				// Response times are written low byte first, so 1000 ms (0x03E8) becomes 0xE8 then
				// 0x03.
				data[dataPos + 10] = (byte)(this.MinResponseTime);
				data[dataPos + 11] = (byte)(this.MinResponseTime >> 8);
				data[dataPos + 12] = (byte)(this.MaxResponseTime);
				data[dataPos + 13] = (byte)(this.MaxResponseTime >> 8);
				data[dataPos + 14] = (byte)this.RegisterOrder;
				return true;
			}
			catch
			{
				return false;
			}
		}
	}

}
