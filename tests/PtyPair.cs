/*
 * Starts socat to link two pseudo terminals under symlinks a and b in a new temp directory, then
 * waits up to 10 seconds for both links to appear. Dispose kills socat and deletes the directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
	/// <summary>
	/// Two linked pseudo terminals made by socat: bytes written to one end arrive at the other.
	/// </summary>
	public sealed class PtyPair : IDisposable
	{
		private readonly Process _socat;
		private readonly string _dir;

		public string PortA { get; private set; }
		public string PortB { get; private set; }

		public PtyPair()
		{
			_dir = Path.Combine(Path.GetTempPath(), "pty-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(_dir);
			PortA = Path.Combine(_dir, "a");
			PortB = Path.Combine(_dir, "b");
			// raw,echo=0 passes bytes through unchanged and echoes nothing back to the writer.
			_socat = Process.Start(new ProcessStartInfo("socat",
				$"pty,raw,echo=0,link={PortA} pty,raw,echo=0,link={PortB}") { UseShellExecute = false });
			var end = DateTime.UtcNow.AddSeconds(10);
			// Polls every 20 ms, since the links appear only some time after the process starts.
			while (!(File.Exists(PortA) && File.Exists(PortB)))
			{
				if (DateTime.UtcNow > end) { throw new TimeoutException("socat made no pty pair"); }
				Thread.Sleep(20);
			}
		}

		public void Dispose()
		{
			// Failures are swallowed, for example when socat has already exited, so Dispose does
			// not throw.
			try { _socat.Kill(); _socat.WaitForExit(); } catch { }
			try { Directory.Delete(_dir, true); } catch { }
		}
	}
}
