using System;
using System.Linq;
using Instrument;
using IODevice.IOSerial;

// Tests with instruments and ports run one at a time, so that a busy machine cannot hold a reply
// past the read timeout.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The stand-in instrument on one end of a pty pair and the library's serial port on the other.
	/// </summary>
	public sealed class Bench : IDisposable
	{
		private readonly PtyPair _pty = new PtyPair();
		private TIOSerial _serial;

		public Bench(bool largeFileTransfer = true)
		{
			Instrument = new SimulatedInstrument(_pty.PortB, 1, largeFileTransfer);
		}

		public SimulatedInstrument Instrument { get; private set; }

		/// <summary>Opens the port of a serial master class on the pty.</summary>
		public T Open<T>(T serial) where T : TIOSerial
		{
			serial.SerialPortName = _pty.PortA;
			serial.ReadTimeout = 500;
			if (!serial.SerialOpen())
			{
				throw new InvalidOperationException("port did not open");
			}
			_serial = serial;
			return serial;
		}

		/// <summary>Multiple-register writes are acknowledged but not stored, and the program
		/// sequence result reads 0, failed.</summary>
		public void FailProgramSequences()
		{
			Instrument.Functions[16] = pdu =>
			{
				Instrument.Registers(SimulatedInstrument.ProgramSequenceResult, 0);
				return pdu.Take(5).ToArray();
			};
		}

		public void Dispose()
		{
			_serial?.SerialClose();
			_serial?.Dispose();
			Instrument.Dispose();
			_pty.Dispose();
		}
	}
}
