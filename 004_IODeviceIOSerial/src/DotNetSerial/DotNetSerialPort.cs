/*
 * Adapts the .NET serial port to ISerialPort by converting the interface's parity and stop-bit
 * enums and its unsigned timeouts to the port's own types. Open reports failure as false instead
 * of an exception. WaitForDSR and WaitForDCD poll a modem line until it rises, the timeout passes
 * or the port closes.
 */
using System;
using System.IO.Ports;

namespace IODevice.IOSerial.DotNetSerial
{
	/// <summary>
	/// ISerialPort over System.IO.Ports.SerialPort. Settings pass straight to the port, so a
	/// timeout changed on an open port applies at once and keeps it open.
	/// </summary>
	public class DotNetSerialPort : ISerialPort
	{
		private readonly SerialPort _port = new SerialPort();
		/// <summary>
		/// Parity and StopBits read back the value last set, not the port's. So StopBits None reads
		/// None although the port sends one stop bit.
		/// </summary>
		private eParity _parity = eParity.None;
		private eStopBits _stopBits = eStopBits.One;

		public string PortName
		{
			get { return _port.PortName; }
			set { _port.PortName = value; }
		}

		public int BaudRate
		{
			get { return _port.BaudRate; }
			set { _port.BaudRate = value; }
		}

		public eParity Parity
		{
			get { return _parity; }
			set
			{
				switch (value)
				{
					case eParity.Even: _port.Parity = System.IO.Ports.Parity.Even; break;
					case eParity.Odd: _port.Parity = System.IO.Ports.Parity.Odd; break;
					case eParity.Mark: _port.Parity = System.IO.Ports.Parity.Mark; break;
					case eParity.Space: _port.Parity = System.IO.Ports.Parity.Space; break;
					// eParity.None and any value outside the enum both map to no parity.
					default: _port.Parity = System.IO.Ports.Parity.None; break;
				}
				_parity = value;
			}
		}

		public int DataBits
		{
			get { return _port.DataBits; }
			set { _port.DataBits = value; }
		}

		public eStopBits StopBits
		{
			get { return _stopBits; }
			set
			{
				switch (value)
				{
					case eStopBits.OnePointFive: _port.StopBits = System.IO.Ports.StopBits.OnePointFive; break;
					case eStopBits.Two: _port.StopBits = System.IO.Ports.StopBits.Two; break;
					// System.IO.Ports refuses StopBits.None: a frame always has one stop bit.
					default: _port.StopBits = System.IO.Ports.StopBits.One; break;
				}
				_stopBits = value;
			}
		}

		public bool DtrEnable
		{
			get { return _port.DtrEnable; }
			set { _port.DtrEnable = value; }
		}

		public bool RtsEnable
		{
			get { return _port.RtsEnable; }
			set { _port.RtsEnable = value; }
		}

		public bool DiscardNull
		{
			get { return _port.DiscardNull; }
			set { _port.DiscardNull = value; }
		}

		public bool Connected
		{
			get { return _port.IsOpen; }
		}

		public uint ReadTimeout
		{
			// The port's default infinite timeout, -1, reads back as uint.MaxValue, and setting
			// uint.MaxValue casts back to -1.
			get { return (uint)_port.ReadTimeout; }
			set { _port.ReadTimeout = (int)value; }
		}

		public uint WriteTimeout
		{
			get { return (uint)_port.WriteTimeout; }
			set { _port.WriteTimeout = (int)value; }
		}

		/// <summary>
		/// On a port already open, nothing is reopened and the result is true; any exception from
		/// opening gives false.
		/// </summary>
		public bool Open()
		{
			if (!Connected)
			{
				try
				{
					_port.Open();
				}
				catch
				{
					return false;
				}
			}
			return Connected;
		}

		public void Close()
		{
			_port.Close();
		}

		public bool WaitForDSR(int iTimeout)
		{
			return WaitFor(() => _port.DsrHolding, iTimeout);
		}

		public bool WaitForDCD(int iTimeout)
		{
			return WaitFor(() => _port.CDHolding, iTimeout);
		}

		/// <summary>
		/// Polls every 10 ms, so a 100 ms timeout allows about ten checks. A timeout of 0 checks
		/// the line once, and a port closed before or during the wait gives false.
		/// </summary>
		private bool WaitFor(Func<bool> signal, int iTimeout)
		{
			var end = DateTime.UtcNow.AddMilliseconds(iTimeout);
			while (Connected && !signal())
			{
				if (DateTime.UtcNow >= end)
				{
					return false;
				}
				System.Threading.Thread.Sleep(10);
			}
			return Connected;
		}

		public void Purge(bool bPurgeRX, bool bPurgeTX)
		{
			if (bPurgeRX)
			{
				_port.DiscardInBuffer();
			}
			if (bPurgeTX)
			{
				_port.DiscardOutBuffer();
			}
		}

		/// <summary>
		/// Exceptions other than a timeout, such as writing to a closed port, reach the caller.
		/// </summary>
		public uint Write(byte[] data, uint uiBytes)
		{
			try
			{
				_port.Write(data, 0, (int)uiBytes);
				return uiBytes;
			}
			catch (TimeoutException)
			{
				// A write that times out reports 0 bytes rather than throwing.
				return 0;
			}
		}

		public byte ReadByte()
		{
			// Throws TimeoutException when nothing arrives within ReadTimeout.
			return (byte)_port.ReadByte();
		}
	}
}
