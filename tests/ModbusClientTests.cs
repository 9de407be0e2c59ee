/*
 * Drives the slave-side client with RTU request frames built in memory. It reads the two-register
 * controller time and reads the program template file in one function-105 block, then checks a
 * frame with a broken CRC and a read of register 0 for their error codes.
 */
using System;
using System.IO;
using Modbus;
using Modbus.Garlavia;
using Modbus.Garlavia.NBL;
using Modbus.Garlavia.NBL.RPTemplate;
using Xunit;
using Codes = Modbus.ModbusErrors.ModbusErrorCodes;

namespace Tests
{
	/// <summary>The slave-side simulator classes of 002, answering RTU frames in memory.</summary>
	public class ModbusClientTests
	{
		/// <summary>
		/// Appends the Modbus CRC of the body, low byte first.
		/// </summary>
		private static byte[] Frame(params byte[] body)
		{
			var frame = new byte[body.Length + 2];
			body.CopyTo(frame, 0);
			var crc = ModbusChecksum.CalculateCrc(body, (uint)body.Length);
			frame[body.Length] = (byte)crc;
			frame[body.Length + 1] = (byte)(crc >> 8);
			return frame;
		}

		[Fact]
		public void AnswersRegisterAndFileRequests()
		{
			var client = new ModbusGarlaviaNBLClient(null);
			var template = new TProgramTemplate();
			client.InitializeDefaults(new NBLCustomSlaveID(), template, "SVC123");

			// Controller time at 49981: two registers of seconds since 2000, low word first.
			Assert.Equal(Codes.Success, client.ModbusRTUCmd(Frame(1, 3, 0x26, 0xFC, 0, 2), out byte[] reply, 7));
			// The 9-byte reply is address, function, byte count, four data bytes, then a CRC that
			// must match the first 7 bytes.
			Assert.Equal(ModbusChecksum.CalculateCrc(reply, (uint)reply.Length - 2), reply[7] | reply[8] << 8);
			// The low word is in bytes 3 and 4 and the high word in 5 and 6, each word high byte
			// first.
			var seconds = reply[5] << 24 | reply[6] << 16 | reply[3] << 8 | reply[4];
			Assert.InRange((DateTime.Now - new DateTime(2000, 1, 1)).TotalSeconds - seconds, 0, 5);

			// The program template (file 24) in one block of FC105.
			var size = template.GetProgramTemplateSize();
			// Requests file 24 from offset 0 with the template size as a big-endian count; the
			// reply's file data starts at byte 8.
			Assert.Equal(Codes.Success, client.ModbusRTUCmd(Frame(1, 105, 0, 24, 0, 0, 0, 0, (byte)(size >> 8), (byte)size), out reply, 7));
			var saved = new MemoryStream();
			template.SaveToStream(saved);
			Assert.Equal(saved.ToArray(), reply[8..(8 + size)]);

			var bad = Frame(1, 3, 0x26, 0xFC, 0, 2);
			// Flipping a bit of the last CRC byte must give ChecksumErr.
			bad[^1] ^= 1;
			Assert.Equal(Codes.ChecksumErr, client.ModbusRTUCmd(bad, out reply, 7));
			// A read of register 0 must give InvalidRegisterAddress.
			Assert.Equal(Codes.InvalidRegisterAddress, client.ModbusRTUCmd(Frame(1, 3, 0, 0, 0, 1), out reply, 7));
		}
	}
}
