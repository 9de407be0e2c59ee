using System;

namespace Instrument
{
	/// <summary>
	/// The logger functions: the instrument descriptor (FC100), variable-block file transfer
	/// (FC105/106, with the large file transfer registers as handshake) and register reads by FC107.
	/// </summary>
	public partial class SimulatedInstrument
	{
		private byte[] _descriptor;

		/// <summary>Largest block FC105/106 take; a larger one is refused.</summary>
		public int VarBlockBufferSize { get; set; } = 1072;

		/// <summary>The descriptor as the logger stores it: address, function code, the fields and a
		/// CRC, which is sent anew with each reply. Its length is kept in sizeRegister.</summary>
		public void SetDescriptor(ushort sizeRegister, byte[] descriptor)
		{
			lock (_lock)
			{
				_descriptor = descriptor;
				_registers[sizeRegister] = (ushort)descriptor.Length;
			}
		}

		private void AddDescriptorFunctions()
		{
			Functions[100] = ReadDescriptor;
			Functions[105] = ReadVarBlock;
			Functions[106] = WriteVarBlock;
			Functions[107] = ReadCustomHoldingRegisters;
		}

		private byte[] ReadDescriptor(byte[] pdu)
		{
			if (_descriptor == null)
			{
				throw new ModbusException(ModbusException.IllegalFunction);
			}
			return Concat(new byte[] { pdu[0] }, _descriptor, 2, _descriptor.Length - 4);
		}

		/// <summary>FC105: file number, 32-bit offset and 16-bit count; the reply echoes offset and
		/// count before the data.</summary>
		private byte[] ReadVarBlock(byte[] pdu)
		{
			var offset = Long(pdu, 3);
			var count = Word(pdu, 7);
			if (count > VarBlockBufferSize)
			{
				throw new ModbusException(ModbusException.IllegalDataValue);
			}
			return Concat(Concat(new byte[] { pdu[0] }, pdu, 3, 6), Transfer(offset, count), (int)offset, count);
		}

		/// <summary>FC106 is answered with the offset low byte first and the count.</summary>
		private byte[] WriteVarBlock(byte[] pdu)
		{
			var offset = Long(pdu, 3);
			var count = Word(pdu, 7);
			if (count > VarBlockBufferSize)
			{
				throw new ModbusException(ModbusException.IllegalDataValue);
			}
			Array.Copy(pdu, 9, Transfer(offset, count), offset, count);
			return new byte[] { pdu[0], pdu[6], pdu[5], pdu[4], pdu[3], pdu[7], pdu[8] };
		}

		/// <summary>FC107 reads holding registers; the reply echoes the start address.</summary>
		private byte[] ReadCustomHoldingRegisters(byte[] pdu)
		{
			var registers = ReadHoldingRegisters(pdu);
			return Concat(new byte[] { pdu[0], pdu[1], pdu[2] }, registers, 1, registers.Length - 1);
		}
	}
}
