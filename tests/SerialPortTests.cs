using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using IODevice.IOSerial;
using Xunit;

namespace Tests
{
	public class SerialPortTests
	{
		private static TIOSerial Open(string port)
		{
			var serial = new TIOSerial { SerialPortName = port, SerialBaudRate = 9600, ReadTimeout = 300 };
			Assert.True(serial.SerialOpen());
			return serial;
		}

		[Fact]
		public void ListsThePortsOfTheSystem()
		{
			using (var serial = new TIOSerial())
			{
				Assert.Equal(SerialPort.GetPortNames().OrderBy(n => n), serial.PortList.Select(p => p.PortName).OrderBy(n => n));
			}
		}

		[Fact]
		public void BytesWrittenAtOneEndAreReadAtTheOther()
		{
			using (var pty = new PtyPair())
			using (var a = Open(pty.PortA))
			using (var b = Open(pty.PortB))
			{
				string sent = null;
				a.OnCommTransmitEvent += (s, n, d) => sent = d;
				Assert.Equal(3u, a.Write(new byte[] { 0x0A, 0xFF, 0x10 }, 3));
				Assert.Equal("0AFF10", sent);

				var buffer = new byte[3];
				Assert.Equal(3u, b.Read(ref buffer, 3));
				Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, buffer);
				Assert.Equal(3u, b.BytesRX);

				b.Write("OK\r\n", 4);
				Assert.Equal(4u, a.ReadDelim(out string line, '\n'));
				Assert.Equal("OK\r\n", line);

				// A timeout change keeps the port open; any other setting closes it.
				a.ReadTimeout = 200;
				Assert.True(a.Connected);
				a.SerialBaudRate = 19200;
				Assert.False(a.Connected);

				// Dispose closes an open port.
				b.Dispose();
				Assert.False(b.Connected);
			}
		}

		[Fact]
		public void NotConnectedAndReadTimeoutGiveNothing()
		{
			using (var pty = new PtyPair())
			using (var a = Open(pty.PortA))
			{
				var buffer = new byte[4];
				a.NumRetries = 1;
				var watch = Stopwatch.StartNew();
				Assert.Equal(0u, a.Read(ref buffer, 4));
				// One pass a retry, each ending on the read timeout.
				Assert.InRange(watch.ElapsedMilliseconds, 550, 3000);
				Assert.Null(a.ReadAllBytes());

				// Closed on another thread while a read waits, as a removed device closes it, the
				// read ends with nothing.
				var closing = Task.Delay(100).ContinueWith(t => a.SerialClose());
				Assert.Equal(0u, a.Read(ref buffer, 4));
				closing.Wait();

				a.SerialClose();
				Assert.False(a.Connected);
				Assert.Equal(0u, a.Write(new byte[] { 1 }, 1));
				Assert.Equal(0u, a.Read(ref buffer, 4));
				Assert.Equal(0u, a.ReadDelim(out string text, '\n'));
				Assert.Equal(string.Empty, text);
			}
		}
	}
}
