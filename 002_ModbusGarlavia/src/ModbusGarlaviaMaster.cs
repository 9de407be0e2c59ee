using System;
using System.Text;
using System.Threading;
using System.IO;

namespace Modbus.Garlavia
{
	public class ModbusGarlaviaMaster : ModbusMaster
	{
		protected const int FileRead_XferStart_Timeout = 10000;
		protected const int FileWrite_XferStart_Timeout = 10000;
		protected const int Xfer_Progress_Interval = 1000;

		protected const int DefaultFileXferCmdDelay = 50; //mS

		protected int m_FileXferCmdDelay;

		public event XferProgressEventHandler OnXferProgressEvent;
		public event XferCancelQueryEvent OnXferCancelQueryEvent;

		public ModbusGarlaviaMaster( IODevice.IIODevice IODevice ) : base( IODevice )
		{
			m_FileXferCmdDelay = DefaultFileXferCmdDelay;

		}

 		/// <summary>
		/// Checks for a well formed Modbus Garlavia response 
		/// </summary>
		/// <param name="arQuery"></param>
		/// <param name="wQueryLength"></param>
		/// <param name="arResponse"></param>
		/// <param name="wResponseLength"></param>
		/// <returns></returns>
		protected override ModbusErrors.ModbusErrorCodes CheckMBResponse(byte[] arQuery, ushort wQueryLength, byte[] arResponse, ushort wResponseLength)	
		{
			// A query shorter than two bytes has no function code to compare, so it is reported as
			// a bad response.
			if ( wQueryLength > 1 )
			{
				switch ( arQuery[1] )
				{
					case (int)ModbusFunctions.FunctionCodes.ReportSlaveID: 
					{
						// Report Slave ID replies are only checked for a matching address and
						// function code. Their length is fixed by the caller's rxLength.
						if ( wResponseLength > 1 && arQuery[0] == arResponse[0] && arQuery[1] == arResponse[1] ) return ModbusErrors.ModbusErrorCodes.Success;
						break;
					}
					case (int)ModbusFunctions.FunctionCodes.ReadLargeFile:
					{
						// Read replies must echo the device address, the function code and the
						// requested byte count. The query holds the count at byte 8 and the reply
						// at byte 2.
						if (wQueryLength > 8 && wResponseLength > 3 && arQuery[0] == arResponse[0] && arQuery[1] == arResponse[1] && arQuery[8] == arResponse[2]) return ModbusErrors.ModbusErrorCodes.Success;
						break;
					}
					case (int)ModbusFunctions.FunctionCodes.WriteLargeFile:
					{
						// Write replies are accepted only if the 4-byte start address echoed in
						// bytes 2..5 matches the query's address bytes 4..7. The query bytes are
						// combined in reverse order, so any change to the address packing must
						// update both sides together.
						if (wQueryLength > 8 && wResponseLength > 6 && arQuery[0] == arResponse[0] && arQuery[1] == arResponse[1] && arQuery[8] == arResponse[6] &&
							Utility.MakeLong(Utility.MakeWord(arResponse[2], arResponse[3]), Utility.MakeWord(arResponse[4], arResponse[5])) ==
							Utility.MakeLong(Utility.MakeWord(arQuery[7], arQuery[6]), Utility.MakeWord(arQuery[5], arQuery[4]))) return ModbusErrors.ModbusErrorCodes.Success;
						break;
					}
					// Function codes not handled here fall through to the standard Modbus checks
					// in the base class.
					default: return base.CheckMBResponse(arQuery, wQueryLength, arResponse, wResponseLength);
				}
			}
			return ModbusErrors.ModbusErrorCodes.BadResponse;
		}
 
		/// <summary>
		/// Read the device's serial number 
		/// </summary>
		/// <param name="usDevAddr">Slave address.</param>
		/// <param name="serial">Serial number read from the device. If operation fails,
		/// the serial number is empty string ("") upon return.</param>
		/// <returns></returns>
		public ModbusErrors.ModbusErrorCodes ReadSerialNumber(ushort usDevAddr, out string serial)
		{
			serial = string.Empty;
			ModbusErrors.ModbusErrorCodes mbCode;
			byte b1, b2;
			ushort[] buf = new ushort[Registers.SerialNumberRegisterCount];
												  
			mbCode = ReadHoldingRegisters(usDevAddr, Registers.SerialNumber, Registers.SerialNumberRegisterCount, ref buf);
			if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < Registers.SerialNumberRegisterCount; 
						i ++)
				{
					// Each register is written out high byte first as two hex digits, so 3
					// registers give a 12-character serial such as "0A1B2C3D4E5F".
					b1 = (byte)(buf[i] >> 8);
					b2 = (byte)(buf[i]);
					sb.Append(b1.ToString("X2"));	// convert b1 to upper-case hex
					sb.Append(b2.ToString("X2"));	// convert b2 to upper-case hex
				}
				serial = sb.ToString();
			}
			return mbCode;
		}

		/// <summary>
		/// Write the device's serial number
		/// </summary>
		/// <param name="usDevAddr">Slave address.</param>
		/// <param name="serial">Serial number as 12 hex characters.</param>
		/// <returns></returns>
		public ModbusErrors.ModbusErrorCodes WriteSerialNumber(ushort usDevAddr, string serial)
		{
			// The serial must be exactly 12 hex characters, which is 6 bytes in 3 registers.
			// Characters that are not hex make Convert throw instead of returning BadParameter.
			if (serial.Length != 12)
				return ModbusErrors.ModbusErrorCodes.BadParameter;

			ModbusErrors.ModbusErrorCodes mbCode;
			ushort progSeqResult;
			ushort[] buf = new ushort[Registers.SerialNumberRegisterCount];

			// two hex chars per byte, high byte first
			buf[0] = (ushort)(Convert.ToUInt16(serial.Substring(0, 2), 16) << 8 | Convert.ToUInt16(serial.Substring(2, 2), 16));
			// For example, "0A1B2C3D4E5F" becomes registers 0x0A1B, 0x2C3D and 0x4E5F.
			buf[1] = (ushort)(Convert.ToUInt16(serial.Substring(4, 2), 16) << 8 | Convert.ToUInt16(serial.Substring(6, 2), 16));
			buf[2] = (ushort)(Convert.ToUInt16(serial.Substring(8, 2), 16) << 8 | Convert.ToUInt16(serial.Substring(10, 2), 16));

			// Serial writes have to be enabled by a program sequence first. The disable sequence
			// runs after the write whatever the write result is, and its result is ignored.
			mbCode = RunProgramSequence(usDevAddr, ProgramSequenceCodes.EnableSerialNumberWrites.Code, 0, 5000, out progSeqResult);
			if (mbCode == ModbusErrors.ModbusErrorCodes.Success &&
				progSeqResult == ProgramSequenceCodes.EnableSerialNumberWrites.Result_Successful)
			{
				mbCode = PresetMultipleRegisters(usDevAddr, Registers.SerialNumber, Registers.SerialNumberRegisterCount, buf);
				RunProgramSequence(usDevAddr, ProgramSequenceCodes.DisableSerialNumberWrites.Code, 0, 5000, out progSeqResult);
			}
			else if (progSeqResult == ProgramSequenceCodes.EnableSerialNumberWrites.Result_SerialNumberWritesNotAllowed)
			{
				mbCode = ModbusErrors.ModbusErrorCodes.SerialNumberWritesNotAllowed;
			}
			else if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				// The unlock failed, so nothing was written.
				mbCode = ModbusErrors.ModbusErrorCodes.BadResponse;
			}
			return mbCode;
		}

		/// <summary>
		/// Read a time value stored as seconds since 1 Jan 2000.
		/// </summary>
		public ModbusErrors.ModbusErrorCodes ReadTime(ushort usDevAddr, ushort usRegAddr, bool bReverseWord, ref DateTime value)
		{
			uint seconds;
			ModbusErrors.ModbusErrorCodes mbCode = ReadUInt32(usDevAddr, usRegAddr, bReverseWord, out seconds);
			if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				// The device counts seconds from 2000-01-01. For example, 86400 seconds gives
				// 2000-01-02 00:00:00.
				value = new DateTime(2000, 1, 1);
				value = value.AddSeconds(seconds);
			}
			return mbCode;
		}

		/// <summary>
		/// Verify that the device time is within 3 seconds of the current UTC time.
		/// </summary>
		public ModbusErrors.ModbusErrorCodes ProductionVerifyTime(ushort usDevAddr, ushort usRegAddr, bool bReverseWord, ref bool value)
		{
			DateTime devTime = new DateTime();
			ModbusErrors.ModbusErrorCodes mbCode = ReadTime(usDevAddr, usRegAddr, bReverseWord, ref devTime);
			if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				DateTime now = DateTime.UtcNow;
				double diff = now.Subtract(devTime).TotalSeconds;
				// The check allows a difference of up to 3 seconds either way. It compares UtcNow
				// with the device time, so the device is expected to keep UTC.
				value = diff <= 3.0 && diff >= -3.0;
			}
			return mbCode;
		}

		/// <summary>
		/// Write a time value as seconds since 1 Jan 2000.
		/// </summary>
		public ModbusErrors.ModbusErrorCodes WriteTime(ushort usDevAddr, ushort usRegAddr, bool bReverseWord, DateTime value)
		{
			TimeSpan span = value.Subtract(new DateTime(2000, 1, 1));
			// The seconds are truncated to a uint. A date before 2000 gives a negative span, and
			// its cast to uint is not range-checked here.
			return WriteUInt32(usDevAddr, usRegAddr, bReverseWord, (uint)span.TotalSeconds);
		}

		public ModbusErrors.ModbusErrorCodes ProductionWriteTime(ushort usDevAddr, ushort usRegAddr, bool bReverseWord)
		{
			return WriteTime(usDevAddr, usRegAddr, bReverseWord, DateTime.UtcNow);
		}
		
		/// <summary>
		/// Report the sendor's ID.
		/// </summary>
		/// <param name="usDevAddr">Slave address.</param>
		/// <param name="devInfo"></param>
		/// <returns></returns>
		public ModbusErrors.ModbusErrorCodes ReportSlaveID(ushort usDevAddr, ref GarlaviaDeviceInfo devInfo)
		{
			// A fixed reply of 15 bytes is expected. The fields are read from bytes 6..14, and the
			// two-byte values are low byte first.
			ushort rxLength = 15;
			ushort txLength = 2;
			BufferTX[0] = (byte)usDevAddr;
			BufferTX[1] = (byte)ModbusFunctions.FunctionCodes.ReportSlaveID;

			ModbusErrors.ModbusErrorCodes mbCode = MBMessage(BufferTX, txLength, ref BufferRX, rxLength);
			if ( mbCode == ModbusErrors.ModbusErrorCodes.Success )
			{
				devInfo.manufactureID = BufferRX[6];
				devInfo.instrumentID = Utility.MakeWord(BufferRX[8], BufferRX[7]);
				// The version is stored in hundredths, so a word value of 123 gives 1.23.
				devInfo.softwareVersion = ((float)(Utility.MakeWord(BufferRX[10], BufferRX[9]))) / 100;
				devInfo.templateVersion = BufferRX[11];
				devInfo.inputBufferSize = BufferRX[12];
				devInfo.outputBufferSize = BufferRX[13];
				devInfo.maxResponseTime = BufferRX[14];
			}
			return mbCode;
		}
 
		/// <summary>
		/// Writes the parameter and the code as two consecutive registers, then optionally polls
		/// the result register. A timeout of 0 means fire-and-forget, and usProgSeqResult then
		/// stays 0.
		/// </summary>
		public ModbusErrors.ModbusErrorCodes RunProgramSequence(ushort usDevAddr, ushort usProgSeqCode, ushort usProgSeqParam, ulong ulWaitForResultTimeout, out ushort usProgSeqResult, bool bWakeController)
		{
			usProgSeqResult = 0;
			ushort[] buffer = new ushort[2];
			int deadlineTickCount;
			ModbusErrors.ModbusErrorCodes mbCode;

			if ( bWakeController )
			{
				// Reading the instrument ID is done only to wake the controller. The value is
				// discarded, and a failed read aborts before any command is sent.
				mbCode = ReadUInt16(usDevAddr, Registers.InstrumentID, out buffer[0]);
				if ( mbCode != ModbusErrors.ModbusErrorCodes.Success ) return mbCode;
			}

			byte curRetries = Retries;
			// If the caller just wants to fire/forget type program sequence, new command;
			// turn off responses and retries. 
			if ( ulWaitForResultTimeout < 1 )
			{
				Retries = 0;
			}
			buffer[0] = usProgSeqParam;
			buffer[1] = usProgSeqCode;
			mbCode = PresetMultipleRegisters(usDevAddr, Registers.ProgramSequenceParameter, 2, buffer);
			if ( mbCode != ModbusErrors.ModbusErrorCodes.Success )
			{
				Retries = curRetries;
				return mbCode;
			}

			if ( ulWaitForResultTimeout > 0 ) 
			{
                // A short pause before the first poll gives the device time to start the sequence.
                Thread.Sleep(DefaultFileXferCmdDelay);

				// The deadline is an int tick value, and the loop compares it directly with
				// TickCount. A 5000 ms wait starting at tick 1000 polls until tick 6000.
				deadlineTickCount = Environment.TickCount + (int)ulWaitForResultTimeout;  
				// The loop exits on the first successful read of a non-zero result. A failed read,
				// or a zero result from a sequence still running, is retried every
				// DefaultFileXferCmdDelay ms until the deadline.
				do	// Poll Result Register until non-zero
				{
					mbCode = ReadUInt16(usDevAddr, Registers.ProgramSequenceResult, out buffer[0]);
					if ( mbCode == ModbusErrors.ModbusErrorCodes.Success ) 
					{
						usProgSeqResult = buffer[0];
						if ( usProgSeqResult != 0 ) break;
					}
					Thread.Sleep(DefaultFileXferCmdDelay);
				} 
				while ( deadlineTickCount > Environment.TickCount ); 
			}

			// Restore state if it was changed. 
			if ( ulWaitForResultTimeout < 1 )
			{
				Retries = curRetries;
			}
			return mbCode;
		}

		public ModbusErrors.ModbusErrorCodes RunProgramSequence(ushort usDevAddr, ushort usProgSeqCode, ushort usProgSeqParam, ulong ulWaitForResultTimeout, out ushort usProgSeqResult)
		{
			return RunProgramSequence(usDevAddr, usProgSeqCode, usProgSeqParam, ulWaitForResultTimeout, out usProgSeqResult, true);
		}

		protected void DoXferProgress(FileTransferState XferState, ulong curBytes, ulong maxBytes)
		{
			if (OnXferProgressEvent != null)
				OnXferProgressEvent(this, XferState, curBytes, maxBytes);
		}

		protected void DoXferCancelQuery(ulong bytesTransferred, ref bool doCancel)
		{
			if (OnXferCancelQueryEvent != null)
				OnXferCancelQueryEvent(this, bytesTransferred, ref doCancel);
		}

		/// <summary>
		/// The model list is checked first. Otherwise the device is probed by writing Abort to the
		/// large-transfer control register: a device that reads back Nack is treated as supporting
		/// large transfers.
		/// </summary>
		private bool LargeXferSupported(ushort usDevAddr)
		{	
			bool largeXferSupported;
			ushort usValue;

			largeXferSupported = false;
			if (ReadUInt16(usDevAddr, Registers.InstrumentID, out usValue) == ModbusErrors.ModbusErrorCodes.Success)		
			{
				// test the list of models that are known to support large file xfers
				switch (usValue)
				{
					case 15:
					case 29:
					case 38:
					case 133:
					case 134:
						largeXferSupported = true;
						break;
				}
			}
			if (largeXferSupported == false &&
				WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, (ushort)LargeFileXferCtrl.Abort) ==
					ModbusErrors.ModbusErrorCodes.Success)
			{
				int timeout = Environment.TickCount + Modbus.Garlavia.ModbusGarlaviaMaster.FileRead_XferStart_Timeout;

				// The probe loop retries the read until it succeeds or 10 s pass, with no delay
				// between attempts. The first successful read ends the loop whatever value it
				// returns.
				while (timeout > Environment.TickCount)
				{
					if (ReadUInt16(usDevAddr, Registers.LargeFileXferCtrl, out usValue) ==
						ModbusErrors.ModbusErrorCodes.Success)
					{
						if (usValue == (ushort)LargeFileXferCtrl.Nack)
						{
							largeXferSupported = true;
						}
						break;
					}
				}  
			}
			return largeXferSupported;
		}

		private ModbusErrors.ModbusErrorCodes ReadLargeFileBlock(ushort usDevAddr, ushort usFileNum, uint uiStartAddr,
			ushort usNumBytes, ref byte[] arData)
		{
			if (arData.Length < usNumBytes)
				return ModbusErrors.ModbusErrorCodes.BadParameter;

			// compute maximum rx length 
			ushort rxLength = (ushort)(usNumBytes + 3);  
			// Function(1 byte), Length (2 bytes), data (n bytes, multiple of 2)
			ushort txLength = 9;  // Address(1 byte), Function(1 byte), File Num (2 bytes), Addr (4 bytes), len (1 byte)

			if (rxLength > BufferRX.Length)
				return ModbusErrors.ModbusErrorCodes.BufferOverflow;

			BufferTX[0] = (byte)usDevAddr;
			BufferTX[1] = (byte)ModbusFunctions.FunctionCodes.ReadLargeFile;
			BufferTX[2] = (byte)(usFileNum >> 8);
			BufferTX[3] = (byte)(usFileNum);
			BufferTX[4] = (byte)(uiStartAddr >> 24);
			BufferTX[5] = (byte)(uiStartAddr >> 16);
			BufferTX[6] = (byte)(uiStartAddr >> 8);
			BufferTX[7] = (byte)(uiStartAddr);
			// The byte count is sent as one byte, so usNumBytes above 255 would be truncated on
			// the wire.
			BufferTX[8] = (byte)usNumBytes;

			ModbusErrors.ModbusErrorCodes mbCode = MBMessage(BufferTX, txLength, ref BufferRX, rxLength);
			if ( mbCode == ModbusErrors.ModbusErrorCodes.Success ) {
				// The data starts after the 3-byte header. The number of bytes copied is taken
				// from the requested length, not from the reply.
				Array.Copy(BufferRX, 3, arData, 0, rxLength-3);
			}
			return mbCode;
		}

		private ModbusErrors.ModbusErrorCodes ReadSmallFile(ushort usDevAddr, ushort usFileNum, ref Stream AStream)
		{
			int timeout;
			ModbusErrors.ModbusErrorCodes mbCode;
			ushort v16;
			GarlaviaDeviceInfo garlaviaDevInfo = new GarlaviaDeviceInfo();
			byte[] rxBuffer = null;
			ushort fileBlockSize = 0;
			ushort blockUnit;
			ushort totalSize, numBytes;
			int bufOffset;
			bool doCancel = false;

			// Get key device parameters; rx/tx block transfer sizes
			mbCode = ReportSlaveID(usDevAddr, ref garlaviaDevInfo);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode;

			// The block size is bounded by the smaller of the device output buffer and the local
			// receive buffer.
			bufOffset = garlaviaDevInfo.outputBufferSize;
			if (bufOffset > this.RXBufferSize)
				bufOffset = RXBufferSize;
			// Compute max number of 16 bit registers that ReadGeneralReference can read; N
			// ASCII: 11 bytes overhead in packet, each value is two ascii chars = 1 byte
			// Binary: 7 bytes overhead, 2 bytes per data value.
			if (this.Mode == ModbusMode.ASCII)
				blockUnit = (ushort)((bufOffset - 15)/4);
			else
				blockUnit = (ushort)((bufOffset - 7)/2);
			// Make sure its even 
			if (blockUnit%2 != 0)
				blockUnit--;

			// Reset transfer control before starting
			mbCode = WriteUInt16(usDevAddr, Registers.SmallFileXferCtrl, (ushort)SmallFileXferCtrl.Mode_None);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Inform instrument of file number
			mbCode = WriteUInt16(usDevAddr, Registers.SmallFileNumber, usFileNum);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Inform instrument we want to start a read transfer.
			mbCode = WriteUInt16(usDevAddr, Registers.SmallFileXferCtrl, (ushort)SmallFileXferCtrl.Mode_Read);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Big try/finally block so we can ABORT transfer if error/stream exception encountered.
			try
			{
				timeout = Environment.TickCount + Modbus.Garlavia.ModbusGarlaviaMaster.FileRead_XferStart_Timeout;
				// The loop waits up to 10 s for the device to report active. Nack and unknown
				// states keep polling until the deadline, and the last state seen becomes the
				// result.
				while (timeout > Environment.TickCount)
				{
					mbCode = ReadUInt16(usDevAddr, Registers.SmallFileXferCtrl, out v16);
					if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
						break;

					switch ((SmallFileXferCtrl)v16)
					{
						case SmallFileXferCtrl.ModeAcitve:
							mbCode = ModbusErrors.ModbusErrorCodes.Success;
							break;
						case SmallFileXferCtrl.Xfer_Nack:
							mbCode = ModbusErrors.ModbusErrorCodes.FileXfer;
							break;
						default:
							mbCode = ModbusErrors.ModbusErrorCodes.UnknownError;
							break;
					}
					if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
						break;
				}

				if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
				{  
					// The small file size is counted in 16-bit registers. A size of 0 skips the
					// transfer and is then checked against the stream length in the finally block.
					mbCode = ReadUInt16(usDevAddr, Registers.SmallFileSize, out fileBlockSize);
					if (mbCode == ModbusErrors.ModbusErrorCodes.Success && fileBlockSize > 0)
					{
						rxBuffer = new byte[RXBufferSize];

						// transfer file in blockUnit groups
						totalSize = fileBlockSize;
						bufOffset = 0;

						DoXferProgress(FileTransferState.FileReadInit, (ulong)(bufOffset*2), (ulong)(totalSize*2));

						timeout = Environment.TickCount;
						while ( bufOffset < totalSize )  
						{
							if (totalSize - bufOffset > blockUnit)
								numBytes = blockUnit;
							else
								numBytes = (ushort)(totalSize - bufOffset);

							mbCode = ReadGeneralRef(usDevAddr, usFileNum, (ushort)bufOffset, numBytes, ref rxBuffer);

							if (m_FileXferCmdDelay > 0)
								System.Threading.Thread.Sleep(m_FileXferCmdDelay);

							if (mbCode == ModbusErrors.ModbusErrorCodes.Success) 
							{
								try
								{
									// Each register becomes two bytes in the stream, so 60
									// registers write 120 bytes.
									AStream.Write(rxBuffer, 0, numBytes*2);
								}
								catch 
								{
									mbCode = ModbusErrors.ModbusErrorCodes.StreamWrite;
								}
							}

							if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
								break;

							bufOffset += (UInt16)numBytes;
							// Cancellation is checked only after a block has been written, so the
							// last block is always completed before the loop stops.
							DoXferCancelQuery((ulong)(bufOffset*2), ref doCancel);
							if (doCancel)
							{
								mbCode = ModbusErrors.ModbusErrorCodes.XferCancelled;
								break;
							}
							// Progress is reported at most about once per second, plus once at the
							// start and once at the end.
							if (System.Environment.TickCount-timeout > Modbus.Garlavia.ModbusGarlaviaMaster.Xfer_Progress_Interval)
							{
								DoXferProgress(FileTransferState.FileReadProgress, (ulong)(bufOffset*2), (ulong)(totalSize*2));
								timeout = Environment.TickCount;
							}
						}
					
						DoXferProgress(FileTransferState.FileReadDone, (ulong)(bufOffset*2), (ulong)(totalSize*2));
					}
				}
			}
			finally  
			{
				// Release transfer by writing 0 to control reg
				timeout = Environment.TickCount + Modbus.Garlavia.ModbusGarlaviaMaster.FileRead_XferStart_Timeout;
				while (timeout > Environment.TickCount)
				{
					if (WriteUInt16(usDevAddr, Registers.SmallFileXferCtrl, (ushort)SmallFileXferCtrl.Mode_None) ==
						ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}     

				// Validate stream size on success; report a transfer error if not equal
				if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
				{
					// The size counts registers, two bytes each. The stream must start empty for
					// this comparison to hold.
					if (AStream.Length != fileBlockSize * 2)
						mbCode = ModbusErrors.ModbusErrorCodes.FileXfer;
				}
			}
			return mbCode;
		}

		private ModbusErrors.ModbusErrorCodes ReadLargeFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, 
			ref Stream AStream)
		{
			int timeout;
			ModbusErrors.ModbusErrorCodes mbCode;
			ushort blockUnit, blockUnit2;
			ushort v16_2;
			GarlaviaDeviceInfo garlaviaDevInfo = new GarlaviaDeviceInfo();
			uint fileBlockSize = 0;
			uint totalSize = 0;
			uint bufOffset;
			byte[] rxBuffer = null;
			int bufferSize;
			bool doCancel = false;

			// Get key device parameters; rx/tx block transfer sizes
			mbCode = ReportSlaveID(usDevAddr, ref garlaviaDevInfo);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode;

			bufferSize = garlaviaDevInfo.outputBufferSize;
			if (bufferSize > this.RXBufferSize)
				bufferSize = this.RXBufferSize;
			// Compute max number of 8 bit data bytes that ReadLargeFileBlock can read
			// ASCII: 11 bytes overhead fixed in packet, Each data byte is two ascii chars
			//  As a simplification, we'll allow the last address to exceed 16 bits if bufferSize > 65525
			// Binary: 5 bytes overhead, only data bytes counted.
			if (this.Mode == ModbusMode.ASCII)
				blockUnit = (ushort)( (bufferSize - 11) / 2 );  
			else
				blockUnit = (ushort)(bufferSize - 5);
			// Make sure its even 
			if (blockUnit % 2 != 0)
				blockUnit--;

			// Reset transfer control before starting
			mbCode = WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, 
				(ushort)LargeFileXferCtrl.Mode_None);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Inform instrument of file number
			mbCode = WriteUInt16(usDevAddr, Registers.LargeFileNumber, usFileNum);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Inform instrument we want to start a read transfer.
			mbCode = WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, 
				(ushort)LargeFileXferCtrl.Mode_Read);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Big try/finally block so we can ABORT transfer if error/stream exception encountered.
			try
			{
				timeout = Environment.TickCount + Modbus.Garlavia.ModbusGarlaviaMaster.FileRead_XferStart_Timeout;
				while (timeout > Environment.TickCount)
				{
					mbCode = ReadUInt16(usDevAddr, Registers.LargeFileXferCtrl, out v16_2);
					if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
						break;

					switch ( (LargeFileXferCtrl)v16_2 )
					{
						case LargeFileXferCtrl.ModeAcitve:
							mbCode = ModbusErrors.ModbusErrorCodes.Success;
							break;
						case LargeFileXferCtrl.Xfer_Nack:
							mbCode = ModbusErrors.ModbusErrorCodes.FileXfer;
							break;
						default:
							mbCode = ModbusErrors.ModbusErrorCodes.UnknownError;
							break;
					}
					if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
						break;
				}

				if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
				{  
					// The large file size is a 32-bit byte count. bReverseWord selects the order
					// of its two words.
					mbCode = ReadUInt32( usDevAddr, Registers.LargeFileSize, bReverseWord, out fileBlockSize );
					if (mbCode == ModbusErrors.ModbusErrorCodes.Success && fileBlockSize > 0)
					{
						rxBuffer = new byte[RXBufferSize];

						// transfer file in blockUnit groups
						totalSize = fileBlockSize;
						bufOffset = 0;

						DoXferProgress(FileTransferState.FileReadInit, bufOffset, totalSize);

						timeout = Environment.TickCount;
						while ( bufOffset < totalSize )  
						{
							if (totalSize - bufOffset > blockUnit)
								blockUnit2 = blockUnit;
							else
								blockUnit2 = (ushort)(totalSize - bufOffset);

							mbCode = ReadLargeFileBlock(usDevAddr, usFileNum, bufOffset, blockUnit2, ref rxBuffer);  
                        
							if (m_FileXferCmdDelay > 0)
								System.Threading.Thread.Sleep(m_FileXferCmdDelay);

							if (mbCode == ModbusErrors.ModbusErrorCodes.Success) 
							{
								try
								{
									AStream.Write(rxBuffer, 0, blockUnit2);
								}
								catch 
								{
									mbCode = ModbusErrors.ModbusErrorCodes.StreamWrite;
								}
							}

							if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
								break;

							bufOffset += (UInt32)blockUnit2;

							DoXferCancelQuery(bufOffset, ref doCancel);
							if (doCancel)
							{
								mbCode = ModbusErrors.ModbusErrorCodes.XferCancelled;
								break;
							}
							if (System.Environment.TickCount-timeout > Modbus.Garlavia.ModbusGarlaviaMaster.Xfer_Progress_Interval)
							{
								DoXferProgress(FileTransferState.FileReadProgress, bufOffset, totalSize);
								timeout = Environment.TickCount;
							}
						}

						DoXferProgress(FileTransferState.FileReadDone, bufOffset, totalSize);
					}
				}
			}
			finally  
			{
				// Release transfer by writing some control codes
				timeout = Environment.TickCount + Modbus.Garlavia.ModbusGarlaviaMaster.FileRead_XferStart_Timeout;
				while (timeout > Environment.TickCount)
				{
					if (WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, (ushort)LargeFileXferCtrl.Mode_None) ==
						ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}     
                
				// Validate stream size on success; report a transfer error if not equal
				if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
					if ((UInt32)AStream.Length != fileBlockSize)
						mbCode = ModbusErrors.ModbusErrorCodes.FileXfer;
			}
			return mbCode;
		}
 
		public virtual ModbusErrors.ModbusErrorCodes ReadFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, ref Stream AStream)
		{
			ModbusErrors.ModbusErrorCodes mbCode = ModbusErrors.ModbusErrorCodes.StreamWrite;

			if (AStream == null)
				return ModbusErrors.ModbusErrorCodes.BadParameter;

			if (!AStream.CanWrite)
				return mbCode;

			// The large or small protocol is chosen per call. The probe itself may write Abort to
			// the large control register.
			if (this.LargeXferSupported(usDevAddr))
					mbCode = ReadLargeFile(usDevAddr, usFileNum, bReverseWord, ref AStream);
				else
					mbCode = ReadSmallFile(usDevAddr, usFileNum, ref AStream);
			return mbCode;
		}

		public virtual ModbusErrors.ModbusErrorCodes ReadFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, string sFilename)
		{
			ModbusErrors.ModbusErrorCodes mbCode = ModbusErrors.ModbusErrorCodes.StreamWrite;
			Stream AStream = null;

			try
			{
				// FileMode.Create truncates an existing file. Any exception, including a
				// device-side one, is reported as BadParameter.
				AStream = new FileStream(sFilename, FileMode.Create);
				mbCode = ReadFile(usDevAddr,usFileNum,bReverseWord, ref AStream);
			}
			catch 
			{
				mbCode = ModbusErrors.ModbusErrorCodes.BadParameter;
			}
			finally
			{
				if (AStream != null)
					AStream.Close();
			}
			return mbCode;
		}
            
		private ModbusErrors.ModbusErrorCodes WriteLargeFileBlock(ushort usDevAddr, ushort usFileNum, uint uiStartAddr,
			ushort usNumBytes, byte[] arData)
		{
			if (arData.Length < usNumBytes)
				return ModbusErrors.ModbusErrorCodes.BadParameter;

			// compute maximum rx length 
			ushort rxLength = 7; // func (1 byte), Length (2 bytes), Num returned (4 bytes)
			// Writing 100 data bytes needs a 109-byte transmit frame: 9 header bytes plus the
			// data.
			ushort txLength = (ushort)(usNumBytes + 9);  // Address(1 byte), Function(1 byte), File Num (2 bytes), Addr (4 bytes), len (1 byte)
			if (txLength > BufferTX.Length)
				return ModbusErrors.ModbusErrorCodes.BufferOverflow;

			BufferTX[0] = (byte)usDevAddr;
			BufferTX[1] = (byte)ModbusFunctions.FunctionCodes.WriteLargeFile;
			BufferTX[2] = (byte)(usFileNum >> 8);
			BufferTX[3] = (byte)(usFileNum);
			BufferTX[4] = (byte)(uiStartAddr >> 24);
			BufferTX[5] = (byte)(uiStartAddr >> 16);
			BufferTX[6] = (byte)(uiStartAddr >> 8);
			BufferTX[7] = (byte)(uiStartAddr);
			BufferTX[8] = (byte)usNumBytes;
			Array.Copy(arData, 0, BufferTX, 9, usNumBytes);

			// The reply is expected to be 7 bytes. CheckMBResponse verifies that the echoed
			// address and count match this frame.
			return MBMessage(BufferTX, txLength, ref BufferRX, rxLength);
		}

		private ModbusErrors.ModbusErrorCodes WriteSmallFile(ushort usDevAddr, ushort usFileNum,
			Stream AStream)
		{
			int timeout;
			ModbusErrors.ModbusErrorCodes mbCode;
			long streamSize;
			ushort fileBlockSize;
			ushort v16;
			GarlaviaDeviceInfo garlaviaDevInfo = new GarlaviaDeviceInfo();
			ushort numRegs;
			byte[] txBuffer = null;
			ushort blockUnit;
			ushort curBufferSize;
			int bufferSize;
			bool doCancel = false;
	
			// Get key device parameters; rx/tx block transfer sizes
			mbCode = ReportSlaveID(usDevAddr, ref garlaviaDevInfo);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode;
	
			// The small-file size is in registers, so halving a 7-byte stream gives 3 registers,
			// and its final odd byte is not sent. After measuring, the stream is rewound to the
			// start.
			streamSize = AStream.Seek(0, SeekOrigin.End)/2; // Max uint16 max by definition 
			AStream.Seek(0,SeekOrigin.Begin);

			// NACK ABORT Condition
			if (streamSize == 0)
				// stream must have some data
				return ModbusErrors.ModbusErrorCodes.StreamRead;  
			// The size register is 16 bits, so at most 65535 registers can be sent.
			if (streamSize > 65535)
				// stream write file exceeds 16 bit max file size
				return ModbusErrors.ModbusErrorCodes.FileTooLarge;   

			// Checks out.  Inform instrument of file size
			fileBlockSize = (ushort)streamSize; 

			bufferSize = garlaviaDevInfo.inputBufferSize;
			if (bufferSize > this.TXBufferSize)
				bufferSize = TXBufferSize;
			// Compute max number of 16 bit registers that PresetGeneralRef can write; N
			// ASCII: 25 bytes overhead in packet, each value is two ascii chars = 1 byte
			// Binary: 12 bytes overhead, 2 bytes per data value.
			if (this.Mode == ModbusMode.ASCII)
				blockUnit = (ushort)((bufferSize - 25)/4);
			else
				blockUnit = (ushort)((bufferSize - 12)/2);

			if (blockUnit % 2 != 0)
				// Make sure block unit is even
				blockUnit--; 

			// Reset transfer control before starting
			mbCode = WriteUInt16(usDevAddr, Registers.SmallFileXferCtrl, (ushort)SmallFileXferCtrl.Mode_None);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Inform instrument of file number
			mbCode = WriteUInt16(usDevAddr, Registers.SmallFileNumber, usFileNum);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Inform instrument of upcoming file size
			mbCode = WriteUInt16(usDevAddr, Registers.SmallFileSize, fileBlockSize);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 


			// Inform instrument we want to start a write transfer.
			mbCode = WriteUInt16(usDevAddr, Registers.SmallFileXferCtrl, (ushort)SmallFileXferCtrl.Mode_Write);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			try
			{
				timeout = Environment.TickCount + Modbus.Garlavia.ModbusGarlaviaMaster.FileWrite_XferStart_Timeout;
				while (timeout > Environment.TickCount)
				{
					mbCode = ReadUInt16(usDevAddr, Registers.SmallFileXferCtrl, out v16);
					if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
						break;

					switch ((SmallFileXferCtrl)v16)
					{
						case SmallFileXferCtrl.ModeAcitve:
							mbCode = ModbusErrors.ModbusErrorCodes.Success;
							break;
						case SmallFileXferCtrl.Xfer_Nack:
							mbCode = ModbusErrors.ModbusErrorCodes.FileXfer;
							break;
						default:
							mbCode = ModbusErrors.ModbusErrorCodes.UnknownError;
							break;
					}
					if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
						break;
				}

				if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
				{
					// Transfer file in blockUnit groups
					txBuffer = new byte[TXBufferSize];
					numRegs = 0;

					DoXferProgress(FileTransferState.FileWriteInit, (ulong)(numRegs*2), (ulong)(fileBlockSize*2));

					timeout = Environment.TickCount;
					while (numRegs < fileBlockSize)  
					{
						if (fileBlockSize - numRegs > blockUnit)
							curBufferSize = blockUnit;
						else
							curBufferSize = (ushort)(fileBlockSize - numRegs);

						// curBufferSize counts registers, two bytes each.
						if (AStream.Read(txBuffer, 0, curBufferSize * 2) != curBufferSize * 2)
						{
							mbCode = ModbusErrors.ModbusErrorCodes.StreamRead;
						}
						else
						{
							// numRegs is the register offset within the file, and it doubles as
							// the starting address of each block.
							mbCode = WriteGeneralRef(usDevAddr, usFileNum, numRegs, 
								curBufferSize, txBuffer);  

							if (m_FileXferCmdDelay > 0)
								System.Threading.Thread.Sleep(m_FileXferCmdDelay);
						}

						if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
							break;

						numRegs += curBufferSize;
						DoXferCancelQuery((ulong)(numRegs*2), ref doCancel);
						if (doCancel)
						{
							mbCode = ModbusErrors.ModbusErrorCodes.XferCancelled;
							break;
						}
						if (System.Environment.TickCount-timeout > Modbus.Garlavia.ModbusGarlaviaMaster.Xfer_Progress_Interval)
						{
							DoXferProgress(FileTransferState.FileWriteProgress, 
								(ulong)(numRegs*2), (ulong)(fileBlockSize*2));
							timeout = Environment.TickCount;
						}
					}

					DoXferProgress(FileTransferState.FileWriteDone, (ulong)(numRegs*2), (ulong)(fileBlockSize*2));
				}
			}
			finally  
			{  // Release transfer; release transfer by writing XFER_MODE_NONE to control reg
				timeout = Environment.TickCount + Modbus.Garlavia.ModbusGarlaviaMaster.FileWrite_XferStart_Timeout;
				while (timeout > Environment.TickCount)
				{
					if (WriteUInt16(usDevAddr, Registers.SmallFileXferCtrl, 
						(ushort)SmallFileXferCtrl.Mode_None) == ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}     
			}
			return mbCode;
		}

		private ModbusErrors.ModbusErrorCodes WriteLargeFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, 
			Stream AStream)
		{
			int timeout;
			ModbusErrors.ModbusErrorCodes mbCode;
			ushort blockUnit;
			ushort blockUnit2;
			ushort v16;
			GarlaviaDeviceInfo garlaviaDevInfo = new GarlaviaDeviceInfo();
			uint numBytes;
			uint totalSize = 0;
			uint bufOffset;
			byte[] txBuffer = null;
			int bufferSize;
			bool doCancel = false;
		 
            // The large-file size is the full stream length in bytes, cast to uint. This happens
            // before the device is contacted.
            numBytes = (uint)AStream.Seek(0, SeekOrigin.End);
			AStream.Seek(0,SeekOrigin.Begin);

			// Get key device parameters; rx/tx block transfer sizes

			mbCode = ReportSlaveID(usDevAddr, ref garlaviaDevInfo);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode;

			bufferSize = garlaviaDevInfo.inputBufferSize;
			if (bufferSize > this.TXBufferSize)
				bufferSize = TXBufferSize;

			// Compute max number of 8 bit data bytes that PresetLargeRef(...) can write
			// ASCII: 25 bytes overhead fixed in packet, Each data byte is two ascii chars
			//  As a simplification, we'll allow the last address to exceed 16 bits if bufferSize > 65525
			// Binary: 11 bytes overhead, only data bytes counted.
			if (this.Mode == ModbusMode.ASCII)
				blockUnit = (ushort)((bufferSize - 25) / 2);  
			else
				blockUnit = (ushort)(bufferSize - 11);
			// Make sure its even 
			if (blockUnit % 2 != 0)
				blockUnit--;

			// Reset transfer control before starting
			mbCode = WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, 
				(ushort)LargeFileXferCtrl.Mode_None);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Inform instrument of file number
			mbCode = WriteUInt16(usDevAddr, Registers.LargeFileNumber, usFileNum);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			// Inform instrument of upcoming file size
			mbCode = WriteUInt32(usDevAddr, Registers.LargeFileSize, bReverseWord, numBytes);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 


			// Inform instrument we want to start a write transfer.
			mbCode = WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, 
				(ushort)LargeFileXferCtrl.Mode_Write);
			if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
				return mbCode; 

			try
			{
				timeout = Environment.TickCount + Modbus.Garlavia.ModbusGarlaviaMaster.FileWrite_XferStart_Timeout;
				while (timeout > Environment.TickCount)
				{
					mbCode = ReadUInt16(usDevAddr, Registers.LargeFileXferCtrl, out v16);
					if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
						break;

					switch ((LargeFileXferCtrl)v16)
					{
						case LargeFileXferCtrl.ModeAcitve:
							mbCode = ModbusErrors.ModbusErrorCodes.Success;
							break;
						case LargeFileXferCtrl.Xfer_Nack:
							mbCode = ModbusErrors.ModbusErrorCodes.FileXfer;
							break;
						default:
							mbCode = ModbusErrors.ModbusErrorCodes.UnknownError;
							break;
					}
					if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
						break;
				}

				if (mbCode == ModbusErrors.ModbusErrorCodes.Success)
				{
					// Transfer file in blockUnit groups
					txBuffer = new byte[TXBufferSize];
					totalSize = numBytes;
					bufOffset = 0;

					DoXferProgress(FileTransferState.FileWriteInit, bufOffset, totalSize);

					timeout = Environment.TickCount;
					while (bufOffset < totalSize)  
					{
						if (totalSize - bufOffset > blockUnit)
							blockUnit2 = blockUnit;
						else
							blockUnit2 = (ushort)(totalSize - bufOffset);

						// A short read from the stream ends the transfer with StreamRead, and the
						// control release in finally still runs.
						if (AStream.Read(txBuffer, 0, blockUnit2) != blockUnit2)
						{
							mbCode = ModbusErrors.ModbusErrorCodes.StreamRead;
						}
						else
						{
							mbCode = WriteLargeFileBlock(usDevAddr, usFileNum, bufOffset, blockUnit2, txBuffer);  

							if (m_FileXferCmdDelay > 0)
								System.Threading.Thread.Sleep(m_FileXferCmdDelay);
						}

						if (mbCode != ModbusErrors.ModbusErrorCodes.Success)
							break;

						bufOffset += (uint)blockUnit2;

						DoXferCancelQuery(bufOffset, ref doCancel);
						if (doCancel)
						{
							mbCode = ModbusErrors.ModbusErrorCodes.XferCancelled;
							break;
						}

						if (System.Environment.TickCount-timeout > Modbus.Garlavia.ModbusGarlaviaMaster.Xfer_Progress_Interval)
						{
							DoXferProgress(FileTransferState.FileWriteProgress, 
								bufOffset, totalSize);
							timeout = Environment.TickCount;
						}
					}

					DoXferProgress(FileTransferState.FileWriteDone, bufOffset, totalSize);
				}
			}
			finally  
			{
				// Release transfer; release transfer by writing some control codes
				timeout = Environment.TickCount + Modbus.Garlavia.ModbusGarlaviaMaster.FileWrite_XferStart_Timeout;
				while (timeout > Environment.TickCount)
				{
					if (WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, (ushort)LargeFileXferCtrl.Mode_None) ==
						ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}     
			}
			return mbCode;
		}

		public virtual ModbusErrors.ModbusErrorCodes WriteFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, Stream AStream)
		{
			ModbusErrors.ModbusErrorCodes mbCode = ModbusErrors.ModbusErrorCodes.StreamRead;

			if (AStream == null)
				return ModbusErrors.ModbusErrorCodes.BadParameter;

			// The stream must be seekable because the write paths measure its length by seeking to
			// the end and then rewind it.
			if (!AStream.CanRead || !AStream.CanSeek)
				return mbCode;

			if (this.LargeXferSupported(usDevAddr))		
				mbCode = WriteLargeFile(usDevAddr, usFileNum, bReverseWord, AStream);
			else
				mbCode = WriteSmallFile(usDevAddr, usFileNum, AStream);
			return mbCode;
		}

		public virtual ModbusErrors.ModbusErrorCodes WriteFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, string sFilename)
		{
			ModbusErrors.ModbusErrorCodes mbCode = ModbusErrors.ModbusErrorCodes.StreamRead;
			Stream AStream = null;

			try
			{
				// The file is opened read-only with read sharing. Open or device exceptions are
				// reported as BadParameter.
				AStream = new FileStream(sFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
				mbCode = WriteFile(usDevAddr, usFileNum, bReverseWord, AStream);
			}
			catch
			{
				mbCode = ModbusErrors.ModbusErrorCodes.BadParameter;
			}
			finally
			{
				if (AStream != null)
					AStream.Close();
			}
			return mbCode;
		}

		public int FileXferCommandDelay
		{
			get {return m_FileXferCmdDelay;}
			// The delay is in milliseconds and is applied after each file block. A value of 0 or
			// less skips the pause. It does not affect the polling delay in RunProgramSequence.
			set {m_FileXferCmdDelay = value;}
		}

	}
}
