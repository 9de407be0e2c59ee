using System;
using Garlavia.Melmedor.PrimaryDevice;
using Xunit;

namespace Tests
{
	public class PrimaryDeviceTests
	{
		private const double GpmPerCfs = 448.831;

		private static double Flow(IPrimaryDevice device, double levelInches, double velocity = 0)
		{
			Assert.Equal(PrimaryDeviceStatusType.Success, device.CalculateFlow(out double gpm, levelInches, velocity));
			return gpm;
		}

		[Fact]
		public void VNotchWeirFollowsKindsvaterShen()
		{
			var weir = new WeirV();
			Assert.Equal(PrimaryDeviceStatusType.Success, weir.Initialize(90, 0, 0, 0, 0));
			// Q = Ce 8/15 sqrt(2g) tan(45°) (h + k)^2.5 with Ce 0.5779 and k 0.0029 ft at 90 degrees.
			var expected = 0.5779 * 8.0 / 15.0 * Math.Sqrt(2 * 32.174) * Math.Pow(0.5 + 0.0029, 2.5) * GpmPerCfs;
			Assert.Equal(expected, Flow(weir, 6), 0);
			Assert.Equal(0, Flow(weir, 0));
			// Angles outside 22.5-120 degrees are refused.
			Assert.Equal(PrimaryDeviceStatusType.Error, new WeirV().Initialize(130, 0, 0, 0, 0));
		}

		[Fact]
		public void ParshallFlumeFollowsItsPowerLawAndClampsAtMaxHead()
		{
			var flume = new FlumePar();
			Assert.Equal(PrimaryDeviceStatusType.Error, flume.Initialize(7, 0, 0, 0, 0));
			Assert.Equal(PrimaryDeviceStatusType.Success, flume.Initialize(12, 0, 0, 0, 0));
			// 12 inch throat: Q = 3.95 H^1.55 cfs, H in feet.
			Assert.Equal(3.95 * GpmPerCfs, Flow(flume, 12), 0);
			Assert.Equal(Flow(flume, flume.GetMaxLevel()), Flow(flume, flume.GetMaxLevel() + 10));
			Assert.Equal(0, Flow(flume, 0));
		}

		[Fact]
		public void ManningCircularPipeRunningFull()
		{
			var pipe = new ManningCirc();
			Assert.Equal(PrimaryDeviceStatusType.Success, pipe.Initialize(12, 0, 0, 0.01, 0.013));
			// Full 1 ft pipe: A = pi/4, R = D/4, Q = 1.486/n A R^(2/3) S^(1/2).
			var expected = 1.486 / 0.013 * Math.PI / 4 * Math.Pow(0.25, 2.0 / 3.0) * Math.Sqrt(0.01) * GpmPerCfs;
			Assert.Equal(expected, Flow(pipe, 12), 0);
			Assert.Equal(PrimaryDeviceStatusType.Error, new ManningCirc().Initialize(12, 0, 0, 0, 0.013));
		}

		[Fact]
		public void LevelAreaTableGivesAreaTimesVelocity()
		{
			var table = new TableLevelArea { MaxHeight = 59 };
			for (var i = 0; i < table.RecordCount; i++)
			{
				table.SetArea(i, 2 * i);
			}
			var device = new LevelAreaPrimaryDevice();
			Assert.Equal(PrimaryDeviceStatusType.Success, device.Initialize(table));
			// 10 in of level is 20 square inches of area; at 3 ft/s that is 20/144 * 3 cfs.
			Assert.Equal(20.0 / 144 * 3 * GpmPerCfs, Flow(device, 10, 3), 1);
			// Below the first row the area is extrapolated from the first two rows.
			Assert.Equal(PrimaryDeviceStatusType.Success, device.CalculateArea(-1, out var area));
			Assert.Equal(-2, area, 6);

			table.SetArea(5, 0);
			Assert.Equal(PrimaryDeviceStatusType.Error, new LevelAreaPrimaryDevice().Initialize(table));
		}
	}
}
