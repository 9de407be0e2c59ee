using System;
using System.Threading;

namespace Instrument
{
	/// <summary>
	/// Runs the simulated instrument on a serial port until Ctrl+C:
	/// dotnet run --project stubs/Instrument -- PORT [ADDRESS]
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: Instrument PORT [ADDRESS]");
				return 2;
			}
			var address = args.Length > 1 ? byte.Parse(args[1]) : (byte)1;
			using (var instrument = new SimulatedInstrument(args[0], address))
			{
				var stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				Console.WriteLine($"Instrument at address {address} on {args[0]}; Ctrl+C stops it.");
				stop.WaitOne();
				Console.WriteLine($"{instrument.RequestCount} requests served.");
			}
			return 0;
		}
	}
}
