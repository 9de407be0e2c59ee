using System;
using Microsoft.Win32.SafeHandles;
using IODevice.Win32;

namespace IODevice.IOSerial.Win32Serial
{
	/// <summary>
	/// ISerialPort over a raw Win32 file handle. Every setting change, timeouts included, closes
	/// the handle, and the new value applies from the next Open.
	/// </summary>
	public class Win32SerialPort : ISerialPort
	{
		private SafeFileHandle _PortHandle;
		private bool _disposed;

		private string _PortName; // name of serial port
		private int _BaudRate; // baud rate
		private eParity _Parity; // parity [0 = even, 1 = odd, 2 =  none, 3 = mark, 4 = space]
		private int _DataBits; // data bits
		private eStopBits _StopBits; // stop bits [0 = 1, 1 = 1.5, 2 = 2]
		private bool _DtrEnable; // dtr enable?
		private bool _RtsEnable; // rts enable?
		private bool _DiscardNull; // discard null bytes when receiving data

		private uint _ReadTimeout;
		private uint _WriteTimeout;

		public Win32SerialPort()
		{
			_PortHandle = null;
			_ReadTimeout = 1250;
			_WriteTimeout = 1250;
			_disposed = false;
		}

		~Win32SerialPort()
		{
			// do not re-create Dispose clean-up code here.
			// calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Closes the handle on the finalizer path as well as on Dispose.
			if (!_disposed)
			{
				Close();
				_disposed = true;
			}
		}

		public string PortName
		{
			get { return _PortName; }
			set
			{
				if (value == _PortName)
				{
					return;
				}
				Close(); // close port
				_PortName = value;
			}
		}

		public int BaudRate
		{
			get { return _BaudRate; }
			set
			{
				if (value == _BaudRate)
				{
					return;
				}
				Close();
				_BaudRate = value;
			}
		}

		public eParity Parity
		{
			get { return _Parity; }
			set
			{
				if (value == _Parity)
				{
					return;
				}
				Close();
				_Parity = value;
			}
		}

		public int DataBits
		{
			get { return _DataBits; }
			set
			{
				if (value == _DataBits)
				{
					return;
				}
				Close();
				_DataBits = value;
			}
		}

		public eStopBits StopBits
		{
			get { return _StopBits; }
			set
			{
				if (value == _StopBits)
				{
					return;
				}
				Close();
				_StopBits = value;
			}
		}

		public bool DtrEnable
		{
			get { return _DtrEnable; }
			set
			{
				if (value == _DtrEnable)
				{
					return;
				}
				Close();
				_DtrEnable = value;
			}
		}

		public bool RtsEnable
		{
			get { return _RtsEnable; }
			set
			{
				if (value == _RtsEnable)
				{
					return;
				}
				Close();
				_RtsEnable = value;
			}
		}

		public bool DiscardNull
		{
			get { return _DiscardNull; }
			set
			{
				if (value == _DiscardNull)
				{
					return;
				}
				Close();
				_DiscardNull = value;
			}
		}

		public bool Connected
		{
			// A failed CreateFile leaves an invalid handle, which counts as not connected, so the
			// next Open tries again.
			get { return _PortHandle != null && !_PortHandle.IsInvalid; }
		}

		public uint ReadTimeout
		{
			get { return _ReadTimeout; }
			set
			{
				if (value == _ReadTimeout)
				{
					return;
				}
				Close();
				_ReadTimeout = value;
			}
		}

		public uint WriteTimeout
		{
			get { return _WriteTimeout; }
			set
			{
				if (value == _WriteTimeout)
				{
					return;
				}
				Close();
				_WriteTimeout = value;
			}
		}

		public bool Open()
		{
			if (Connected)
			{
				return true;
			}
			// The "\\.\" device prefix is required for ports above COM9, such as COM10.
			var portName = $"\\\\.\\{PortName}";
			// Share mode 0 opens the port exclusively, so a port already held elsewhere fails
			// here.
			_PortHandle = Win32Imports.CreateFile(portName, Win32Imports.GENERIC_READ | Win32Imports.GENERIC_WRITE, 0,
				IntPtr.Zero, Win32Imports.OPEN_EXISTING, 0, IntPtr.Zero);
			if (_PortHandle.IsInvalid)
			{
				return false;
			}
			var commTimeouts = new COMMTIMEOUTS();
			// Win32 limits a read to multiplier × bytes + constant. With ReadTimeout 1250, reading
			// one byte waits at most 1251 ms. A gap between bytes longer than ReadTimeout also
			// ends the read.
			commTimeouts.ReadIntervalTimeout = ReadTimeout; // maximum time allowed to elapse before the arrival of the next byte on the communications line, in milliseconds
			commTimeouts.ReadTotalTimeoutConstant = ReadTimeout; // The constant used to calculate the total time-out period for read ops, in ms
			// A write of 100 bytes with WriteTimeout 1250 may take up to 1350 ms.
			commTimeouts.WriteTotalTimeoutConstant = WriteTimeout; // The constant used to calculate the total time-out period for write ops in ms
			commTimeouts.WriteTotalTimeoutMultiplier = 1; // The multiplier used to calculate the total time-out period for write ops, in ms
			commTimeouts.ReadTotalTimeoutMultiplier = 1; // A multiplier used to calculate the total time-out period for read ops in a byte cnt
			Win32Imports.SetCommTimeouts(_PortHandle, ref commTimeouts);
			return Connected;
		}

		public void Close()
		{
			if (Connected)
			{
				_PortHandle.Dispose(); // close serial port
				_PortHandle = null;
			}
		}

		public bool WaitForDSR(int iTimeout)
		{
			// Always false: no modem line is queried.
			return false;
		}

		public bool WaitForDCD(int iTimeout)
		{
			return false;
		}

		// purge all data from port
		public void Purge(bool bPurgeRX, bool bPurgeTX)
		{
			if (!Connected)
			{
				throw new InvalidOperationException("Port not open");
			}
			uint dwPurgeFlags = 0;
			if (bPurgeRX)
			{
				dwPurgeFlags |= Constants.PURGE_RXCLEAR | Constants.PURGE_RXABORT;
			}
			if (bPurgeTX)
			{
				dwPurgeFlags |= Constants.PURGE_TXCLEAR | Constants.PURGE_TXABORT;
			}
			// With both flags false, PurgeComm is not called.
			if (dwPurgeFlags != 0)
			{
				Win32Imports.PurgeComm(_PortHandle, dwPurgeFlags);
			}
		}

		public uint Write(byte[] data, uint uiBytes)
		{
			if (!Connected)
			{
				throw new InvalidOperationException("Port not open");
			}
			uint dwActBytes;
			// A failed WriteFile reports 0 bytes rather than throwing.
			if (!Win32Imports.WriteFile(_PortHandle, data, uiBytes, out dwActBytes, IntPtr.Zero))
			{
				dwActBytes = 0;
			}
			return dwActBytes;
		}

		public byte ReadByte()
		{
			if (!Connected)
			{
				throw new InvalidOperationException("Port not open");
			}
			var buffer = new byte[1];
			// A read that returns no byte on timeout becomes an exception. TIOSerial uses that
			// exception to end a read pass.
			if (Read(ref buffer, 1) == 1)
			{
				return buffer[0];
			}
			throw new InvalidOperationException("No data available");
		}

		public uint Read(ref byte[] data, uint uiBytes)
		{
			if (!Connected)
			{
				throw new InvalidOperationException("Port not open");
			}
			uint dwActBytes;
			if (!Win32Imports.ReadFile(_PortHandle, data, uiBytes, out dwActBytes, IntPtr.Zero))
			{
				dwActBytes = 0;
			}
			return dwActBytes;
		}
	}
}
