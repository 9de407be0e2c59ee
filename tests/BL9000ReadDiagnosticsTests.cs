/*
 * Reads the diagnostics file over a pty from the simulated instrument through two serial master
 * classes, with and without a measurement trigger. When the trigger wait is shorter than the
 * instrument's measurement time, the read must fail with BadResponse and return a null file.
 */
using Modbus.Garlavia.AV9000;
using Modbus.Garlavia.BL9000;
using Modbus.Garlavia.BL9000.Diagnostics;
using Xunit;
using Codes = Modbus.ModbusErrors.ModbusErrorCodes;

namespace Tests
{
	public class BL9000ReadDiagnosticsTests
	{
		[Fact]
		public void ReadsDiagnosticsWithAndWithoutTriggerAndTimesOut()
		{
			using (var bench = new Bench())
			{
				// A little-endian file here and a big-endian one in the other test, so the masters
				// must accept both orders.
				bench.Instrument.Files[BL9000FileID.Diagnostics] = new BL9000DiagnosticsTests.DiagFileBuilder(false).Build();
				var master = bench.Open(new BL9000ModbusSerial()).BL9000Modbus;

				// Overload without trigger arguments.
				Assert.Equal(Codes.Success, master.ReadDiagnostics(1, out BL9000DiagnosticFile file));
				Assert.Equal(2, file.StatisticData.DataRecordCount);

				Assert.Equal(Codes.Success, master.ReadDiagnostics(1, true, 2000, out file));
				Assert.NotNull(file);

				bench.Instrument.MeasurementMilliseconds = 5000;
				// The 300 ms wait is shorter than the 5000 ms measurement, so the read gives
				// BadResponse and the out file is null.
				Assert.Equal(Codes.BadResponse, master.ReadDiagnostics(1, true, 300, out file));
				Assert.Null(file);
			}
		}

		[Fact]
		public void Av9000ReadsItsDiagnosticsTheSameWay()
		{
			using (var bench = new Bench())
			{
				bench.Instrument.Files[BL9000FileID.Diagnostics] = new BL9000DiagnosticsTests.DiagFileBuilder(true).Build();
				var master = bench.Open(new AV9000ModbusSerial()).AV9000Modbus;
				Assert.Equal(Codes.Success, master.ReadDiagnostics(1, true, 2000, out BL9000DiagnosticFile file));
				Assert.Equal(2, file.StatisticData.DataRecordCount);
			}
		}
	}
}
