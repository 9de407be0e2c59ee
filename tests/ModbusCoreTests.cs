/*
 * Drives the library's Garlavia Modbus master against the simulated instrument over a pty pair,
 * with a fresh Bench for each test so that no register, file or handler change carries into the
 * next test. Each test builds its master through Master and then checks one area: typed register
 * round trips in RTU and ASCII framing, identity and clock access, program sequences, file
 * transfers with their progress events, and the codes returned for exception replies, timeouts,
 * garbled replies and cancelled or unknown transfers. The replies the master sees are shaped by
 * the instrument state each test sets before its calls: registers, sequences, files, handlers and
 * reply corruption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Instrument;
using Modbus;
using Modbus.Garlavia;
using Xunit;
using Codes = Modbus.ModbusErrors.ModbusErrorCodes;

namespace Tests
{
	public class ModbusCoreTests
	{
		private const ushort Dev = 1;

		/// <summary>
		/// Opens the ModbusGarlaviaSerial on the bench first, since Open sets the port name and
		/// read timeout, and only then takes its ModbusGarlavia master, sets the framing and sets
		/// FileXferCommandDelay to 0.
		/// </summary>
		private static ModbusGarlaviaMaster Master(Bench bench, ModbusMaster.ModbusMode mode = ModbusMaster.ModbusMode.RTU)
		{
			var master = bench.Open(new ModbusGarlaviaSerial()).ModbusGarlavia;
			master.Mode = mode;
			master.FileXferCommandDelay = 0;
			return master;
		}

		[Theory]
		[InlineData(ModbusMaster.ModbusMode.RTU)]
		[InlineData(ModbusMaster.ModbusMode.ASCII)]
		public void TypedRegistersRoundTrip(ModbusMaster.ModbusMode mode)
		{
			using (var bench = new Bench())
			{
				// The instrument answers only registers it has been given, so these ten zeroed
				// words from 40100 hold every value written below, up to the float64 in 40106 to
				// 40109.
				bench.Instrument.Registers(40100, new ushort[10]);
				var master = Master(bench, mode);

				Assert.Equal(Codes.Success, master.WriteUInt16(Dev, 40100, 0xBEEF));
				Assert.Equal(Codes.Success, master.ReadUInt16(Dev, 40100, out ushort word));
				Assert.Equal(0xBEEF, word);
				Assert.Equal(Codes.Success, master.WriteFloat32(Dev, 40101, true, 3.25f));
				Assert.Equal(Codes.Success, master.ReadFloat32(Dev, 40101, true, out float single));
				Assert.Equal(3.25f, single);
				Assert.Equal(Codes.Success, master.WriteString(Dev, 40103, 3, "SITE01"));
				Assert.Equal(Codes.Success, master.ReadString(Dev, 40103, 3, out string text));
				Assert.Equal("SITE01", text);
				// Strings pack two ASCII characters per register with the first in the high byte,
				// so "SITE01" puts 'T' and 'E' into 40104 as 0x5445.
				Assert.Equal(0x5445, bench.Instrument.Register(40104));
				// An odd length keeps its last character, in the high byte.
				Assert.Equal(Codes.Success, master.WriteString(Dev, 40103, 3, "SITE1"));
				Assert.Equal(Codes.Success, master.ReadString(Dev, 40103, 3, out text));
				Assert.Equal("SITE1", text);
				Assert.Equal(Codes.Success, master.WriteFloat64(Dev, 40106, true, 1234.5678));
				// With true passed, the four words are the IEEE 754 bits of 1234.5678
				// (0x40934A456D5CFAAD) with the high word first.
				Assert.Equal(new ushort[] { 0x4093, 0x4A45, 0x6D5C, 0xFAAD }, Enumerable.Range(40106, 4).Select(r => bench.Instrument.Register((ushort)r)));
				Assert.Equal(Codes.Success, master.ReadFloat64(Dev, 40106, true, out double dbl));
				Assert.Equal(1234.5678, dbl);
				// A register the instrument lacks gives an exception reply in either framing.
				Assert.Equal(Codes.ModbusError, master.ReadUInt16(Dev, 40001, out _));
			}
		}

		[Fact]
		public void IdentityAndClock()
		{
			using (var bench = new Bench())
			{
				var master = Master(bench);
				Assert.Equal(Codes.Success, master.ReadSerialNumber(Dev, out string serial));
				Assert.Equal("000102030405", serial);
				Assert.Equal(Codes.Success, master.WriteSerialNumber(Dev, "0A1B2C3D4E5F"));
				// The last four hex digits of the new serial number are stored as one word in
				// register 49995.
				Assert.Equal(0x4E5F, bench.Instrument.Register(49995));
				// The unlock sequence is locked again after the write.
				Assert.Equal(Codes.ModbusError, master.WriteUInt16(Dev, 49993, 0));

				var info = new GarlaviaDeviceInfo();
				Assert.Equal(Codes.Success, master.ReportSlaveID(Dev, ref info));
				Assert.Equal(950, info.instrumentID);
				Assert.Equal(1.23f, info.softwareVersion);
				Assert.Equal(255, info.outputBufferSize);
				Assert.Equal(Codes.Success, master.ReadUInt16(Dev, Registers.BootCodeVersion, out ushort boot));
				Assert.Equal(45, boot);

				var time = new DateTime(2024, 5, 6, 7, 8, 9);
				Assert.Equal(Codes.Success, master.WriteTime(Dev, Registers.ControllerTime, false, time));
				var read = DateTime.MinValue;
				Assert.Equal(Codes.Success, master.ReadTime(Dev, Registers.ControllerTime, false, ref read));
				// The value read must be no earlier than the time written and at most two seconds
				// later, which leaves room for the instrument's clock to tick between the two
				// calls.
				Assert.InRange((read - time).TotalSeconds, 0, 2);

				// An instrument whose unlock fails (result 0) takes no serial number, and the
				// write says so.
				bench.FailProgramSequences();
				// The bench now answers function 16 with the first five PDU bytes (function code,
				// start address and register count), which is the standard acknowledgement, but it
				// stores nothing and sets the sequence result register to 0.
				Assert.Equal(Codes.BadResponse, master.WriteSerialNumber(Dev, "111111111111"));
			}
		}

		[Fact]
		public void ProgramSequenceReturnsItsResult()
		{
			using (var bench = new Bench())
			{
				// Sequence 0x1234 returns twice its parameter, so a parameter of 21 gives 42.
				bench.Instrument.Sequences[0x1234] = p => (ushort)(p * 2);
				var master = Master(bench);
				Assert.Equal(Codes.Success, master.RunProgramSequence(Dev, 0x1234, 21, 1000, out ushort result));
				Assert.Equal(42, result);

				// A sequence still running reads 0 at first; the poll waits for its result.
				bench.Instrument.Sequences[0x1235] = p =>
				{
					// The result register becomes 7 only 300 ms after the sequence starts, well
					// inside the 2000 timeout passed below, so the master must keep polling past
					// the first reading of 0.
					Task.Delay(300).ContinueWith(t => bench.Instrument.Registers(SimulatedInstrument.ProgramSequenceResult, 7));
					return 0;
				};
				Assert.Equal(Codes.Success, master.RunProgramSequence(Dev, 0x1235, 0, 2000, out result));
				Assert.Equal(7, result);

				// A fire-and-forget sequence whose write is refused keeps the retry count.
				var retries = master.Retries;
				bench.Instrument.Functions[16] = pdu => throw new ModbusException(ModbusException.IllegalDataValue);
				// A timeout of 0 and the final false start the sequence without waiting for its
				// result, and the refused write still comes back as ModbusError.
				Assert.Equal(Codes.ModbusError, master.RunProgramSequence(Dev, 0x1234, 21, 0, out result, false));
				Assert.Equal(retries, master.Retries);
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void FileDownloadAndUploadWithProgress(bool largeProtocol)
		{
			using (var bench = new Bench(largeProtocol))
			{
				var content = Enumerable.Range(0, 700).Select(i => (byte)(i * 7)).ToArray();
				bench.Instrument.Files[FileID.EventLog] = content;
				var master = Master(bench);
				var states = new List<FileTransferState>();
				// A transfer that takes over a second also reports progress between these.
				master.OnXferProgressEvent += (s, state, cur, max) => states.Add(state);

				Stream download = new MemoryStream();
				Assert.Equal(Codes.Success, master.ReadFile(Dev, FileID.EventLog, false, ref download));
				Assert.Equal(content, ((MemoryStream)download).ToArray());

				var upload = content.Reverse().ToArray();
				Assert.Equal(Codes.Success, master.WriteFile(Dev, FileID.DataLog, false, new MemoryStream(upload)));
				Assert.Equal(upload, bench.Instrument.Files[FileID.DataLog]);
				// The number of progress events depends on timing, so they are filtered out and
				// only the init and done states are checked, in call order.
				Assert.Equal(new[] { FileTransferState.FileReadInit, FileTransferState.FileReadDone,
					FileTransferState.FileWriteInit, FileTransferState.FileWriteDone },
					states.Where(state => state != FileTransferState.FileReadProgress && state != FileTransferState.FileWriteProgress));
			}
		}

		[Fact]
		public void ErrorRepliesTimeoutsChecksumsAndCancel()
		{
			using (var bench = new Bench())
			{
				var master = Master(bench);
				master.Retries = 1;

				Assert.Equal(Codes.ModbusError, master.ReadUInt16(Dev, 40001, out _));
				// Exception code 2 is the Modbus illegal data address reply, given here for the
				// missing register 40001.
				Assert.Equal(2, master.LastModbusException);

				// No instrument at address 9: every try times out.
				Assert.Equal(Codes.CommRX, master.ReadUInt16(9, Registers.InstrumentID, out _));
				// With Retries at 1, one retry follows the first timeout before CommRX is
				// returned.
				Assert.Equal(1u, master.RetryCount);

				// A reply garbled on the line is retried.
				bench.Instrument.CorruptReplies = 1;
				Assert.Equal(Codes.Success, master.ReadUInt16(Dev, Registers.InstrumentID, out ushort id));
				Assert.Equal(1u, master.RetryCount);
				// Two garbled replies use up the first try and its single retry, so this read ends
				// in ChecksumErr.
				bench.Instrument.CorruptReplies = 2;
				Assert.Equal(Codes.ChecksumErr, master.ReadUInt16(Dev, Registers.InstrumentID, out id));

				bench.Instrument.Files[FileID.EventLog] = new byte[1000];
				// The handler asks to cancel on every query, so the 1000-byte download stops with
				// XferCancelled.
				master.OnXferCancelQueryEvent += (object s, ulong bytes, ref bool cancel) => cancel = true;
				Stream download = new MemoryStream();
				Assert.Equal(Codes.XferCancelled, master.ReadFile(Dev, FileID.EventLog, false, ref download));
				// The cancel handler is still attached here, yet an unknown file ID of 0x77
				// returns FileXfer.
				Assert.Equal(Codes.FileXfer, master.ReadFile(Dev, 0x77, false, ref download));
			}
		}
	}
}
