/*
 * Drives the NBL Modbus master through a Bench that opens a TNBLModbusSerial onto an instrument
 * whose registers, functions, files, write locks and program sequences each test sets up first.
 * The Master helper opens that serial and returns its NBLModbus master, and Descriptor builds
 * descriptor bytes with NBLCustomSlaveID.SaveToStream so the master's reader parses what the
 * library itself wrote. The tests cover descriptor parsing by version, register reads through the
 * protocol extension, variable-block file transfer with buffer resizing, writes guarded by unlock
 * and relock sequences, and the call order the upgrade window uses.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Instrument;
using Modbus;
using Modbus.Garlavia;
using Modbus.Garlavia.NBL;
using Xunit;
using Codes = Modbus.ModbusErrors.ModbusErrorCodes;

namespace Tests
{
	/// <summary>The logger master (TNBLModbusSerial) against the stand-in instrument.</summary>
	public class NblTests
	{
		/// <summary>
		/// The slave address used for every request; Descriptor also stores it as the broadcast
		/// address.
		/// </summary>
		private const ushort Dev = 1;

		private static ModbusGarlaviaNBLMaster Master(Bench bench)
		{
			// Instrument state must be configured before this call, since the tests do all setup
			// first and only then open the master.
			var master = bench.Open(new TNBLModbusSerial()).NBLModbus;
			master.FileXferCommandDelay = 0;
			return master;
		}

		/// <summary>A descriptor as the logger keeps it, made by the library's own writer.</summary>
		private static byte[] Descriptor(byte version)
		{
			var id = new NBLCustomSlaveID
			{
				BroadcastSlaveAddress = (byte)Dev,
				FunctionCode = 100,
				ManufactureID = 6,
				AppFirmwareVersion = 2.05f,
				ModemType = eModemType.Lat3_ATT,
				ProgramTemplateCRC = 0x1234,
			};
			id.SerialNumber = "0A1B2C3D4E5F";
			id.SiteID = "CREEK 4";
			id.ModelType = (ushort)eModelType.FL902;
			var stream = new MemoryStream();
			// The version argument picks the layout written; the Theory below relies on versions 4
			// and 6 giving different register ranges for the verification code.
			Assert.True(id.SaveToStream(stream, version));
			return stream.ToArray();
		}

		[Fact]
		public void DescriptorIsReadWithCustomSlaveID()
		{
			using (var bench = new Bench())
			{
				bench.Instrument.SetDescriptor(NBLRegisters.InstrumentDescriptorSize, Descriptor(6));
				var master = Master(bench);

				var info = new NBLCustomSlaveID();
				Assert.Equal(Codes.Success, master.ReadCustomSlaveID(Dev, ref info));
				Assert.Equal(6, info.ResponseFormatVersion);
				Assert.Equal("0A1B2C3D4E5F", info.SerialNumber);
				Assert.Equal("CREEK 4", info.SiteID);
				Assert.Equal(2.05f, info.AppFirmwareVersion);
				Assert.Equal(eModemType.Lat3_ATT, info.ModemType);
				Assert.Equal((ushort)eModelType.FL902, info.ModelType);
				Assert.Equal(0x1234, info.ProgramTemplateCRC);

				// A descriptor of a version the library does not know is refused.
				var unknown = Descriptor(6);
				// Byte 3 is overwritten with 7 and the rest of the valid version-6 bytes are kept.
				unknown[3] = 7;
				bench.Instrument.SetDescriptor(NBLRegisters.InstrumentDescriptorSize, unknown);
				Assert.Equal(Codes.UnknownError, master.ReadCustomSlaveID(Dev, ref info));
			}
		}

		[Fact]
		public void RegistersAreReadThroughFunction107()
		{
			using (var bench = new Bench())
			{
				bench.Instrument.Registers(40013, 0x4049, 0x0FDB, 0x0102);
				// Without function 3 on the instrument, only the extension can read.
				bench.Instrument.Functions.Remove(3);
				var master = Master(bench);
				master.UseModbusProtocolExtensions = true;

				Assert.Equal(Codes.Success, master.ReadFloat32(Dev, 40013, true, out float value));
				Assert.Equal(3.1415927f, value);
				var words = new ushort[1];
				// The array is passed by ref with length 1 and comes back holding three words, so
				// the method supplies a new array of the requested size.
				Assert.Equal(Codes.Success, master.ReadHoldingRegisters(Dev, 40013, 3, ref words));
				Assert.Equal(new ushort[] { 0x4049, 0x0FDB, 0x0102 }, words);
				// Register 30001 lies outside the holding range the instrument serves, so the
				// error comes back from the instrument.
				Assert.Equal(Codes.InvalidRegisterAddress, master.ReadCustomHoldingRegisters(Dev, 30001, 1, ref words));
			}
		}

		[Fact]
		public void VarBlockDownloadAndUploadResizeTheBuffer()
		{
			using (var bench = new Bench())
			{
				// The instrument takes 536-byte blocks: the first larger block is refused once.
				bench.Instrument.VarBlockBufferSize = 536;
				var content = Enumerable.Range(0, 600).Select(i => (byte)(i * 5 + 1)).ToArray();
				bench.Instrument.Files[NBLFileID.ModemInfoFile] = content;
				var master = Master(bench);
				// With retries off, a refused block cannot be recovered by repeating it, so the
				// transfer can only succeed through the resize that OnBufferResized reports.
				master.Retries = 0;
				var resizes = new List<string>();
				master.OnBufferResized += (s, from, to) => resizes.Add(from + ">" + to);

				Stream download = new MemoryStream();
				Assert.Equal(Codes.Success, master.VarBlockReadFile(Dev, NBLFileID.ModemInfoFile, false, ref download, out uint size));
				Assert.Equal(600u, size);
				Assert.Equal(content, ((MemoryStream)download).ToArray());

				var upload = content.Reverse().ToArray();
				Assert.Equal(Codes.Success, master.VarBlockWriteFile(Dev, NBLFileID.ProgramTemplate, false, new MemoryStream(upload)));
				Assert.Equal(upload, bench.Instrument.Files[NBLFileID.ProgramTemplate]);
				// Each direction starts with its own block size, 1072 for the download and 1070
				// for the upload, and each is cut to the instrument's 536 once.
				Assert.Equal(new[] { "1072>536", "1070>536" }, resizes);
			}
		}

		[Fact]
		public void ModelTypeIsWrittenBehindTheSerialNumberLock()
		{
			using (var bench = new Bench())
			{
				bench.Instrument.Registers(NBLRegisters.ModelType, 0);
				// The lock opens on EnableSerialNumberWrites and closes on
				// DisableSerialNumberWrites, so WriteModelType must run both around its register
				// write.
				bench.Instrument.AddWriteLock(SimulatedInstrument.EnableSerialNumberWrites, SimulatedInstrument.DisableSerialNumberWrites, NBLRegisters.ModelType);
				var master = Master(bench);
				master.Retries = 0;

				Assert.Equal(Codes.Success, master.WriteModelType(Dev, eModelType.FL904));
				Assert.Equal(Codes.Success, master.ReadModelType(Dev, out eModelType model));
				Assert.Equal(eModelType.FL904, model);
				// Locked again after the write.
				Assert.Equal(Codes.ModbusError, master.WriteUInt16(Dev, NBLRegisters.ModelType, 1));

				// An unlock that fails (result 0) is reported, not taken for a write.
				bench.FailProgramSequences();
				Assert.Equal(Codes.BadResponse, master.WriteModelType(Dev, eModelType.FL904));
			}
		}

		[Theory]
		[InlineData(4, 40005, 3)]
		[InlineData(6, 40180, 4)]
		public void ServerVerificationCodeFollowsTheDescriptorVersion(byte version, ushort first, int count)
		{
			using (var bench = new Bench())
			{
				bench.Instrument.SetDescriptor(NBLRegisters.InstrumentDescriptorSize, Descriptor(version));
				var registers = Enumerable.Range(first, count).Select(r => (ushort)r).ToArray();
				bench.Instrument.Registers(first, new ushort[count]);
				// Same lock pattern as the model-type test, guarding every register of the code's
				// range for this version.
				bench.Instrument.AddWriteLock(0x8011, 0x8012, registers);
				var master = Master(bench);
				master.Retries = 0;

				Assert.Equal(Codes.Success, master.WriteServerVerificationCode(Dev, "AB12CD"));
				Assert.Equal(0x4142, bench.Instrument.Register(first));
				Assert.Equal(Codes.Success, master.ReadServerVerificationCode(Dev, out string svc));
				// The read returns two characters per register, padded with NUL: version 4 has 3
				// registers and gives exactly "AB12CD", version 6 has 4 and gives "AB12CD" plus
				// two NULs.
				Assert.Equal("AB12CD".PadRight(2 * count, '\0'), svc);
				Assert.Equal(Codes.ModbusError, master.WriteUInt16(Dev, first, 0));
				// One character more than 2 * count cannot fit the registers and is refused.
				Assert.Equal(Codes.BadParameter, master.WriteServerVerificationCode(Dev, new string('X', 2 * count + 1)));
			}
		}

		[Fact]
		public void PassthroughSequenceAsTheUpgradeWindowRunsIt()
		{
			using (var bench = new Bench())
			{
				bench.Instrument.Registers(SimulatedInstrument.InstrumentID, 38);
				bench.Instrument.Registers(SimulatedInstrument.AppCodeVersion, 205);
				bench.Instrument.SetDescriptor(NBLRegisters.InstrumentDescriptorSize, Descriptor(6));
				ushort passthrough = 0;
				bench.Instrument.Sequences[0x8035] = mode => { passthrough = mode; return 1; };
				var serial = bench.Open(new TNBLModbusSerial());
				var master = serial.NBLModbus;
				// The window's settings.
				master.CommandDelay = 0;
				master.FileXferCommandDelay = 0;
				master.RetryDelay = 20;
				serial.NumRetries = 3;
				master.Mode = ModbusMaster.ModbusMode.RTU;
				master.UseModbusProtocolExtensions = true;
				master.VarBlockSize = 1024;

				Assert.Equal(Codes.Success, master.ReadSerialNumber(Dev, out string serialNumber));
				// This differs from the descriptor's serial number, so ReadSerialNumber does not
				// take it from the descriptor.
				Assert.Equal("000102030405", serialNumber);
				var info = new GarlaviaDeviceInfo();
				Assert.Equal(Codes.Success, master.ReportSlaveID(Dev, ref info));
				Assert.Equal(38, info.instrumentID);
				Assert.True(info.softwareVersion >= 2.00f);
				Assert.Equal(Codes.Success, master.ReadUInt8(Dev, Registers.BootCodeVersion, out byte boot));
				Assert.Equal(45, boot);
				var slaveId = new NBLCustomSlaveID();
				Assert.Equal(Codes.Success, master.ReadCustomSlaveID(Dev, ref slaveId));
				Assert.Equal(eModemType.Lat3_ATT, slaveId.ModemType);

				// The read timeout is raised only around the sequence run and restored after it.
				var keep = serial.ReadTimeout;
				serial.ReadTimeout = 1000;
				Assert.Equal(Codes.Success, master.RunProgramSequence(Dev, 0x8035, 1, 5000, out ushort reply));
				serial.ReadTimeout = keep;
				Assert.Equal(1, reply);
				Assert.Equal(1, passthrough);
			}
		}
	}
}
