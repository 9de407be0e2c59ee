// Stand-in for the instrument: a simulated device that answers the library's Modbus requests on a
// serial port (one end of a socat pty pair). It holds registers and files in memory and computes
// every answer from them. It is written from what the library sends, not from any device firmware.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace Instrument
{
	/// <summary>Thrown by a function handler to answer with a Modbus exception reply.</summary>
	public class ModbusException : Exception
	{
		public const byte IllegalFunction = 1, IllegalDataAddress = 2, IllegalDataValue = 3;

		public ModbusException(byte code) { Code = code; }

		public byte Code { get; private set; }
	}

	public partial class SimulatedInstrument : IDisposable
	{
		// Register numbers in the 4xxxx numbering the library uses; on the wire 40001 is address 0.
		public const ushort AppCodeVersion = 49924, BootCodeVersion = 49925, LargeFileXferCtrl = 49926,
			LargeFileSize = 49927, LargeFileNumber = 49929, ProgramSequenceResult = 49935,
			ProgramSequenceParameter = 49936, ProgramSequenceCode = 49937, SmallFileXferCtrl = 49957,
			SmallFileSize = 49958, SmallFileNumber = 49959, ControllerTime = 49981, SerialNumber = 49993,
			InstrumentID = 49996, ManufactureID = 49997;
		// Transfer control values: none, read, write, ready (active), failed (nack).
		public const ushort XferNone = 0, XferRead = 1, XferWrite = 2, XferActive = 3, XferNack = 4;
		public const ushort EnableSerialNumberWrites = 31281, DisableSerialNumberWrites = 31282;
		/// <summary>Flow measurement: parameter 0 starts one, 1 asks its status (0 none, 1 done, 2 running).</summary>
		public const ushort MeasureFlow = 0x8003;

		private static readonly DateTime Y2K = new DateTime(2000, 1, 1);

		private readonly SerialPort _port;
		private readonly Thread _thread;
		private volatile bool _running = true;
		private readonly object _lock = new object();
		private readonly Dictionary<ushort, ushort> _registers = new Dictionary<ushort, ushort>();
		private readonly HashSet<ushort> _lockedRegisters = new HashSet<ushort>();
		private readonly Dictionary<ushort, ushort[]> _unlockSequences = new Dictionary<ushort, ushort[]>();
		private readonly Dictionary<ushort, ushort[]> _lockSequences = new Dictionary<ushort, ushort[]>();
		private TimeSpan _clockOffset;
		private byte[] _transfer;

		/// <summary>Files by file number.</summary>
		public Dictionary<ushort, byte[]> Files { get; } = new Dictionary<ushort, byte[]>();

		/// <summary>Program sequences by code: the parameter in, the result out.</summary>
		public Dictionary<ushort, Func<ushort, ushort>> Sequences { get; } = new Dictionary<ushort, Func<ushort, ushort>>();

		/// <summary>Request handlers by function code: the request PDU (from the function code on,
		/// without address and checksum) in, the reply PDU out.</summary>
		public Dictionary<byte, Func<byte[], byte[]>> Functions { get; } = new Dictionary<byte, Func<byte[], byte[]>>();

		public byte Address { get; set; }
		/// <summary>32-bit values (time, file size) are held high word first when set.</summary>
		public bool HighWordFirst { get; set; }
		/// <summary>Receive and send buffer sizes reported by Report Slave ID.</summary>
		public byte InputBufferSize { get; set; } = 255;
		public byte OutputBufferSize { get; set; } = 255;
		public byte TemplateVersion { get; set; } = 1;
		public byte MaxResponseTime { get; set; } = 2;
		/// <summary>The number of next replies sent with a wrong checksum, as on a noisy line.</summary>
		public int CorruptReplies { get; set; }
		/// <summary>How long a flow measurement runs.</summary>
		public int MeasurementMilliseconds { get; set; } = 200;
		/// <summary>Requests served, including those answered with an exception.</summary>
		public int RequestCount { get; private set; }

		public SimulatedInstrument(string portName, byte address = 1, bool largeFileTransfer = true)
		{
			Address = address;
			Registers(SerialNumber, 0x0001, 0x0203, 0x0405);
			Registers(InstrumentID, 950);
			Registers(ManufactureID, 1);
			Registers(AppCodeVersion, 123);
			Registers(BootCodeVersion, 45);
			Registers(ControllerTime, 0, 0);
			Registers(ProgramSequenceResult, 0, 0, 0);
			Registers(SmallFileXferCtrl, XferNone, 0, 0);
			if (largeFileTransfer)
			{
				Registers(LargeFileXferCtrl, XferNone, 0, 0, 0);
			}
			AddWriteLock(EnableSerialNumberWrites, DisableSerialNumberWrites, SerialNumber, SerialNumber + 1, SerialNumber + 2);
			Sequences[MeasureFlow] = Measure;

			Functions[3] = ReadHoldingRegisters;
			Functions[6] = WriteSingleRegister;
			Functions[16] = WriteMultipleRegisters;
			Functions[17] = ReportSlaveID;
			Functions[20] = ReadFileRecord;
			Functions[21] = WriteFileRecord;
			Functions[65] = ReadLargeFileBlock;
			Functions[66] = WriteLargeFileBlock;
			AddDescriptorFunctions();

			_port = new SerialPort(portName, 19200) { ReadTimeout = 20 };
			_port.Open();
			_thread = new Thread(Run) { IsBackground = true };
			_thread.Start();
		}

		public void Dispose()
		{
			_running = false;
			_thread.Join();
			_port.Close();
		}

		/// <summary>Defines consecutive registers from the first one with the given values.</summary>
		public void Registers(ushort first, params ushort[] values)
		{
			lock (_lock)
			{
				for (var i = 0; i < values.Length; i++)
				{
					_registers[(ushort)(first + i)] = values[i];
				}
			}
		}

		public ushort Register(ushort number)
		{
			lock (_lock)
			{
				return _registers[number];
			}
		}

		/// <summary>The registers refuse writes until the unlock sequence runs; the lock sequence
		/// refuses them again. Sequences already guarding other registers guard these too.</summary>
		public void AddWriteLock(ushort unlockCode, ushort lockCode, params ushort[] registers)
		{
			_lockedRegisters.UnionWith(registers);
			_unlockSequences[unlockCode] = _unlockSequences.TryGetValue(unlockCode, out var unlocks) ? [.. unlocks, .. registers] : registers;
			_lockSequences[lockCode] = _lockSequences.TryGetValue(lockCode, out var locks) ? [.. locks, .. registers] : registers;
		}

		/// <summary>The instrument's clock, kept as seconds from 2000 in ControllerTime.</summary>
		public DateTime Clock
		{
			get { return DateTime.UtcNow + _clockOffset; }
			set { _clockOffset = value - DateTime.UtcNow; }
		}

		private void Run()
		{
			var frame = new List<byte>();
			var buffer = new byte[4096];
			while (_running)
			{
				int count;
				try
				{
					count = _port.Read(buffer, 0, buffer.Length);
				}
				catch (TimeoutException)
				{
					// A silence ends an RTU frame.
					if (frame.Count > 0 && frame[0] != ':')
					{
						ServeRtu(frame.ToArray());
						frame.Clear();
					}
					continue;
				}
				catch (Exception)
				{
					return;
				}
				for (var i = 0; i < count; i++)
				{
					frame.Add(buffer[i]);
					if (frame[0] == ':' && buffer[i] == '\n')
					{
						ServeAscii(Encoding.ASCII.GetString(frame.ToArray()));
						frame.Clear();
					}
				}
			}
		}

		private void ServeRtu(byte[] frame)
		{
			// A frame with a wrong checksum or for another address gets no answer.
			if (frame.Length < 4 || Crc(frame, frame.Length - 2) != (frame[frame.Length - 2] | frame[frame.Length - 1] << 8))
			{
				return;
			}
			var reply = Serve(frame, frame.Length - 2);
			if (reply == null)
			{
				return;
			}
			var crc = Crc(reply, reply.Length);
			var output = new byte[reply.Length + 2];
			reply.CopyTo(output, 0);
			output[reply.Length] = (byte)crc;
			output[reply.Length + 1] = (byte)(crc >> 8);
			if (CorruptReplies > 0)
			{
				CorruptReplies--;
				output[output.Length - 1] ^= 0xFF;
			}
			_port.Write(output, 0, output.Length);
		}

		private void ServeAscii(string text)
		{
			var hex = text.Trim().TrimStart(':');
			if (hex.Length < 6 || hex.Length % 2 != 0)
			{
				return;
			}
			var frame = Convert.FromHexString(hex);
			byte sum = 0;
			foreach (var b in frame)
			{
				sum += b;
			}
			if (sum != 0)
			{
				return;
			}
			var reply = Serve(frame, frame.Length - 1);
			if (reply == null)
			{
				return;
			}
			byte lrc = 0;
			foreach (var b in reply)
			{
				lrc -= b;
			}
			if (CorruptReplies > 0)
			{
				CorruptReplies--;
				lrc ^= 0xFF;
			}
			var output = ":" + Convert.ToHexString(reply) + lrc.ToString("X2") + "\r\n";
			_port.Write(output);
		}

		/// <summary>Answers a request of the given length (address first, no checksum), or null
		/// when it is not for this instrument.</summary>
		private byte[] Serve(byte[] frame, int length)
		{
			if (frame[0] != Address)
			{
				return null;
			}
			var pdu = new byte[length - 1];
			Array.Copy(frame, 1, pdu, 0, pdu.Length);
			byte[] answer;
			lock (_lock)
			{
				RequestCount++;
				try
				{
					if (!Functions.TryGetValue(pdu[0], out var handler))
					{
						throw new ModbusException(ModbusException.IllegalFunction);
					}
					answer = handler(pdu);
				}
				catch (ModbusException e)
				{
					answer = new byte[] { (byte)(pdu[0] | 0x80), e.Code };
				}
				catch (Exception)
				{
					answer = new byte[] { (byte)(pdu[0] | 0x80), ModbusException.IllegalDataValue };
				}
			}
			var reply = new byte[answer.Length + 1];
			reply[0] = Address;
			answer.CopyTo(reply, 1);
			return reply;
		}

		public static ushort Crc(byte[] data, int count)
		{
			var crc = 0xFFFF;
			for (var i = 0; i < count; i++)
			{
				crc ^= data[i];
				for (var bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
				}
			}
			return (ushort)crc;
		}

		private static ushort Word(byte[] pdu, int index)
		{
			return (ushort)(pdu[index] << 8 | pdu[index + 1]);
		}

		private static uint Long(byte[] pdu, int index)
		{
			return (uint)(Word(pdu, index) << 16 | Word(pdu, index + 2));
		}

		private static byte[] Concat(byte[] head, byte[] data, int offset, int count)
		{
			var result = new byte[head.Length + count];
			head.CopyTo(result, 0);
			Array.Copy(data, offset, result, head.Length, count);
			return result;
		}

		private ushort Get(ushort number)
		{
			if (number == ControllerTime || number == ControllerTime + 1)
			{
				var seconds = (uint)(Clock - Y2K).TotalSeconds;
				var high = (number == ControllerTime) == HighWordFirst;
				return (ushort)(high ? seconds >> 16 : seconds);
			}
			if (!_registers.TryGetValue(number, out var value))
			{
				throw new ModbusException(ModbusException.IllegalDataAddress);
			}
			return value;
		}

		private uint GetLong(ushort first)
		{
			var low = _registers[(ushort)(HighWordFirst ? first + 1 : first)];
			var high = _registers[(ushort)(HighWordFirst ? first : first + 1)];
			return (uint)(high << 16 | low);
		}

		private void SetLong(ushort first, uint value)
		{
			_registers[first] = (ushort)(HighWordFirst ? value >> 16 : value);
			_registers[(ushort)(first + 1)] = (ushort)(HighWordFirst ? value : value >> 16);
		}

		/// <summary>Checks every register of a write before any is changed.</summary>
		private void CheckWritable(ushort first, int count)
		{
			for (var i = 0; i < count; i++)
			{
				var number = (ushort)(first + i);
				if (!_registers.ContainsKey(number) || _lockedRegisters.Contains(number))
				{
					throw new ModbusException(ModbusException.IllegalDataAddress);
				}
			}
		}

		private void Set(ushort number, ushort value)
		{
			_registers[number] = value;
			if (number == ControllerTime + 1)
			{
				Clock = Y2K.AddSeconds(GetLong(ControllerTime));
			}
			else if (number == ProgramSequenceCode)
			{
				RunSequence(value, _registers[ProgramSequenceParameter]);
			}
			else if (number == LargeFileXferCtrl)
			{
				StartTransfer(LargeFileXferCtrl, LargeFileNumber, value, () => GetLong(LargeFileSize), size => SetLong(LargeFileSize, size));
			}
			else if (number == SmallFileXferCtrl)
			{
				// The small file size counts 16-bit registers.
				StartTransfer(SmallFileXferCtrl, SmallFileNumber, value, () => 2u * _registers[SmallFileSize],
					size => _registers[SmallFileSize] = (ushort)((size + 1) / 2));
			}
		}

		private void RunSequence(ushort code, ushort parameter)
		{
			ushort result = 0;
			if (_unlockSequences.TryGetValue(code, out var unlocked))
			{
				_lockedRegisters.ExceptWith(unlocked);
				result = 1;
			}
			else if (_lockSequences.TryGetValue(code, out var locked))
			{
				_lockedRegisters.UnionWith(locked);
				result = 1;
			}
			else if (Sequences.TryGetValue(code, out var sequence))
			{
				result = sequence(parameter);
			}
			_registers[ProgramSequenceResult] = result;
		}

		private DateTime? _measurementEnd;

		private ushort Measure(ushort parameter)
		{
			if (parameter == 0)
			{
				_measurementEnd = DateTime.UtcNow.AddMilliseconds(MeasurementMilliseconds);
				return 1;
			}
			return (ushort)(_measurementEnd == null ? 0 : DateTime.UtcNow >= _measurementEnd ? 1 : 2);
		}

		/// <summary>A read makes the file ready to be read; a write gets a buffer of the announced
		/// size; none ends a transfer, keeping a written file, and reads as failed afterwards.</summary>
		private void StartTransfer(ushort control, ushort fileNumber, ushort mode, Func<uint> getSize, Action<uint> setSize)
		{
			var file = _registers[fileNumber];
			if (mode == XferRead && Files.TryGetValue(file, out var data))
			{
				_transfer = data;
				setSize((uint)data.Length);
				_registers[control] = XferActive;
			}
			else if (mode == XferWrite)
			{
				_transfer = new byte[getSize()];
				Files[file] = _transfer;
				_registers[control] = XferActive;
			}
			else
			{
				_transfer = null;
				_registers[control] = XferNack;
			}
		}

		private byte[] Transfer(uint offset, int count)
		{
			if (_transfer == null || offset + count > _transfer.Length)
			{
				throw new ModbusException(ModbusException.IllegalDataAddress);
			}
			return _transfer;
		}

		private byte[] ReadHoldingRegisters(byte[] pdu)
		{
			var first = (ushort)(Word(pdu, 1) + 40001);
			var count = Word(pdu, 3);
			var reply = new byte[2 + 2 * count];
			reply[0] = pdu[0];
			reply[1] = (byte)(2 * count);
			for (var i = 0; i < count; i++)
			{
				var value = Get((ushort)(first + i));
				reply[2 + 2 * i] = (byte)(value >> 8);
				reply[3 + 2 * i] = (byte)value;
			}
			return reply;
		}

		private byte[] WriteSingleRegister(byte[] pdu)
		{
			var number = (ushort)(Word(pdu, 1) + 40001);
			CheckWritable(number, 1);
			Set(number, Word(pdu, 3));
			return pdu[..5];
		}

		private byte[] WriteMultipleRegisters(byte[] pdu)
		{
			var first = (ushort)(Word(pdu, 1) + 40001);
			var count = Word(pdu, 3);
			CheckWritable(first, count);
			for (var i = 0; i < count; i++)
			{
				Set((ushort)(first + i), Word(pdu, 6 + 2 * i));
			}
			return pdu[..5];
		}

		private byte[] ReportSlaveID(byte[] pdu)
		{
			var id = Get(InstrumentID);
			var version = Get(AppCodeVersion);
			return new byte[] { pdu[0], 12, Address, 0xFF, 0, (byte)Get(ManufactureID), (byte)(id >> 8), (byte)id,
				(byte)(version >> 8), (byte)version, TemplateVersion, InputBufferSize, OutputBufferSize, MaxResponseTime };
		}

		/// <summary>FC20: file number, record (register) number and register count.</summary>
		private byte[] ReadFileRecord(byte[] pdu)
		{
			var offset = 2u * Word(pdu, 5);
			var count = 2 * Word(pdu, 7);
			var data = Transfer(offset, count);
			return Concat(new byte[] { pdu[0], (byte)(count + 2), (byte)(count + 1), pdu[2] }, data, (int)offset, count);
		}

		private byte[] WriteFileRecord(byte[] pdu)
		{
			var offset = 2u * Word(pdu, 5);
			var count = 2 * Word(pdu, 7);
			Array.Copy(pdu, 9, Transfer(offset, count), offset, count);
			return pdu;
		}

		/// <summary>FC65: file number, 32-bit byte offset and a one-byte count.</summary>
		private byte[] ReadLargeFileBlock(byte[] pdu)
		{
			var offset = Long(pdu, 3);
			var count = pdu[7];
			return Concat(new byte[] { pdu[0], count }, Transfer(offset, count), (int)offset, count);
		}

		/// <summary>FC66 is answered with the offset low byte first and the count.</summary>
		private byte[] WriteLargeFileBlock(byte[] pdu)
		{
			var offset = Long(pdu, 3);
			var count = pdu[7];
			Array.Copy(pdu, 8, Transfer(offset, count), offset, count);
			return new byte[] { pdu[0], pdu[6], pdu[5], pdu[4], pdu[3], count };
		}
	}
}
