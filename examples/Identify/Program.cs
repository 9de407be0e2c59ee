/*
 * Opens the port named by the first argument and talks to the instrument at the address in the
 * second, or 1 by default. It prints the serial number, instrument ID, app and boot versions and
 * the clock. It then runs the enable and then the disable serial-number-writes sequences, and
 * writes a timestamped text to the register setup file before reading it back. It returns 2
 * without a port argument, 1 when the port does not open, and 0 once it reaches the end, whatever
 * the Modbus statuses.
 */
using System;
using System.IO;
using System.Text;
using Modbus.Garlavia;
using Modbus.Garlavia.ProgramSequenceCodes;

namespace Identify
{
	/// <summary>
	/// Identifies the instrument on a serial port, runs a program sequence and uploads a file:
	/// dotnet run --project examples/Identify -- PORT [ADDRESS]
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: Identify PORT [ADDRESS]");
				return 2;
			}
			// ushort.Parse throws for a non-number or a value above 65535, and that ends the
			// program with an exception.
			var address = args.Length > 1 ? ushort.Parse(args[1]) : (ushort)1;
			var serial = new ModbusGarlaviaSerial { SerialPortName = args[0] };
			if (!serial.SerialOpen())
			{
				Console.Error.WriteLine($"Cannot open {args[0]}");
				return 1;
			}
			var master = serial.ModbusGarlavia;

			master.ReadSerialNumber(address, out string serialNumber);
			master.ReadUInt16(address, Registers.InstrumentID, out ushort instrumentId);
			master.ReadUInt16(address, Registers.AppCodeVersion, out ushort appVersion);
			master.ReadUInt16(address, Registers.BootCodeVersion, out ushort bootVersion);
			// The printed clock stays DateTime.MinValue if ReadTime leaves it unchanged.
			var clock = DateTime.MinValue;
			var status = master.ReadTime(address, Registers.ControllerTime, false, ref clock);
			Console.WriteLine($"Serial number {serialNumber}, instrument ID {instrumentId}, versions {appVersion}/{bootVersion}, clock {clock:u} ({status})");

			status = master.RunProgramSequence(address, EnableSerialNumberWrites.Code, 0, 5000, out ushort result);
			Console.WriteLine($"Program sequence {EnableSerialNumberWrites.Code}: {status}, result {result}");
			// The status of the disable run is not checked.
			master.RunProgramSequence(address, DisableSerialNumberWrites.Code, 0, 5000, out result);

			var upload = Encoding.ASCII.GetBytes("Site settings uploaded " + DateTime.UtcNow.ToString("u"));
			status = master.WriteFile(address, FileID.RegisterSetup, false, new MemoryStream(upload));
			Console.WriteLine($"Uploaded {upload.Length} bytes to file {FileID.RegisterSetup}: {status}");
			Stream back = new MemoryStream();
			status = master.ReadFile(address, FileID.RegisterSetup, false, ref back);
			Console.WriteLine($"Read back {back.Length} bytes: {status}, \"{Encoding.ASCII.GetString(((MemoryStream)back).ToArray())}\"");

			serial.SerialClose();
			serial.Dispose();
			return 0;
		}
	}
}
