/*
 * Extends a Modbus master with custom function codes used when UseModbusProtocolExtensions is
 * true: 105 and 106 move file data in variable-size blocks and 107 reads holding registers, while
 * 100, sent by ReadInstrumentDescriptor whatever the flag, returns a descriptor. With the flag
 * false, file and register calls go to the base class. Block transfers run a register handshake:
 * clear transfer control, write the file number (and size for writes), write a start command, poll
 * for ready, stream the blocks, then clear control again in a finally. VarBlockRx and VarBlockTx
 * are shared by every block call, and AutoResizeBuffer lets a failed block retry at a smaller
 * size.
 */
#region Using directives

using System;
using System.IO;
using System.Threading;
using Modbus.Garlavia.FS950.InstrumentDescriptor;

#endregion

namespace Modbus.Garlavia.FS950
{
	public class ModbusGarlaviaFS950Master : ModbusGarlaviaMaster
	{
		#region Constructors

		/// <summary>
		/// Starts with the standard protocol, turns on m_PurgeIOBuffersBeforeSendCmd and sizes the
		/// block buffers to the largest DynamicBufferSizes entry plus 10, that is 1072 + 10 = 1082
		/// bytes. That fits a 1072-byte RTU read reply (1072 + 8) and a 1070-byte write query (1070
		/// + 10).
		/// </summary>
		public ModbusGarlaviaFS950Master(IODevice.IIODevice ioDevice)
			: base(ioDevice)
		{
			UseModbusProtocolExtensions = false;
			m_PurgeIOBuffersBeforeSendCmd = true;
			// VarBlockSize has to be set here because its getter reads VarBlockRx.Length, which is
			// null until the setter runs.
			VarBlockSize = (ushort)(DynamicBufferSizes[0] + 10);
			LastModbusExceptionData = null;
			AutoResizeBuffer = false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Setting this allocates fresh zeroed Rx and Tx arrays of the given length, dropping their
		/// earlier contents; the getter reports the Rx length. Per-block transfer sizes are derived
		/// from it at the start of each file transfer.
		/// </summary>
		public ushort VarBlockSize
		{
			get { return (ushort)VarBlockRx.Length; }
			set
			{
				VarBlockRx = new byte[value];
				VarBlockTx = new byte[value];
			}
		}

		/// <summary>
		/// Uses proprietary modbus extensions. Defaults to false.
		/// </summary>
		public bool UseModbusProtocolExtensions { get; set; }

		/// <summary>
		/// Null until the first exception reply is decoded, then the six bytes that follow the
		/// exception code in that reply; later successful calls do not reset it.
		/// </summary>
		public byte[] LastModbusExceptionData { get; private set; }

		/// <summary>
		/// When true, a failed block read or write is retried from the same offset with a smaller
		/// transfer size instead of ending the transfer.
		/// </summary>
		public bool AutoResizeBuffer { get; set; }

		#endregion

		#region Events

		/// <summary>
		/// Raised with the old and new per-block byte counts just before a block is retried at the
		/// smaller size.
		/// </summary>
		public event BufferResizedHandler OnBufferResized;

		#endregion

		#region Overrides

		/// <summary>
		/// Checks that replies to the custom codes echo the query's device address, function code
		/// and the fields noted per case; any other function code goes to the base check. A query
		/// of one byte or less, or a custom reply that fails its checks, yields BadResponse.
		/// </summary>
		protected override ModbusErrors.ModbusErrorCodes CheckMBResponse(
			byte[] arQuery, ushort wQueryLength, byte[] arResponse, ushort wResponseLength)
		{
			if (wQueryLength > 1)
			{
				switch (arQuery[1])
				{
					// Register read: the reply must be longer than 4 bytes and repeat query bytes
					// 2 and 3, the register index that ReadCustomHoldingRegisters sends.
					case 107:
						if (wResponseLength > 4
							&& arQuery[0] == arResponse[0]
							&& arQuery[1] == arResponse[1]
							&& Utility.MakeWord(arQuery[3], arQuery[2]) == Utility.MakeWord(arResponse[3], arResponse[2]))
						{
							return ModbusErrors.ModbusErrorCodes.Success;
						}

						break;

					// Descriptor read: only address and function code are compared, as the query
					// has no other bytes.
					case 100:
						if (wResponseLength > 1
							&& arQuery[0] == arResponse[0]
							&& arQuery[1] == arResponse[1])
						{
							return ModbusErrors.ModbusErrorCodes.Success;
						}

						break;

					// Block read: reply bytes 6 and 7 must repeat the query's byte count (bytes 8
					// and 9), and reply bytes 2 to 5 the query's start address (bytes 4 to 7),
					// both taken in the same byte order.
					case 105:
						if (wQueryLength > 8    // minimum query size
							&& wResponseLength > 7    // minimum response size
							&& arQuery[0] == arResponse[0]
							&& arQuery[1] == arResponse[1]
							&& Utility.MakeWord(arResponse[7], arResponse[6])
								== Utility.MakeWord(arQuery[9], arQuery[8])
							&& Utility.MakeLong(Utility.MakeWord(arResponse[2], arResponse[3]),
												Utility.MakeWord(arResponse[4], arResponse[5]))
								== Utility.MakeLong(Utility.MakeWord(arQuery[4], arQuery[5]),
													Utility.MakeWord(arQuery[6], arQuery[7])))
						{
							return ModbusErrors.ModbusErrorCodes.Success;
						}

						break;

					// Block write: the byte count is checked as in case 105, but the start address
					// is compared with the query's address bytes taken in the order 7, 6, 5, 4
					// rather than 4, 5, 6, 7.
					case 106:
						if (wQueryLength > 8    // minimum query size
							&& wResponseLength > 7    // minimum response size
							&& arQuery[0] == arResponse[0]
							&& arQuery[1] == arResponse[1]
							&& Utility.MakeWord(arQuery[9], arQuery[8])
								== Utility.MakeWord(arResponse[7], arResponse[6])
							&& Utility.MakeLong(Utility.MakeWord(arResponse[2], arResponse[3]),
												Utility.MakeWord(arResponse[4], arResponse[5]))
								== Utility.MakeLong(Utility.MakeWord(arQuery[7], arQuery[6]),
													Utility.MakeWord(arQuery[5], arQuery[4])))
						{
							return ModbusErrors.ModbusErrorCodes.Success;
						}

						break;

					default:
						return base.CheckMBResponse(arQuery, wQueryLength, arResponse, wResponseLength);
				}
			}

			return ModbusErrors.ModbusErrorCodes.BadResponse;
		}

		/// <summary>
		/// Byte 2 of an exception reply is the exception code and the next six bytes are kept as
		/// extra data, so the reply must hold at least 9 bytes or Array.Copy throws.
		/// </summary>
		protected override void DecodeModbusException(byte[] arResponse)
		{
			m_LastModbusException = arResponse[2];
			LastModbusExceptionData = new byte[6];
			Array.Copy(arResponse, 3, LastModbusExceptionData, 0, 6);
		}

		/// <summary>
		/// Reads the descriptor length from register 40003, sends the two-byte function 100 query
		/// expecting that length minus 2 bytes back, and parses BufferRX into a new descriptor. A
		/// parse exception gives UnknownError, and on any failure instrumentDescriptor stays null.
		/// </summary>
		public ModbusErrors.ModbusErrorCodes ReadInstrumentDescriptor(
			ushort usDevAddr, out IInstrumentDescriptor instrumentDescriptor)
		{
			instrumentDescriptor = null;

            ushort descriptorLength;
            ModbusErrors.ModbusErrorCodes eMBErrorCode = ReadUInt16(usDevAddr, 40003, out descriptorLength);
			if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
			{
                return eMBErrorCode;
			}

			// A register value below 2 wraps in ushort; for example 1 becomes 65535.
			ushort nBytes = (ushort)(descriptorLength - 2);
			BufferTX[0] = (byte)usDevAddr;
			BufferTX[1] = 100;
			eMBErrorCode = MBMessage(BufferTX, 2, ref BufferRX, nBytes);
			if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				try
				{
					var inst = new InstrumentDescriptor.InstrumentDescriptor();
					// The stream covers all of BufferRX, not only the nBytes received, so
					// LoadFromStream alone decides how far it reads.
					using (var stream = new MemoryStream(BufferRX))
					{
						inst.LoadFromStream(stream);
					}

					instrumentDescriptor = inst;
				}
				catch
				{
					eMBErrorCode = ModbusErrors.ModbusErrorCodes.UnknownError;
				}
			}

			return eMBErrorCode;
		}

		/// <summary>
		/// Builds the 10-byte function 105 query in VarBlockTx (address, code, file number, 32-bit
		/// start offset and byte count, multi-byte fields high byte first) and expects byteCount +
		/// 8 reply bytes, with payload from byte 8. Example: 1072 bytes need a 1080-byte reply,
		/// which fits the default 1082-byte VarBlockRx; a larger need returns BufferOverflow before
		/// anything is sent.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes ReadVarFileBlock(
			ushort deviceAddress, ushort fileNumber, uint startAddress, ushort byteCount, ref byte[] data)
		{
			if (data.Length < byteCount)
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}

			ushort responseLength = (ushort)(byteCount + 8);
			if (responseLength > VarBlockRx.Length)
			{
				return ModbusErrors.ModbusErrorCodes.BufferOverflow;
			}

			VarBlockTx[0] = (byte)deviceAddress;
			VarBlockTx[1] = 105;
			VarBlockTx[2] = (byte)(fileNumber >> 8);
			VarBlockTx[3] = (byte)fileNumber;
			VarBlockTx[4] = (byte)(startAddress >> 24);
			VarBlockTx[5] = (byte)(startAddress >> 16);
			VarBlockTx[6] = (byte)(startAddress >> 8);
			VarBlockTx[7] = (byte)startAddress;
			VarBlockTx[8] = (byte)(byteCount >> 8);
			VarBlockTx[9] = (byte)byteCount;

			ModbusErrors.ModbusErrorCodes eMBErrorCode = MBMessage(VarBlockTx, 10, ref VarBlockRx, responseLength);
			if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				// responseLength - 8 equals byteCount, so exactly the requested bytes reach data.
				Array.Copy(VarBlockRx, 8, data, 0, responseLength - 8);
			}

			return eMBErrorCode;
		}

		/// <summary>
		/// Reads a device file into stream with function 105 blocks after the transfer-control
		/// handshake, returning the device-reported size in dataLogSize. Once the start command is
		/// written, the finally block clears control however the transfer ends.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes ReadVarBlockFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, ref Stream stream, out uint dataLogSize)
		{
			var bFinalCancelCheck = false;
			dataLogSize = 0;

			ushort maxBytesPerXfer;
			int maxPacketSize = VarBlockSize;
			// ASCII mode sends each byte as two characters, so the room is halved. With the
			// default 1082-byte buffer, RTU gives 1082 - 10 = 1072 bytes per block and ASCII (1082
			// - 12) / 2 = 535, which the even rounding below lowers to 534.
			if (Mode == ModbusMode.ASCII)
			{
				maxBytesPerXfer = (ushort)((maxPacketSize - 12) / 2);
			}
			else
			{
				maxBytesPerXfer = (ushort)(maxPacketSize - 10);
			}

			if (maxBytesPerXfer % 2 != 0)
			{
				maxBytesPerXfer -= 1;
			}

			// Control is cleared, the file number set, then 1 written to start the read; a failed
			// write returns at once, before the finally block that clears control is entered.
			ModbusErrors.ModbusErrorCodes eMBErrorCode = WriteUInt16(
				deviceAddress, Registers.LargeFileXferCtrl, 0x0000);

			if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return eMBErrorCode;
			}

			eMBErrorCode = WriteUInt16(deviceAddress, Registers.LargeFileNumber, fileNumber);
			if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return eMBErrorCode;
			}

			eMBErrorCode = WriteUInt16(deviceAddress, Registers.LargeFileXferCtrl, 0x0001);
			if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return eMBErrorCode;
			}

			try
			{
				// Polls control until it reads 3 (ready) or the timeout passes; 4 and unknown
				// values keep polling, so at timeout the last status, FileXfer or UnknownError, is
				// returned. A failed register read stops polling with that error.
				int timeoutTimer = Environment.TickCount + FileRead_XferStart_Timeout;
				while (timeoutTimer > Environment.TickCount)
				{
					ushort fileXferCtrl;
					eMBErrorCode = ReadUInt16(deviceAddress, Registers.LargeFileXferCtrl, out fileXferCtrl);
					if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}

					switch (fileXferCtrl)
					{
						case 0x0003:
							eMBErrorCode = ModbusErrors.ModbusErrorCodes.Success;
							break;

						case 0x0004:
							eMBErrorCode = ModbusErrors.ModbusErrorCodes.FileXfer;
							break;

						default:
							eMBErrorCode = ModbusErrors.ModbusErrorCodes.UnknownError;
							break;
					}

					if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}

				if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
				{
					eMBErrorCode = ReadUInt32(deviceAddress, Registers.LargeFileSize, useReverseWord, out dataLogSize);
					// A reported size of 0 skips the block loop and every progress event.
					if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success && dataLogSize > 0)
					{
						// The buffer is VarBlockSize long, larger than maxBytesPerXfer as computed
						// above, so the length check in ReadVarFileBlock passes.
						var buffer = new byte[VarBlockSize];
						uint curFileOffset = 0;
						uint totalFileLength = dataLogSize;

						DoXferProgress(FileTransferState.FileReadInit, curFileOffset, totalFileLength);

						// From here timeoutTimer holds the time of the last progress report,
						// limiting FileReadProgress events to one per Xfer_Progress_Interval.
						timeoutTimer = Environment.TickCount;
						while (curFileOffset < totalFileLength)
						{
							ushort bytesToRead;
							if (totalFileLength - curFileOffset > maxBytesPerXfer)
							{
								bytesToRead = maxBytesPerXfer;
							}
							else
							{
								bytesToRead = (ushort)(totalFileLength - curFileOffset);
							}

							eMBErrorCode = ReadVarFileBlock(
								deviceAddress, fileNumber, curFileOffset, bytesToRead, ref buffer);
							// The delay follows every block attempt, failed or not.
							if (m_FileXferCmdDelay > 0)
							{
								Thread.Sleep(m_FileXferCmdDelay);
							}

							if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
							{
								try
								{
									stream.Write(buffer, 0, bytesToRead);
								}
								catch
								{
									eMBErrorCode = ModbusErrors.ModbusErrorCodes.StreamWrite;
								}
							}

							// A failed block leaves the offset unchanged: a stream error or
							// AutoResizeBuffer off ends the loop, otherwise the same block is
							// retried smaller. Example: 1072 fails, retry at 536, then 268; a
							// failure at 268 cannot shrink further and ends the loop.
							if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
							{
								if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.StreamWrite || !AutoResizeBuffer)
								{
									break;
								}

								ushort newMaxBytesPerXfer = GetReducedBufferSize(maxBytesPerXfer);
								if (newMaxBytesPerXfer == maxBytesPerXfer)
								{
									break;
								}

								if (OnBufferResized != null)
								{
									OnBufferResized(this, maxBytesPerXfer, newMaxBytesPerXfer);
								}

								maxBytesPerXfer = newMaxBytesPerXfer;
								continue;
							}

							curFileOffset += bytesToRead;

							// The cancel query sees the new offset after each stored block; when
							// it sets the flag the transfer ends with XferCancelled.
							DoXferCancelQuery(curFileOffset, ref bFinalCancelCheck);
							if (bFinalCancelCheck)
							{
								eMBErrorCode = ModbusErrors.ModbusErrorCodes.XferCancelled;
								break;
							}

							if (Environment.TickCount - timeoutTimer > Xfer_Progress_Interval)
							{
								DoXferProgress(FileTransferState.FileReadProgress, curFileOffset, totalFileLength);
								timeoutTimer = Environment.TickCount;
							}
						}

						// FileReadDone is raised whenever the loop ends, also after an error or
						// cancel, with the offset actually reached.
						DoXferProgress(FileTransferState.FileReadDone, curFileOffset, totalFileLength);
					}
				}
			}
			finally
			{
				// Retries clearing control until a write succeeds or the start timeout passes;
				// that result never changes eMBErrorCode.
				int timeoutTimer = Environment.TickCount + FileRead_XferStart_Timeout;
				while (timeoutTimer > Environment.TickCount)
				{
					if (WriteUInt16(deviceAddress, Registers.LargeFileXferCtrl, 0x0000)
						== ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}

				// Compares against the whole stream length, which needs a stream that supports
				// Length, and turns success into FileXfer if the stream already held data before
				// the transfer.
				if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success
					&& dataLogSize != (uint)stream.Length)
				{
					eMBErrorCode = ModbusErrors.ModbusErrorCodes.FileXfer;
				}
			}

			return eMBErrorCode;
		}

		/// <summary>
		/// Overload that discards the reported file size.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes VarBlockReadFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, ref Stream stream)
		{
			uint dataLogSize;
			return VarBlockReadFile(deviceAddress, fileNumber, useReverseWord, ref stream, out dataLogSize);
		}

		/// <summary>
		/// A null stream gives BadParameter and a non-writable one StreamWrite, both before any
		/// device traffic.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes VarBlockReadFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, ref Stream stream, out uint dataLogSize)
		{
			dataLogSize = 0;
			if (stream == null)
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}

			if (!stream.CanWrite)
			{
				return ModbusErrors.ModbusErrorCodes.StreamWrite;
			}

			return ReadVarBlockFile(deviceAddress, fileNumber, useReverseWord, ref stream, out dataLogSize);
		}

		/// <summary>
		/// Creates or truncates filename and reads the device file into it; any exception,
		/// including one thrown during the transfer, becomes BadParameter, and a partly written
		/// file stays on disk.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes VarBlockReadFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, string filename)
		{
			try
			{
				using (FileStream stream = new FileStream(filename, FileMode.Create))
				{
					Stream tempStream = stream;
					return VarBlockReadFile(deviceAddress, fileNumber, useReverseWord, ref tempStream);
				}
			}
			catch
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}
		}

		/// <summary>
		/// Function 105 is used only with extensions on; otherwise the base class handles the read.
		/// </summary>
		public override ModbusErrors.ModbusErrorCodes ReadFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, string filename)
		{
			return !UseModbusProtocolExtensions
				? base.ReadFile(deviceAddress, fileNumber, useReverseWord, filename)
				: VarBlockReadFile(deviceAddress, fileNumber, useReverseWord, filename);
		}

		public override ModbusErrors.ModbusErrorCodes ReadFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, ref Stream stream)
		{
			return !UseModbusProtocolExtensions
				? base.ReadFile(deviceAddress, fileNumber, useReverseWord, ref stream)
				: VarBlockReadFile(deviceAddress, fileNumber, useReverseWord, ref stream);
		}

		/// <summary>
		/// Uses the same 10-byte header as function 105 under code 106, followed by byteCount data
		/// bytes, so the query is byteCount + 10 bytes and must fit VarBlockTx (1070 data bytes
		/// give 1080 against the default 1082). The reply is expected to be 8 bytes.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes WriteVarFileBlock(
			ushort deviceAddress, ushort fileNumber, uint startAddress, ushort byteCount, byte[] data)
		{
			if (data.Length < byteCount)
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}

			ushort wQueryLength = (ushort)(byteCount + 10);
			if (wQueryLength > VarBlockTx.Length)
			{
				return ModbusErrors.ModbusErrorCodes.BufferOverflow;
			}

			VarBlockTx[0] = (byte)deviceAddress;
			VarBlockTx[1] = 106;
			VarBlockTx[2] = (byte)(fileNumber >> 8);
			VarBlockTx[3] = (byte)fileNumber;
			VarBlockTx[4] = (byte)(startAddress >> 24);
			VarBlockTx[5] = (byte)(startAddress >> 16);
			VarBlockTx[6] = (byte)(startAddress >> 8);
			VarBlockTx[7] = (byte)startAddress;
			VarBlockTx[8] = (byte)(byteCount >> 8);
			VarBlockTx[9] = (byte)byteCount;
			Array.Copy(data, 0, VarBlockTx, 10, byteCount);

			return MBMessage(VarBlockTx, wQueryLength, ref VarBlockRx, 8);
		}

		/// <summary>
		/// Writes stream to a device file: measures and rewinds the stream, runs the handshake
		/// including the file size, then sends function 106 blocks from offset 0. Unlike the read
		/// path, an empty stream still runs the handshake and raises FileWriteInit and
		/// FileWriteDone.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes WriteVarBlockFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, Stream stream)
		{
			var bFinalCancelCheck = false;
			// The length comes from seeking to the end, which is why callers require CanSeek, and
			// is cast to uint.
			var fileLength = (uint)stream.Seek(0, SeekOrigin.End);

			stream.Seek(0, SeekOrigin.Begin);

			int maxPacketSize = VarBlockSize;
			ushort maxBytesPerXfer;
			// With the default 1082 bytes, RTU gives 1082 - 12 = 1070 and ASCII (1082 - 25) / 2 =
			// 528, both already even.
			if (Mode == ModbusMode.ASCII)
			{
				maxBytesPerXfer = (ushort)((maxPacketSize - (6 * 2 + 13)) / 2);
			}
			else
			{
				maxBytesPerXfer = (ushort)(maxPacketSize - 12);
			}

			if (maxBytesPerXfer % 2 != 0)
			{
				maxBytesPerXfer -= 1;
			}

			ModbusErrors.ModbusErrorCodes eMBErrorCode = WriteUInt16(
				deviceAddress, Registers.LargeFileXferCtrl, 0x0000);

			if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return eMBErrorCode;
			}

			eMBErrorCode = WriteUInt16(deviceAddress, Registers.LargeFileNumber, fileNumber);
			if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return eMBErrorCode;
			}

			// Unlike reads, the file size is written before the start command 2; useReverseWord is
			// passed through to WriteUInt32.
			eMBErrorCode = WriteUInt32(deviceAddress, Registers.LargeFileSize, useReverseWord, fileLength);
			if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return eMBErrorCode;
			}

			eMBErrorCode = WriteUInt16(deviceAddress, Registers.LargeFileXferCtrl, 0x0002);
			if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return eMBErrorCode;
			}

			try
			{
				// Same polling rule as the read path, bounded by FileWrite_XferStart_Timeout.
				int timeoutTimer = Environment.TickCount + FileWrite_XferStart_Timeout;
				while (timeoutTimer > Environment.TickCount)
				{
					ushort fileXferCtrl;
					eMBErrorCode = ReadUInt16(deviceAddress, Registers.LargeFileXferCtrl, out fileXferCtrl);
					if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}

					switch (fileXferCtrl)
					{
						case 0x0003:
							eMBErrorCode = ModbusErrors.ModbusErrorCodes.Success;
							break;

						case 0x0004:
							eMBErrorCode = ModbusErrors.ModbusErrorCodes.FileXfer;
							break;

						default:
							eMBErrorCode = ModbusErrors.ModbusErrorCodes.UnknownError;
							break;
					}

					if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}

				if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
				{
					var buffer = new byte[maxPacketSize];
					uint curFileOffset = 0;
					uint totalFileLength = fileLength;

					DoXferProgress(FileTransferState.FileWriteInit, curFileOffset, totalFileLength);

					timeoutTimer = Environment.TickCount;
					while (curFileOffset < totalFileLength)
					{
						ushort bytesToWrite;
						if (totalFileLength - curFileOffset > maxBytesPerXfer)
						{
							bytesToWrite = maxBytesPerXfer;
						}
						else
						{
							bytesToWrite = (ushort)(totalFileLength - curFileOffset);
						}

						// The position is saved so a failed block can be re-read after seeking
						// back; a Read that returns fewer bytes than asked ends the transfer with
						// StreamRead.
						long pos = stream.Position;
						if (stream.Read(buffer, 0, bytesToWrite) != bytesToWrite)
						{
							eMBErrorCode = ModbusErrors.ModbusErrorCodes.StreamRead;
						}
						else
						{
							eMBErrorCode = WriteVarFileBlock(deviceAddress, fileNumber, curFileOffset, bytesToWrite, buffer);
							if (m_FileXferCmdDelay > 0)
							{
								Thread.Sleep(m_FileXferCmdDelay);
							}
						}

						if (eMBErrorCode != ModbusErrors.ModbusErrorCodes.Success)
						{
							// A retry needs AutoResizeBuffer and a successful seek back to pos;
							// the block is then resent at the next smaller size, for example 1070
							// drops to 536, then 268.
							if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.StreamRead
								|| !AutoResizeBuffer
								|| stream.Seek(pos, SeekOrigin.Begin) != pos)
							{
								break;
							}

							ushort newMaxBytesPerXfer = GetReducedBufferSize(maxBytesPerXfer);
							if (newMaxBytesPerXfer == maxBytesPerXfer)
							{
								break;
							}

							if (OnBufferResized != null)
							{
								OnBufferResized(this, maxBytesPerXfer, newMaxBytesPerXfer);
							}

							maxBytesPerXfer = newMaxBytesPerXfer;
							continue;
						}

						curFileOffset += bytesToWrite;

						DoXferCancelQuery(curFileOffset, ref bFinalCancelCheck);
						if (bFinalCancelCheck)
						{
							eMBErrorCode = ModbusErrors.ModbusErrorCodes.XferCancelled;
							break;
						}

						if (Environment.TickCount - timeoutTimer > Xfer_Progress_Interval)
						{
							DoXferProgress(FileTransferState.FileWriteProgress, curFileOffset, totalFileLength);
							timeoutTimer = Environment.TickCount;
						}
					}

					DoXferProgress(FileTransferState.FileWriteDone, curFileOffset, totalFileLength);
				}
			}
			finally
			{
				// Clears control as the read path does; unlike it, no final length check follows.
				int timeoutTimer = Environment.TickCount + FileWrite_XferStart_Timeout;
				while (timeoutTimer > Environment.TickCount)
				{
					if (WriteUInt16(deviceAddress, Registers.LargeFileXferCtrl, 0x0000)
						== ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}
			}

			return eMBErrorCode;
		}

		/// <summary>
		/// The stream must be readable and seekable, since its length is found by seeking.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes VarBlockWriteFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, Stream stream)
		{
			if (stream == null)
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}

			if (!stream.CanRead || !stream.CanSeek)
			{
				return ModbusErrors.ModbusErrorCodes.StreamRead;
			}

			return WriteVarBlockFile(deviceAddress, fileNumber, useReverseWord, stream);
		}

		/// <summary>
		/// Opens an existing file read-only with shared read access; a missing file or any
		/// exception during the transfer gives BadParameter.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes VarBlockWriteFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, string filename)
		{
			try
			{
				using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					return VarBlockWriteFile(deviceAddress, fileNumber, useReverseWord, stream);
				}
			}
			catch
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}
		}

		public override ModbusErrors.ModbusErrorCodes WriteFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, Stream stream)
		{
			return !UseModbusProtocolExtensions
				? base.WriteFile(deviceAddress, fileNumber, useReverseWord, stream)
				: VarBlockWriteFile(deviceAddress, fileNumber, useReverseWord, stream);
		}

		public override ModbusErrors.ModbusErrorCodes WriteFile(
			ushort deviceAddress, ushort fileNumber, bool useReverseWord, string filename)
		{
			return !UseModbusProtocolExtensions
				? base.WriteFile(deviceAddress, fileNumber, useReverseWord, filename)
				: VarBlockWriteFile(deviceAddress, fileNumber, useReverseWord, filename);
		}

		/// <summary>
		/// Function 107 register read. startRegister is a 4xxxx number turned into a zero-based
		/// index, so 40003 % 40000 - 1 = 2. The reply is 5 + 2 * registerCount bytes with data from
		/// byte 5, so 3 registers mean 11 bytes; on success registerData is resized to
		/// registerCount and filled from each byte pair.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes ReadCustomHoldingRegisters(
			ushort deviceAddress, ushort startRegister, ushort registerCount, ref ushort[] registerData)
		{
			if (startRegister < 40001 || startRegister > 49999)
			{
				return ModbusErrors.ModbusErrorCodes.InvalidRegisterAddress;
			}

			ushort wResponseLength = (ushort)(5 + 2 * registerCount);
			ushort index = (ushort)((startRegister % 40000) - 1);

			BufferTX[0] = (byte)deviceAddress;
			BufferTX[1] = 107;
			BufferTX[2] = (byte)(index >> 8);
			BufferTX[3] = (byte)index;
			BufferTX[4] = (byte)(registerCount >> 8);
			BufferTX[5] = (byte)registerCount;
			ModbusErrors.ModbusErrorCodes eMBErrorCode = MBMessage(BufferTX, 6, ref BufferRX, wResponseLength);
			if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				Array.Resize(ref registerData, registerCount);
				Array.Clear(registerData, 0, registerCount);

				index = 0;
				for (ushort i = 5; i < wResponseLength; i += 2)
				{
					registerData[index] = Utility.MakeWord(BufferRX[i + 1], BufferRX[i]);
					index += 1;
				}
			}

			return eMBErrorCode;
		}

		/// <summary>
		/// registerCount counts 16-bit registers; the one-element placeholder is resized by the raw
		/// read, then converted by Utility with useReverseWord.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes ReadCustomHoldingRegisters(
			ushort deviceAddress, ushort startRegister, ushort registerCount, ref float[] registerData, bool useReverseWord)
		{
			var uData = new ushort[1];
			ModbusErrors.ModbusErrorCodes eMBErrorCode = ReadCustomHoldingRegisters(
				deviceAddress, startRegister, registerCount, ref uData);

			if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				Utility.WordArrayToSingleArray(uData, ref registerData, useReverseWord);
			}

			return eMBErrorCode;
		}

		/// <summary>
		/// Same as the float overload, converting the raw words to doubles.
		/// </summary>
		private ModbusErrors.ModbusErrorCodes ReadCustomHoldingRegisters(
			ushort deviceAddress, ushort startRegister, ushort registerCount, ref double[] registerData, bool useReverseWord)
		{
			var uData = new ushort[1];
			ModbusErrors.ModbusErrorCodes eMBErrorCode = ReadCustomHoldingRegisters(
				deviceAddress, startRegister, registerCount, ref uData);

			if (eMBErrorCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				Utility.WordArrayToDoubleArray(uData, ref registerData, useReverseWord);
			}

			return eMBErrorCode;
		}

		/// <summary>
		/// The holding-register reads use function 107 only with extensions on; otherwise the base
		/// implementation runs.
		/// </summary>
		public override ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(
			ushort deviceAddress, ushort startRegister, ushort registerCount, ref ushort[] registerData)
		{
			return UseModbusProtocolExtensions
				? ReadCustomHoldingRegisters(deviceAddress, startRegister, registerCount, ref registerData)
				: base.ReadHoldingRegisters(deviceAddress, startRegister, registerCount, ref registerData);
		}

		public override ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(
			ushort deviceAddress, ushort startRegister, ushort registerCount, ref float[] registerData, bool useReverseWord)
		{
			return UseModbusProtocolExtensions
				? ReadCustomHoldingRegisters(deviceAddress, startRegister, registerCount, ref registerData, useReverseWord)
				: base.ReadHoldingRegisters(deviceAddress, startRegister, registerCount, ref registerData, useReverseWord);
		}

		public override ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(
			ushort deviceAddress, ushort startRegister, ushort registerCount, ref double[] registerData, bool useReverseWord)
		{
			return UseModbusProtocolExtensions
				? ReadCustomHoldingRegisters(deviceAddress, startRegister, registerCount, ref registerData, useReverseWord)
				: base.ReadHoldingRegisters(deviceAddress, startRegister, registerCount, ref registerData, useReverseWord);
		}

		/// <summary>
		/// Returns the first DynamicBufferSizes entry smaller than curBufSize, or curBufSize itself
		/// if none is, which callers treat as no further shrinking: 1072 gives 536, 534 gives 268,
		/// 268 gives 268.
		/// </summary>
		private static ushort GetReducedBufferSize(ushort curBufSize)
		{
			ushort newBufSize = curBufSize;
			for (ushort i = 0; i < DynamicBufferSizes.Length; i++)
			{
				if (newBufSize > DynamicBufferSizes[i])
				{
					newBufSize = DynamicBufferSizes[i];
					break;
				}
			}

			return newBufSize;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Ordered largest first, which GetReducedBufferSize needs to step down one size at a time;
		/// entry 0 also sets the initial block buffer size.
		/// </summary>
		private static readonly ushort[] DynamicBufferSizes = { 1072, 536, 268 };

		/// <summary>
		/// Shared request and reply buffers for the 105 and 106 block messages, replaced whenever
		/// VarBlockSize is set; the other messages here use BufferTX and BufferRX.
		/// </summary>
		protected byte[] VarBlockRx;

		protected byte[] VarBlockTx;

		#endregion
	}
}
