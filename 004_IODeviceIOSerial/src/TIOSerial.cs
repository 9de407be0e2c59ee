using System;
using System.Collections.Generic;
using System.Text;
using IODevice.IOSerial.VPortMonitor;

namespace IODevice.IOSerial
{
	/// <summary>
	/// Serial device wrapper. It keeps its own copy of the port settings and applies them to the
	/// port object on each SerialOpen. Every read and write updates the byte counters and raises a
	/// receive or transmit event.
	/// </summary>
	public class TIOSerial : IIODevice
	{
		private enum CommEventType { Transmit, Receive }

		private ISerialPort _serialPort;
		private bool _disposed;
		private List<PortInfo> _portList = new List<PortInfo>();
		/// <summary>
		/// Created in the constructor and disposed with this object. Its plug and unplug events
		/// close the open port and rebuild PortList.
		/// </summary>
		private readonly IVPortMonitor _portMonitor;

		private string _serialPortName; // name of the serial port
		private int _serialBaudRate; // baudrate
		private byte _numRetries; // # of communication retries
		private eParity _serialParity; // parity [0 = even, 1 = odd, 2 =  none, 3 = mark, 4 = space]
		private int _serialDataBits; // data bits [4 to 8 bits]
		private eStopBits _serialStopBits; // stop bits [0 = 1, 1 = 1.5, 2 = 2]
		private bool _serialDtrEnable; // dtr enable?
		private bool _serialRtsEnable; // rts enable?
		private bool _serialDiscardNull; // discard null bytes when receiving data
		private uint _readTimeout; // read timeout in ms
		private uint _writeTimeout; // write timeout in ms
		private uint _bytesRx; // number of bytes received
		private uint _bytesTx; // number of bytes transmitted

		public event CommEventHandler OnCommReceiveEvent;
		public event CommEventHandler OnCommTransmitEvent;

		public event EventHandler OnPortListChangedEvent;
		public event EventHandler OnConnectedChangeEvent;

		public TIOSerial()
		{
			_portMonitor = new WmiVPortMonitor();
			// The handler is attached before Start so that no device event is missed.
			_portMonitor.OnVPortEvent += OnVPortMonitorEvent;

			_serialBaudRate = 19200;
			_serialParity = eParity.None;
			_serialDataBits = 8;
			_serialStopBits = eStopBits.One;
			_serialDtrEnable = false;
			_serialRtsEnable = false;
			_serialDiscardNull = false;
			_readTimeout = 3000;
			_writeTimeout = 3000;
			_numRetries = 0;
			_bytesRx = 0;
			_bytesTx = 0;

			// No subscriber can be attached yet, so this first OnPortListChangedEvent reaches
			// nobody. Read PortList after construction.
			RefreshPortList();

			StartVPortMonitor();
		}

		~TIOSerial()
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
			// An open port is closed on Dispose, and the port monitor is released. A second call
			// does nothing.
			if (!_disposed)
			{
				if (disposing)
				{
					SerialClose();
				}
				_portMonitor.Dispose();
				_disposed = true;
			}
		}

		/// <summary>
		/// Called from the WMI watcher's callback thread, so OnConnectedChangeEvent and
		/// OnPortListChangedEvent raised from here run on that thread.
		/// </summary>
		private void OnVPortMonitorEvent(object sender, VPortEventType eventType, PortInfo portInfo)
		{
			// The port is closed before the list is rebuilt, so unplugging the open device raises
			// OnConnectedChangeEvent before OnPortListChangedEvent. Names are compared exactly and
			// case-sensitively.
			if(eventType == VPortEventType.Removed && SerialPortName == portInfo.PortName)
			{
				SerialClose();
			}
			RefreshPortList();
		}

		public void StartVPortMonitor()
		{
			_portMonitor.Start();
		}

		public void StopVPortMonitor()
		{
			_portMonitor.Stop();
		}

		// whether the serial port is connected
		public bool Connected
		{
			get { return _serialPort != null && _serialPort.Connected; }
		}

		// name of serial port (COM port name)
		public string SerialPortName
		{
			get { return _serialPortName; }
			set
			{
				// As in every setting property below except the timeouts: the same value leaves an
				// open port open, while any change closes it. The new value applies from the next
				// SerialOpen.
				if (value == _serialPortName)
				{
					return;
				}
				SerialClose();
				_serialPortName = value;
			}
		}

		public int SerialBaudRate
		{
			get { return _serialBaudRate; }
			set
			{
				if (value == _serialBaudRate)
				{
					return;
				}
				SerialClose();
				_serialBaudRate = value;
			}
		}

		// open serial port
		// return:	true = successful
		//			false = failed
		public bool SerialOpen(short numRetries, int retryDelay)
		{
			short i;
			// numRetries counts extra attempts after the first, and each failure sleeps, including
			// the last. With numRetries 2 and retryDelay 500 there are up to 3 attempts and 1500
			// ms of sleep. A negative value makes no attempt and returns false.
			for (i = 0; i <= numRetries; i++)
			{
				if (SerialOpen())
				{
					return true;
				}
				System.Threading.Thread.Sleep(retryDelay);
			}
			return false;
		}
		// open serial port
		// return:	true = successful
		//			false = failed
		public bool SerialOpen()
		{
			// An open port is not reconfigured. Any setting change has already closed it through
			// its setter.
			if (Connected)
			{
				return true;
			}
			try
			{
				// A port object kept from a failed open is reused and given the current settings.
				if (!(_serialPort is DotNetSerial.DotNetSerialPort))
				{
					_serialPort = new DotNetSerial.DotNetSerialPort();
				}
				_serialPort.PortName = SerialPortName;
				_serialPort.BaudRate = SerialBaudRate;
				_serialPort.Parity = SerialParity;
				_serialPort.DataBits = SerialDataBits;
				_serialPort.StopBits = SerialStopBits;
				_serialPort.DtrEnable = SerialDtrEnable;
				_serialPort.RtsEnable = SerialRtsEnable;
				_serialPort.DiscardNull = _serialDiscardNull;
				_serialPort.ReadTimeout = _readTimeout;
				_serialPort.WriteTimeout = _writeTimeout;
				if (_serialPort.Open())
				{
					// Raised only when the open succeeds. A failed open raises nothing.
					if (OnConnectedChangeEvent != null) { OnConnectedChangeEvent(this, EventArgs.Empty); }
					return true;
				}
				return false;
			}
			catch
			{
				// Any exception while configuring or opening is reported as false.
				return false;
			}
		}

		// close serial port
		public void SerialClose()
		{
			// When not connected, no event is raised and a port object kept from a failed open
			// stays in place.
			if (!Connected)
			{
				return;
			}
			try
			{
				_serialPort.Close(); // close serial port
			}
			catch
			{
				// do nothing
			}
			finally
			{
				// The reference is dropped even if Close threw, so Connected turns false and the
				// next SerialOpen builds a new port object.
				_serialPort = null;
			}
			if (OnConnectedChangeEvent != null) { OnConnectedChangeEvent(this, EventArgs.Empty); }
		}

		// do a communication event (i.e. byte sent or received)
		private void DoCommEvent(CommEventType cType, int bytes, string data)
		{
			if (cType == CommEventType.Receive)
			{
				if (OnCommReceiveEvent != null)
				{
					OnCommReceiveEvent(this, bytes, data);
				}
			}
			else
			{
				if (OnCommTransmitEvent != null)
				{
					OnCommTransmitEvent(this, bytes, data);
				}
			}
		}

		// do a communication event (i.e. byte sent or received)
		private void DoCommEvent(CommEventType cType, int bytes, byte[] data)
		{
			// The event text is a hex dump of at most bytes entries, two uppercase digits each,
			// with no separator: {0x0A, 0xFF} with bytes 2 gives "0AFF".
			var sb = new StringBuilder();
			var i = data.Length;
			if (i > bytes)
			{
				i = bytes;
			}
			for (var j = 0; j < i; j++)
			{
				sb.Append(data[j].ToString("X2"));
			}
			DoCommEvent(cType, bytes, sb.ToString());
		}

		// purge all data from port
		public void Purge(bool bPurgeRx, bool bPurgeTx)
		{
			if (Connected)
			{
				_serialPort.Purge(bPurgeRx, bPurgeTx);
			}
		}

		// wait for DSR signal
		// iTimeout - time (in ms) to wait
		// return: true = DSR signal came on, false = timeout
		public bool WaitForDSR(int iTimeout)
		{
			return Connected && _serialPort.WaitForDSR(iTimeout);
		}

		// wait for DCD signal
		// iTimeout - time (in ms) to wait
		// return: true = DCD signal came on, false = timeout
		public bool WaitForDCD(int iTimeout)
		{
			return Connected && _serialPort.WaitForDCD(iTimeout);
		}

		// write to serial port with retries
		// data    - data [in] to be transmitted
		// uiBytes - number of bytes to write [in]
		// return  - number of bytes transmitted

		public uint Write(byte[] data, uint uiBytes)
		{
			// The read and write methods return 0, null or empty when not connected instead of
			// throwing.
			if (!Connected)
			{
				return 0;
			}
			// A removed device closes the port on the monitor thread and drops _serialPort, so
			// this call keeps its own reference.
			var serialPort = _serialPort;
			uint uiActBytes = 0;
			byte i = 0;
			do
			{
				uiActBytes += serialPort.Write(data[(int)uiActBytes..], uiBytes - uiActBytes);
				// The loop stops once the total reaches uiBytes or the port drops. Otherwise it
				// runs at most _numRetries + 1 passes.
				if (!serialPort.Connected || uiActBytes >= uiBytes)
				{
					break;
				}
				i++;
			} while (i <= _numRetries);
			_bytesTx += uiActBytes;
			// Raised even when nothing was sent, with an empty data string.
			DoCommEvent(CommEventType.Transmit, (int)uiActBytes, data);
			return uiActBytes;
		}

		// write to serial port with retries
		// data    - data [in] to be transmitted
		// uiBytes - number of bytes to write [in]
		// return  - number of bytes transmitted

		public uint Write(string data, uint uiBytes)
		{
			if (!Connected)
			{
				return 0;
			}
			// uiBytes counts UTF-8 bytes, not characters: "é" encodes to 2 bytes.
			var bytes = Encoding.UTF8.GetBytes(data);
			return Write(bytes, uiBytes);
		}

		/// <summary>
		/// Reads bytes until ReadByte throws or the port drops, and the exception ends a pass. A
		/// further pass is made only when a pass got nothing. Returns null when no byte arrived.
		/// </summary>
		public byte[] ReadAllBytes()
		{
			if (!Connected)
			{
				return null;
			}
			// As in Write, this call keeps its own reference to the port.
			var serialPort = _serialPort;
			var bytes = new List<byte>();
			byte i = 0;
			do
			{
				try
				{
					while (serialPort.Connected)
					{
						var data = serialPort.ReadByte();
						bytes.Add(data);
					}
				}
				catch { }
				if (!serialPort.Connected || bytes.Count != 0)
				{
					break; // we were successful
				}
				i++;
			} while (i <= _numRetries); // re-try?
			if (bytes.Count > 0)
			{
				// have > 0 bytes, return the data received
				var byteArray = bytes.ToArray();
				DoCommEvent(CommEventType.Receive, byteArray.Length, byteArray);
				_bytesRx += (uint)byteArray.Length;
				return byteArray;
			}
			// timeout - null
			return null;
		}

		public string ReadAllText()
		{
			// Never returns null: no data, or no connection, gives an empty string.
			var result = string.Empty;
			if (!Connected)
			{
				return result;
			}
			var bytes = ReadAllBytes();
			if (bytes != null)
			{
				result = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
			}
			return result;
		}

		// read from serial port with retries
		// data    - data [out] that has been read
		// uiBytes - number of bytes to read [in]
		// return  - number of bytes read
		public uint Read(ref byte[] data, uint uiBytes)
		{
			if (!Connected)
			{
				return 0;
			}
			// As in Write, this call keeps its own reference to the port.
			var serialPort = _serialPort;
			uint uiActBytes = 0;
			// Nothing is read unless uiBytes is above 0 and data holds at least uiBytes bytes. In
			// that case the method returns 0.
			if (uiBytes > 0 && data.Length >= uiBytes)
			{
				byte i = 0;
				do
				{
					try
					{
						while (serialPort.Connected && uiActBytes < uiBytes)
						{
							// A later pass continues at uiActBytes, so the buffer fills in order.
							data[uiActBytes] = serialPort.ReadByte();
							uiActBytes++;
						}
					}
					catch { }
					// A pass that gets some bytes but fewer than uiBytes ends the loop, so a
					// partial count can be returned.
					if (!serialPort.Connected || uiActBytes != 0)
					{
						break; // we were successful
					}
					i++;
				} while (i <= NumRetries); // re-try?
				if (uiActBytes > 0)
				{
					_bytesRx += uiActBytes;
					// The event text covers only the first uiActBytes bytes of data.
					DoCommEvent(CommEventType.Receive, (int)uiActBytes, data);
				}
			}
			return uiActBytes;
		}

		// read from serial port with retries
		// data    - data [out] that has been read
		// uiBytes - number of bytes to read [in]
		// return  - number of bytes read
		public uint Read(out string data, uint uiBytes)
		{
			data = string.Empty;
			if (!Connected)
			{
				return 0;
			}
			// The buffer is sized exactly uiBytes, so uiBytes 0 reads nothing and returns 0.
			var byteArray = new byte[uiBytes];
			var uiActBytes = Read(ref byteArray, uiBytes);
			data = (uiActBytes > 0) ? Encoding.UTF8.GetString(byteArray, 0, (int)uiActBytes) : string.Empty;
			return uiActBytes;
		}

		// read from serial port with retries until a delimiter is observed
		// data   - data [out] that has been read
		// delim  - delimiter to be observed
		// return - number of bytes read (including the delimiter)
		public uint ReadDelim(out string data, char delim)
		{
			data = string.Empty;
			if (!Connected)
			{
				return 0;
			}
			// As in Write, this call keeps its own reference to the port.
			var serialPort = _serialPort;
			uint uiByteCnt = 0;
			var sb = new StringBuilder();
			byte i = 0;
			do
			{
				try
				{
					char j;
					do
					{
						// Each byte becomes the char with the same code, with no UTF-8 decoding. A
						// delimiter above 255 therefore never matches.
						j = Convert.ToChar(serialPort.ReadByte());
						sb.Append(j);
						uiByteCnt++;
					} while ((serialPort.Connected) && (j != delim));
					// The inner loop ends on the delimiter or when the port drops, and this break
					// leaves the outer loop too. A retry happens only when ReadByte threw. The
					// returned text includes the delimiter.
					break; // read terminated with delim
				}
				catch {/*do nothing*/ }
				if (!serialPort.Connected || uiByteCnt != 0)
				{
					break;
				}
				i++;
			} while (i <= _numRetries); // re-try?
			// This also runs when nothing was read, raising a receive event with a count of 0.
			_bytesRx += uiByteCnt;
			data = sb.ToString();
			DoCommEvent(CommEventType.Receive, (int)uiByteCnt, data);
			return uiByteCnt;
		}

		// read from serial port with retries until a delimiter is observed
		// data    - data [out] that has been read
		// delim   - delimiter to be observed
		// return  - number of bytes read (including the delimiter)
		public uint ReadDelim(out byte[] data, byte delim)
		{
			data = null;
			if (!Connected)
			{
				return 0;
			}
			// As in Write, this call keeps its own reference to the port.
			var serialPort = _serialPort;
			uint uiByteCnt = 0;
			byte i = 0;
			var bytes = new List<byte>();
			byte j;
			do
			{
				try
				{
					do
					{
						j = serialPort.ReadByte();
						bytes.Add(j);
						uiByteCnt++;
					} while ((serialPort.Connected) && (j != delim));
					break; // read terminated with delim
				}
				catch {/*do nothing*/ }
				if (!serialPort.Connected || uiByteCnt != 0)
				{
					break;
				}
				i++;
			} while (i <= _numRetries); // re-try?
			_bytesRx += uiByteCnt;
			// Never null once connected: no data gives an empty array.
			data = bytes.ToArray();
			DoCommEvent(CommEventType.Receive, (int)uiByteCnt, data);
			return uiByteCnt;
		}

		// number of retries
		public byte NumRetries
		{
			get { return _numRetries; }
			set { _numRetries = value; }
		}

		public eParity SerialParity
		{
			get { return _serialParity; }
			set
			{
				if (value == _serialParity) { return; }
				SerialClose();
				_serialParity = value;
			}
		}

		public int SerialDataBits
		{
			get { return _serialDataBits; }
			set
			{
				if (value == _serialDataBits)
				{
					return;
				}
				SerialClose();
				_serialDataBits = value;
			}
		}

		public eStopBits SerialStopBits
		{
			get { return _serialStopBits; }
			set
			{
				if (value == _serialStopBits)
				{
					return;
				}
				SerialClose();
				_serialStopBits = value;
			}
		}

		public bool SerialDtrEnable
		{
			get { return _serialDtrEnable; }
			set
			{
				if (value == _serialDtrEnable)
				{
					return;
				}
				SerialClose();
				_serialDtrEnable = value;
			}
		}

		public bool SerialRtsEnable
		{
			get { return _serialRtsEnable; }
			set
			{
				if (value == _serialRtsEnable)
				{
					return;
				}
				SerialClose();
				_serialRtsEnable = value;
			}
		}

		public bool SerialDiscardNull
		{
			get { return _serialDiscardNull; }
			set
			{
				if (value == _serialDiscardNull)
				{
					return;
				}
				SerialClose();
				_serialDiscardNull = value;
			}
		}

		public uint ReadTimeout
		{
			get { return _readTimeout; }
			set
			{
				if (value == _readTimeout)
				{
					return;
				}
				// Timeouts do not close the port here. The value is also handed to the current
				// port object.
				if (_serialPort != null)
				{
					_serialPort.ReadTimeout = value;
				}
				_readTimeout = value;
			}
		}

		public uint WriteTimeout
		{
			get { return _writeTimeout; }
			set
			{
				if (value == _writeTimeout)
				{
					return;
				}
				if (_serialPort != null)
				{
					_serialPort.WriteTimeout = value;
				}
				_writeTimeout = value;
			}
		}

		/// <summary>
		/// Callers may set the counter, e.g. to 0, to restart counting.
		/// </summary>
		public uint BytesRX { get { return _bytesRx; } set { _bytesRx = value; } }

		public uint BytesTX { get { return _bytesTx; } set { _bytesTx = value; } }


		public PortInfo[] PortList
		{
			// Returns a copy, so callers cannot change the internal list.
			get { return _portList.ToArray(); }
		}

		private void RefreshPortList()
		{
			// The list object is replaced rather than edited, so a PortList array taken earlier
			// does not change.
			_portList = new List<PortInfo>(_portMonitor.GetPortList());
			if (OnPortListChangedEvent != null)
			{
				OnPortListChangedEvent(this, EventArgs.Empty);
			}
		}
	}
}
