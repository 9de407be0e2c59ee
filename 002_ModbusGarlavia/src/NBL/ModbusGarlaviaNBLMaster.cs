namespace Modbus.Garlavia.NBL
{
	using System;
	using System.Linq;
	using System.IO;
	using System.Text;
	using System.Threading;

	using Modbus;

	using IODevice;

	/// <summary>
    /// Class representing an instance of the Garlavia NBL Modbus Client
    /// </summary>
    public class ModbusGarlaviaNBLMaster : ModbusGarlaviaMaster
    {
		#region --- Protected Members ---
		protected byte[] VarBlockRX;
		protected byte[] VarBlockTX;
		#endregion

		#region --- Public Properties ---
		public bool UseModbusProtocolExtensions
		{
			get;
			set;
		}

		#endregion

		#region --- Public Properties ---
		public byte[] LastModbusExceptionData
		{
			get;
			private set;
		}

		// Conditional used to determine if the buffer should be reduced
		// if data xfers fail - only apply to
		// read and write var file blocks
		public bool AutoResizeBuffer
		{
			get;
			set;
		}

        //Array of valid dynamic buffer sizes
        private static readonly ushort[] DynamicBufferSizes = new ushort[] {1072, 536, 268}; //Note: this must be ordered descending order for optimizaitons provided by GetReducedBufferSize()

        /// <summary>
        /// Raised with the old and new byte counts each time a block is retried at a smaller size.
        /// </summary>
        public event BufferResizedHandler OnBufferResized;
		#endregion

		#region -- Public Methods ---
		/// <summary>
		/// This default ModbusGarlaviaMaster constructor.
		/// </summary>
        public ModbusGarlaviaNBLMaster(IIODevice IODevice)
            : base(IODevice)
		{
			UseModbusProtocolExtensions = false; //Use the NBL Modbus protocol by default

			m_PurgeIOBuffersBeforeSendCmd = true; //Explicitly set Purge Buffers Before Send

			// Ten bytes above the largest dynamic size, giving 1082 bytes for each buffer. The
			// read path's even usable count is then 1072 in RTU mode.
			VarBlockSize = (ushort)(DynamicBufferSizes[0] + 10); //NOTE: VarBlockSize has been overridden below so that the actuall buffer sizes are used.

			LastModbusExceptionData = null;

			// This is enables the buffer size algorithm
			// If set to False, forces standard buffer size throughout
			// data transfers
			AutoResizeBuffer = true;
        }

		protected override ModbusErrors.ModbusErrorCodes CheckMBResponse(byte[] arQuery, ushort wQueryLength, byte[] arResponse, ushort wResponseLength)
		{
			if (wQueryLength > 1)
			{
				switch (arQuery[1])
				{
					case 107:
						// Function 107 reply: address, function code and the echoed register
						// offset in bytes 2-3 must match the query.
						if ((wResponseLength > 4) && (arQuery[0] == arResponse[0]) &&
							(arQuery[1] == arResponse[1]) &&
							(Utility.MakeWord(arQuery[3], arQuery[2]) == Utility.MakeWord(arResponse[3], arResponse[2])))
						{
							return ModbusErrors.ModbusErrorCodes.Success;
						}
						break;

					case 100:
						if ((wResponseLength > 1) && (arQuery[0] == arResponse[0]) &&
							(arQuery[1] == arResponse[1]))
						{
							return ModbusErrors.ModbusErrorCodes.Success;
						}
						break;

					case 105:
						// Function 105 reply must echo the byte count (query 8-9 against reply
						// 6-7) and the 32-bit start address (query 4-7 against reply 2-5). The
						// file number in query bytes 2-3 is not checked.
						if ((wQueryLength > 8) && (wResponseLength > 7) && (arQuery[0] == arResponse[0]) &&
							(arQuery[1] == arResponse[1]) && (Utility.MakeWord(arResponse[7], arResponse[6]) == Utility.MakeWord(arQuery[9], arQuery[8])) && (Utility.MakeLong(Utility.MakeWord(arResponse[2], arResponse[3]), Utility.MakeWord(arResponse[4], arResponse[5])) == Utility.MakeLong(Utility.MakeWord(arQuery[4], arQuery[5]), Utility.MakeWord(arQuery[6], arQuery[7]))))
						{
							return ModbusErrors.ModbusErrorCodes.Success;
						}
						break;

					case 106:
						// Function 106 uses the same echo check, but compares the query address
						// bytes in the opposite order from the 105 case.
						if ((wQueryLength > 8) && (wResponseLength > 7) && (arQuery[0] == arResponse[0]) &&
							(arQuery[1] == arResponse[1]) && (Utility.MakeWord(arQuery[9], arQuery[8]) == Utility.MakeWord(arResponse[7], arResponse[6])) && (Utility.MakeLong(Utility.MakeWord(arResponse[2], arResponse[3]), Utility.MakeWord(arResponse[4], arResponse[5])) == Utility.MakeLong(Utility.MakeWord(arQuery[7], arQuery[6]), Utility.MakeWord(arQuery[5], arQuery[4]))))
						{
							return ModbusErrors.ModbusErrorCodes.Success;
						}
						break;

					default:
						// Standard function codes fall back to the base validation. Any custom
						// code whose echo does not match drops through to BadResponse.
						return base.CheckMBResponse(arQuery, wQueryLength, arResponse, wResponseLength);
				}
			}
			return ModbusErrors.ModbusErrorCodes.BadResponse;
		}

		protected override void DecodeModbusException(byte[] arResponse)
		{
			// Exception reply layout: code in byte 2, then six bytes of detail. The response has
			// to hold at least 9 bytes or Array.Copy throws.
			this.m_LastModbusException = arResponse[2];
			LastModbusExceptionData = new byte[6];
			Array.Copy(arResponse, 3, LastModbusExceptionData, 0, 6);
		}

		//Should be called before other methods in this library, unless DevInfo was already read.
		public ModbusErrors.ModbusErrorCodes ReadCustomSlaveID(ushort usDevAddr, ref NBLCustomSlaveID devInfo)
		{
            //MB rsp: <dev addr> 0x64 <dev info>
            if (devInfo.ByteSize == 0)
			{
				ushort wResult;
				ModbusErrors.ModbusErrorCodes result = this.ReadUInt16(usDevAddr, Modbus.Garlavia.NBL.NBLRegisters.InstrumentDescriptorSize, out wResult);
                if (result != ModbusErrors.ModbusErrorCodes.Success)
                {
                    return result;
                }
				devInfo.ByteSize = wResult;
			}

			// The response is sized from the descriptor size register, less 2 bytes.
			ushort nResponseLength = (ushort)(devInfo.ByteSize - 2);
			ushort nQueryLength = 2;

			BufferTX[0] = (byte)usDevAddr;
			BufferTX[1] = 100; // Function code


			ModbusErrors.ModbusErrorCodes errCode = MBMessage(BufferTX, nQueryLength, ref BufferRX, nResponseLength);
			if (errCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				// A frame that passed the transport checks but could not be parsed into devInfo is
				// reported as UnknownError.
				if (!devInfo.ApplyResult(BufferRX))
				{
					errCode = ModbusErrors.ModbusErrorCodes.UnknownError;
				}
			}

			return errCode;
		}

		public ModbusErrors.ModbusErrorCodes ReadServerVerificationCode(ushort usDevAddr, out string svc)
		{
			svc = string.Empty;

			//We need to know how many registers to read.
			NBLCustomSlaveID devInfo = new NBLCustomSlaveID();
			ModbusErrors.ModbusErrorCodes err = ReadCustomSlaveID(usDevAddr, ref devInfo);
			if (err != ModbusErrors.ModbusErrorCodes.Success)
			{
				return err;
			}

			ushort wAddress;
			ushort wCount;
            // Descriptor formats below 5 keep the verification code in the _6 register block, and
            // later formats in the _8 block. Read and write must pick the block the same way.
            if (devInfo.ResponseFormatVersion < 5)
            {
                wAddress = Modbus.Garlavia.NBL.NBLRegisters.ServerVerificationCode_6;
                wCount = Modbus.Garlavia.NBL.NBLRegisters.ServerVerificationCodeCount_6;
            }
            else
            {
                wAddress = Modbus.Garlavia.NBL.NBLRegisters.ServerVerificationCode_8;
                wCount = Modbus.Garlavia.NBL.NBLRegisters.ServerVerificationCodeCount_8;
            }

			ushort[] words = new ushort[wCount];
			err = ReadHoldingRegisters(usDevAddr, wAddress, wCount, ref words);
			if (err == ModbusErrors.ModbusErrorCodes.Success)
			{
				StringBuilder sb = new StringBuilder();
				for (int ix = 0; ix < wCount; ++ix)
				{
					// Two characters per register, high byte first. NUL padding from a short write
					// comes back as trailing '\0' characters.
					sb.Append(Convert.ToChar((byte)(words[ix] >> 8)));
					sb.Append(Convert.ToChar((byte)(words[ix])));
				}
				svc = sb.ToString();
			}

			return err;
		}

        public ModbusErrors.ModbusErrorCodes WriteServerVerificationCode(ushort usDevAddr, string svc)
        {
			//We need to know how many registers to write.
			NBLCustomSlaveID devInfo = new NBLCustomSlaveID();
			ModbusErrors.ModbusErrorCodes err = ReadCustomSlaveID(usDevAddr, ref devInfo);
			if (err != ModbusErrors.ModbusErrorCodes.Success)
			{
				return err;
			}

			ushort wAddress;
			ushort wCount;
			if (devInfo.ResponseFormatVersion < 5)
			{
                wAddress = Modbus.Garlavia.NBL.NBLRegisters.ServerVerificationCode_6;
                wCount = Modbus.Garlavia.NBL.NBLRegisters.ServerVerificationCodeCount_6;
			}
			else
			{
                wAddress = Modbus.Garlavia.NBL.NBLRegisters.ServerVerificationCode_8;
                wCount = Modbus.Garlavia.NBL.NBLRegisters.ServerVerificationCodeCount_8;
			}

			// A string longer than the register block holds is rejected instead of truncated.
			if (svc.Length > (wCount * 2))
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}

			StringBuilder sb = new StringBuilder(svc);
			while (sb.Length < (wCount * 2))
			{
				sb.Append((Char)0);
			}

			svc = sb.ToString();

			ushort[] words = new ushort[wCount];
			int ix = 0;
			int jx = 0;
			while (ix < wCount)
			{
				// Packs two characters per register, high first. Only the low 8 bits of each
				// character are meant to reach the device; a character above 0xFF spills into the
				// neighbouring byte.
				words[ix++] = (ushort)(svc[1 + jx] | (svc[jx] << 8));
				jx += 2;
			}

			ushort wResult;
			// Writes must be unlocked first, and they are locked again afterwards whatever the
			// preset returned. The lock result does not change err.
			err = RunProgramSequence(usDevAddr, NBLProgramSequenceCodes.EnableServerVerificationCodeWrites.Code, 0, 5000, out wResult);
			if ((err == ModbusErrors.ModbusErrorCodes.Success) && (wResult == NBLProgramSequenceCodes.EnableServerVerificationCodeWrites.Result_Successful))
			{
				err = this.PresetMultipleRegisters(usDevAddr, wAddress, wCount, words);

				RunProgramSequence(usDevAddr, NBLProgramSequenceCodes.DisableServerVerificationCodeWrites.Code, 0, 5000, out wResult);
            }
			else if (wResult == NBLProgramSequenceCodes.EnableServerVerificationCodeWrites.Result_WritesNotAllowed)
			{
				err = ModbusErrors.ModbusErrorCodes.SVCWritesNotAllowed;
			}
			else if (err == ModbusErrors.ModbusErrorCodes.Success)
			{
				// The unlock failed, so nothing was written.
				err = ModbusErrors.ModbusErrorCodes.BadResponse;
			}
			return err;
        }

		public ModbusErrors.ModbusErrorCodes ReadModelType(ushort usDevAddr, out eModelType modelType)
		{
			modelType = eModelType.Unknown;

			ushort[] words = new ushort[1];
            ModbusErrors.ModbusErrorCodes err = ReadHoldingRegisters(usDevAddr, Modbus.Garlavia.NBL.NBLRegisters.ModelType, 1, ref words);
			if (err == ModbusErrors.ModbusErrorCodes.Success)
			{
				modelType = (eModelType)words[0];
			}

			return err;
		}

		public ModbusErrors.ModbusErrorCodes WriteModelType(ushort usDevAddr, eModelType modelType)
		{
			ushort wResult;
			// The model type register is guarded by the serial-number write unlock, not by its own
			// sequence.
			ModbusErrors.ModbusErrorCodes err = RunProgramSequence(usDevAddr, ProgramSequenceCodes.EnableSerialNumberWrites.Code, 0, 5000, out wResult);
			if ((err == ModbusErrors.ModbusErrorCodes.Success) && (wResult == ProgramSequenceCodes.EnableSerialNumberWrites.Result_Successful))
			{
				err = this.PresetSingleRegister(usDevAddr, Modbus.Garlavia.NBL.NBLRegisters.ModelType, (ushort)modelType);

				RunProgramSequence(usDevAddr, ProgramSequenceCodes.DisableSerialNumberWrites.Code, 0, 5000, out wResult);
			}
			else if (wResult == ProgramSequenceCodes.EnableSerialNumberWrites.Result_SerialNumberWritesNotAllowed)
			{
				err = ModbusErrors.ModbusErrorCodes.SerialNumberWritesNotAllowed;
			}
			else if (err == ModbusErrors.ModbusErrorCodes.Success)
			{
				// The unlock failed, so nothing was written.
				err = ModbusErrors.ModbusErrorCodes.BadResponse;
			}

			return err;
		}

        #endregion

        #region --- Private Methods ---

        private ModbusErrors.ModbusErrorCodes ReadVarFileBlock(ushort usDevAddr, ushort usFileNum, uint uiStartAddr, ushort usNumBytes, ref byte[] arData)
  		{
			if (arData.Length < usNumBytes)
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;	//tried to read more data than buffer could hold
			}

            //Check to ensure we do not overflow our buffers during
            //a transmission. If we catch this exception we can adjust
            //the buffer size before the Xfer begins
            ushort usnResponseLength = (ushort)(usNumBytes + 8); 
			
			// Returning BufferOverflow here lets the transfer loop step down to a smaller block
			// before any frame is sent.
			if (usnResponseLength > VarBlockRX.Length)
            {
                return ModbusErrors.ModbusErrorCodes.BufferOverflow;
            }

			ushort usnQueryLength = 10;

			VarBlockTX[0] = (byte)usDevAddr;
			VarBlockTX[1] = 105; // Function code
			VarBlockTX[2] = (byte)(usFileNum >> 8);
			VarBlockTX[3] = (byte)usFileNum;
			VarBlockTX[4] = (byte)(uiStartAddr >> 24);
			VarBlockTX[5] = (byte)(uiStartAddr >> 16);
			VarBlockTX[6] = (byte)(uiStartAddr >> 8);
			VarBlockTX[7] = (byte)uiStartAddr;
			VarBlockTX[8] = (byte)(usNumBytes >> 8);
			VarBlockTX[9] = (byte)usNumBytes;

			ModbusErrors.ModbusErrorCodes usErrCode = MBMessage(VarBlockTX, usnQueryLength, ref VarBlockRX, usnResponseLength);
			if (usErrCode == ModbusErrors.ModbusErrorCodes.Success)
			{
                //We need to assume the client has prepopulating the array to prevent an out of bounds exception
				Array.Copy(VarBlockRX, 8, arData, 0, usnResponseLength - 8); 
			}

			return usErrCode;
        }

		private ModbusErrors.ModbusErrorCodes ReadVarBlockFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, ref Stream AStream)
		{
			uint dataLogSize;
			return ReadVarBlockFile(usDevAddr, usFileNum, bReverseWord, ref AStream, out dataLogSize);
		}
		
		private ModbusErrors.ModbusErrorCodes ReadVarBlockFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, ref Stream AStream, out uint dataLogSize)
		{
			ModbusErrors.ModbusErrorCodes usErrCode;
			ushort usnReadCount;
			ushort usnBlockCount;
			ushort usDemandStatus;
			uint uiPosition, uiEndPosition;
			int iTimeout;
			byte[] bytes = null;
			int varBlockSize;
			bool bCancelled = false;
			dataLogSize = 0;

            //Set Initial buffer size
			varBlockSize = VarBlockSize;

			//We need to prevent an off by 1 error if we're in ASCII mode.
			//Both Read and Write Var Blocks require an even number of sent bytes.
			if (Mode == ModbusMaster.ModbusMode.ASCII)
			{
				// ASCII mode sends every byte as two hex characters, so the usable payload is
				// about half the buffer. With 1082 bytes this gives 535, rounded down to 534
				// below.
				usnReadCount = (ushort)(((varBlockSize - 12) / 2));
			}
			else
			{
                //Calculate how many bytes we can read.
                usnReadCount = (ushort)(varBlockSize - 10);
			}

			// The device needs even block sizes, so an odd count loses one byte.
			if (usnReadCount % 2 == 1)
			{
				usnReadCount--;
			}
            
			//Start Query
			//clear busy status.
			usErrCode = WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, (ushort)LargeFileXferCtrl.Mode_None);
			if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
			{
                //This forces e exception response back to the client
				return usErrCode;
			}


			//set large file number
			usErrCode = WriteUInt16(usDevAddr, Registers.LargeFileNumber, usFileNum);
			if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return usErrCode;
			}

			//issue read request
			usErrCode = WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, (ushort)LargeFileXferCtrl.Mode_Read);
			if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return usErrCode;
			}

			try
			{
                //Wait for unit to come ready.
				iTimeout = Environment.TickCount + FileRead_XferStart_Timeout;
				// Polls for up to 10 s. A status other than 3 keeps polling, so after a timeout
				// the last non-success code, FileXfer or UnknownError, is returned.
				while (iTimeout > Environment.TickCount)
				{
					
					usErrCode = ReadUInt16(usDevAddr, Registers.LargeFileXferCtrl, out usDemandStatus);
					if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}

					switch ((LargeFileXferCtrl)usDemandStatus)
					{
						case LargeFileXferCtrl.ModeAcitve:
							usErrCode = ModbusErrors.ModbusErrorCodes.Success;
							break;

						case LargeFileXferCtrl.Xfer_Nack:
							usErrCode = ModbusErrors.ModbusErrorCodes.FileXfer;
							break;
						default:
							usErrCode = ModbusErrors.ModbusErrorCodes.UnknownError;
							break;
					}

					if (usErrCode == ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}
                                        
				if (usErrCode == ModbusErrors.ModbusErrorCodes.Success)
				{

					//Get file size...
					usErrCode = ReadUInt32(usDevAddr, Registers.LargeFileSize, bReverseWord, out dataLogSize);

                    //Handle Errors from Request for File Size.
					if(usErrCode != ModbusErrors.ModbusErrorCodes.Success)
					{
						return usErrCode;
					}

					//Check filesize before proceeding
					if (dataLogSize > 0)
					{
						// Sized to the full block buffer, which is always at least usnReadCount,
						// so ReadVarFileBlock's length check passes.
						bytes = new byte[varBlockSize];

						//start position.
						uiPosition = 0;
						uiEndPosition = dataLogSize;

						DoXferProgress(FileTransferState.FileReadInit, uiPosition, uiEndPosition);

						// From here on iTimeout is the time of the last progress report, not a
						// deadline.
						iTimeout = Environment.TickCount;
						while (uiPosition < uiEndPosition)
						{
                            //Set read count to max bytes (which is bytes remaining when on the last block)
                            if (uiEndPosition - uiPosition > usnReadCount)
                            {
                                usnBlockCount = usnReadCount;
                            }
                            else
                            {
                                usnBlockCount = (ushort)(uiEndPosition - uiPosition);
                            }

							//Read a block of data
							usErrCode = ReadVarFileBlock(usDevAddr, usFileNum, uiPosition, usnBlockCount, ref bytes);

							if (m_FileXferCmdDelay > 0)
							{
                                Thread.Sleep(m_FileXferCmdDelay);
							}

                            //Write block of data to datalog
							if (usErrCode == ModbusErrors.ModbusErrorCodes.Success)
							{
								try
								{
                                    AStream.Write(bytes, 0, usnBlockCount);
								}
								catch
								{
                                    usErrCode = ModbusErrors.ModbusErrorCodes.StreamWrite;
								}
							}

                            //Handle Errors:Take appropriate action

                            //CRITICAL ERROR: We can't do much if we can't write to the stream to end operations with a break to show the error.
                            if (usErrCode == ModbusErrors.ModbusErrorCodes.StreamWrite)
                            {
                                break;
                            }

                            //ACCEPTABLE ERROR: In the event of any other error retry the data block with a reduced buffer size.
                            if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
                            {
                                if (AutoResizeBuffer)
                                {
                                    // Grab lower buffer size
                                    ushort newBufSize = this.GetReducedBufferSize(usnReadCount);

                                    // If the buffer has been resized then re-try the data block
                                    if (newBufSize != usnReadCount)
                                    {
                                        //Fire Event to Update UI.
                                        if (OnBufferResized != null)
                                        {
                                            // Notify UI to update the buffer value as we transfer.
                                            OnBufferResized(this, usnReadCount, newBufSize);
                                        }
                                        
                                        // Update local buffer size
                                        usnReadCount = newBufSize;
                                        
                                        //Re-Transfer the block
                                        continue; 
                                    }
                                }
                                
                                //Break on all other failures.
                                break;
                            }


                            //COMPLETE ALL NORMAL OPERATIONS BELOW HERE. ONLY EXECUTES ON Normal CASE: Data Block Transfer completed properly.
							uiPosition += usnBlockCount;

                            //IF USER ASKED TO CANCEL QUERY BY SETTING CALLBACK FUNCTION SWITCH
							DoXferCancelQuery(uiPosition, ref bCancelled);
							if (bCancelled)
                            {
                                //Setup error described below.
                                usErrCode = ModbusErrors.ModbusErrorCodes.XferCancelled;
                                //Exit the loop that writes the transfer.
                                break;
							}

                            //UPDATE WHERE WE ARE DURING THE TRANSFER.
							if (Environment.TickCount - iTimeout > Xfer_Progress_Interval)
							{
								DoXferProgress(FileTransferState.FileReadProgress, uiPosition, uiEndPosition);
								iTimeout = Environment.TickCount;
							}

							
						}

						DoXferProgress(FileTransferState.FileReadDone, uiPosition, uiEndPosition);
							
					}
				}
			}
			finally
			{
                //Clear Transfer status to free the Modbus for other operations now that the xfer is successful.
				iTimeout = Environment.TickCount + FileRead_XferStart_Timeout;
				while (iTimeout > Environment.TickCount)
				{
					if (WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, (ushort)LargeFileXferCtrl.Mode_None) == ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}

                //Error Catcher to determine if the file size does not match the memory stream size
				if (usErrCode == ModbusErrors.ModbusErrorCodes.Success)
				{
					// A successful transfer must have filled the stream to exactly the reported
					// size. A stream that already held data, or one that was not empty at the
					// start, fails this check.
					if (dataLogSize != AStream.Length)
                    {
                        //Setup error described below.
                        usErrCode = ModbusErrors.ModbusErrorCodes.FileXfer;
					}
				}
			}

			return usErrCode;
		}

		public ModbusErrors.ModbusErrorCodes VarBlockReadFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, ref Stream AStream)
		{
			uint dataLogSize;
			return VarBlockReadFile(usDevAddr, usFileNum, bReverseWord, ref AStream, out dataLogSize);
		}

		public ModbusErrors.ModbusErrorCodes VarBlockReadFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, ref Stream AStream, out uint dataLogSize)
		{
			// StreamWrite is the result returned for a stream that cannot be written.
			ModbusErrors.ModbusErrorCodes usErrCode = ModbusErrors.ModbusErrorCodes.StreamWrite;
			dataLogSize = 0;
			if (AStream == null)
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}

			if (!AStream.CanWrite)
			{
				return usErrCode;
			}

			usErrCode = ReadVarBlockFile(usDevAddr, usFileNum, bReverseWord, ref AStream, out dataLogSize);

			return usErrCode;
		}

		public ModbusErrors.ModbusErrorCodes VarBlockReadFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, string sFilename)
		{
			ModbusErrors.ModbusErrorCodes usErrCode = ModbusErrors.ModbusErrorCodes.StreamWrite;
			Stream StreamObj = null;

			try
			{
				// FileMode.Create truncates an existing file, even if the transfer then fails.
				StreamObj = new FileStream(sFilename, FileMode.Create);
				usErrCode = VarBlockReadFile(usDevAddr, usFileNum, bReverseWord, ref StreamObj);
			}
			catch
			{
				// Exceptions, including ones from opening the file, are all reported as
				// BadParameter.
				usErrCode = ModbusErrors.ModbusErrorCodes.BadParameter;
			}
			finally
			{
				if (StreamObj != null)
				{
					StreamObj.Close();
				}
			}

			return usErrCode;
		}

		private ModbusErrors.ModbusErrorCodes WriteVarFileBlock(ushort usDevAddr, ushort usFileNum, uint uiStartAddr, ushort usNumBytes, byte[] arData)
		{
			if (arData.Length < usNumBytes)
			{
                //This forces e exception response back to the client
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}


			ushort usnResponseLength = 8;
			// A write query carries a 10-byte header followed by the data; the reply is just an
			// 8-byte echo.
			ushort usnQueryLength = (ushort)(usNumBytes + 10);

            //Check to ensure we do not overflow our buffers during
            //a transmission. If we catch this exception we can adjust
            //the buffer size before the Xfer begins
			if (usnQueryLength > VarBlockTX.Length)
			{
				return ModbusErrors.ModbusErrorCodes.BufferOverflow;
			}

            
			VarBlockTX[0] = (byte)usDevAddr;
			VarBlockTX[1] = 106; // Function code
			VarBlockTX[2] = (byte)(usFileNum >> 8);
			VarBlockTX[3] = (byte)usFileNum;
			VarBlockTX[4] = (byte)(uiStartAddr >> 24);
			VarBlockTX[5] = (byte)(uiStartAddr >> 16);
			VarBlockTX[6] = (byte)(uiStartAddr >> 8);
			VarBlockTX[7] = (byte)uiStartAddr;
			VarBlockTX[8] = (byte)(usNumBytes >> 8);
			VarBlockTX[9] = (byte)usNumBytes;

			//copy file data to buffer
			Array.Copy(arData, 0, VarBlockTX, 10, usNumBytes);

			return MBMessage(VarBlockTX, usnQueryLength, ref VarBlockRX, usnResponseLength);
		}



		private ModbusErrors.ModbusErrorCodes WriteVarBlockFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, Stream AStream)
		{
			ModbusErrors.ModbusErrorCodes usErrCode;
			ushort usnWriteCount;
			ushort usnBlockCount;
			ushort usDemandStatus;
			uint totalLength, position, endPosition;
			int iTimeout;
			byte[] arData = null;
			int varBlockSize;
			bool bCancelled = false;
			
            
			//Note: endPosition is really the size of the data, because Stream counts from 0 and if the memory stream size is 512 then data would be written to 
            //the 512th byte in the stream. So this value can be used like an endPosition which is similar to a length.
            endPosition = (uint)AStream.Seek(0, SeekOrigin.End);
            //Revert the Stream back to the original position
            AStream.Seek(0, SeekOrigin.Begin);

            //Set Initial buffer size
			varBlockSize = VarBlockSize;

			//We need to prevent an off by 1 error if we're in ASCII mode.
			//Both Read and Write Var Blocks require an even number of sent bytes.
			if (Mode == ModbusMaster.ModbusMode.ASCII)
			{
                // ASCII framing roughly doubles the size, hence halving after a larger header
                // allowance. With 1082 bytes this gives 528.
                usnWriteCount = (ushort)(((varBlockSize - 25) / 2));
			}
			else
			{
                //Calculate how many bytes we can send.
                usnWriteCount = (ushort)(varBlockSize - 12);
			}

            if (usnWriteCount % 2 == 1)
            {
                usnWriteCount--;
            }
            
			//Start Query
			//clear busy status.
			usErrCode = WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, (ushort)LargeFileXferCtrl.Mode_None);
			if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
			{
                //This forces e exception response back to the client
				return usErrCode;
			}

			//set large file number
			usErrCode = WriteUInt16(usDevAddr, Registers.LargeFileNumber, usFileNum);
			if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return usErrCode;
			}

			//set large file size
			usErrCode = WriteUInt32(usDevAddr, Registers.LargeFileSize, bReverseWord, endPosition);
			if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return usErrCode;
			}

			//issue write request
			usErrCode = WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, (ushort)LargeFileXferCtrl.Mode_Write);
			if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
			{
				return usErrCode;
			}

			try
			{

                //Wait for unit to come ready.
				iTimeout = Environment.TickCount + FileWrite_XferStart_Timeout;
				while (iTimeout > Environment.TickCount)
				{
					
					usErrCode = ReadUInt16(usDevAddr, Registers.LargeFileXferCtrl, out usDemandStatus);
					if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}

					switch ((LargeFileXferCtrl)usDemandStatus)
					{
						case LargeFileXferCtrl.ModeAcitve:
							usErrCode = ModbusErrors.ModbusErrorCodes.Success;
							break;

						case LargeFileXferCtrl.Xfer_Nack:
							usErrCode = ModbusErrors.ModbusErrorCodes.FileXfer;
							break;
						default:
							usErrCode = ModbusErrors.ModbusErrorCodes.UnknownError;
							break;
					}

					if (usErrCode == ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}



				if (usErrCode == ModbusErrors.ModbusErrorCodes.Success)
				{
					arData = new byte[varBlockSize];
					
					//start position.
					position = 0;
					// totalLength is the loop bound.
					totalLength = endPosition;	//endPosition is really the size of the data, due to the Seek() set at the start of this method.
                    
					DoXferProgress(FileTransferState.FileWriteInit, position, totalLength);

					iTimeout = Environment.TickCount;
					while (position < totalLength)
					{
						//Read a block of the memory stream whose size is at most the current write count.
						if (totalLength - position > usnWriteCount)
						{
							usnBlockCount = usnWriteCount;
						}
						else
						{
							usnBlockCount = (ushort)(totalLength - position);
						}

                        //Save the stream position incase we need to reset the stream on a failure so we can re-transfer the block of data.
                        long origPos = AStream.Position;
						if (AStream.Read(arData, 0, usnBlockCount) != usnBlockCount)
						{
                            //Break as this is a fatal error
							usErrCode = ModbusErrors.ModbusErrorCodes.StreamRead;
						}
						else
						{
                            //Write the block to the device.
							usErrCode = WriteVarFileBlock(usDevAddr, usFileNum, position, usnBlockCount, arData);
                            if (m_FileXferCmdDelay > 0)
							{
								Thread.Sleep(m_FileXferCmdDelay);
							}
						}

                        //CRITICAL ERROR
                        if (usErrCode == ModbusErrors.ModbusErrorCodes.StreamRead)
                        {
                            break;
                        }

                        //ACCEPTABLE ERROR
                        if (usErrCode != ModbusErrors.ModbusErrorCodes.Success)
                        {
                            //Reset the position of the stream so it does not get offset when we re-send the block of data.
                            if (AutoResizeBuffer && AStream.Seek(origPos, SeekOrigin.Begin) == origPos)
                            {
                                // Grab lower buffer size
                                ushort newBufSize  = this.GetReducedBufferSize(usnWriteCount);
                                
                                // If the buffer has been resized then re-try the data block
                                if (newBufSize != usnWriteCount)
                                {
                                    //Fire Event to Update UI.
                                    if (OnBufferResized != null)
                                    {
                                        // Notify UI to update the buffer value as we transfer.
                                        OnBufferResized(this, usnWriteCount, newBufSize);
                                    }

                                    // Update local buffer size
                                    usnWriteCount = newBufSize;
                                    
                                    //Re-Transfer the block
                                    continue; 
                                }
                            }

                            //If the data buffer was not resizable then we must break out of the loop otherwise it will infinite loop.
                            break;
                        }

                        //COMPLETE ALL NORMAL OPERATIONS BELOW HERE. ONLY EXECUTES ON Normal CASE: Data Block Transfer completed properly.

						position += usnBlockCount;

                        //IF USER ASKED TO CANCEL QUERY BY SETTING CALLBACK FUNCTION SWITCH
						DoXferCancelQuery(position, ref bCancelled);
						if (bCancelled)
                        {
                            //Setup error described below.
                            usErrCode = ModbusErrors.ModbusErrorCodes.XferCancelled;
                            //Exit the loop that writes the transfer.
                            break;
						}

                        //UPDATE WHERE WE ARE DURING THE TRANSFER.
						if (Environment.TickCount - iTimeout > Xfer_Progress_Interval)
						{
							DoXferProgress(FileTransferState.FileWriteProgress, position, totalLength);
							iTimeout = Environment.TickCount;
						}

						
					}

					DoXferProgress(FileTransferState.FileWriteDone, position, totalLength);
						
					
				}
			}
			finally
			{
                //Clear Transfer status to free the Modbus for other operations now that the xfer is successful.
				iTimeout = Environment.TickCount + FileWrite_XferStart_Timeout;
				while (iTimeout > Environment.TickCount)
				{
					if (WriteUInt16(usDevAddr, Registers.LargeFileXferCtrl, (ushort)LargeFileXferCtrl.Mode_None) == ModbusErrors.ModbusErrorCodes.Success)
					{
						break;
					}
				}
			}

			return usErrCode;
		}

		public ModbusErrors.ModbusErrorCodes VarBlockWriteFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, Stream AStream)
		{
			ModbusErrors.ModbusErrorCodes usErrCode = ModbusErrors.ModbusErrorCodes.StreamRead;
			if (AStream == null)
			{
				return ModbusErrors.ModbusErrorCodes.BadParameter;
			}

			// Seeking is required to measure the length and to rewind for retries.
			if ((!AStream.CanRead) || (!AStream.CanSeek))
			{
				return usErrCode;
			}

			usErrCode = WriteVarBlockFile(usDevAddr, usFileNum, bReverseWord, AStream);

			return usErrCode;
		}

		public ModbusErrors.ModbusErrorCodes VarBlockWriteFile(ushort usDevAddr, ushort usFileNum, bool bReverseWord, string sFilename)
		{
			ModbusErrors.ModbusErrorCodes usErrCode = ModbusErrors.ModbusErrorCodes.StreamRead;
			Stream StreamObj = null;

			try
			{
				// Opened read-only with read sharing, so other readers can have the file open
				// during the upload.
				StreamObj = new FileStream(sFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                usErrCode = VarBlockWriteFile(usDevAddr, usFileNum, bReverseWord, StreamObj);
			}
			catch
			{
				usErrCode = ModbusErrors.ModbusErrorCodes.BadParameter;
			}
			finally
			{
				if (StreamObj != null)
				{
					StreamObj.Close();
				}
			}

			return usErrCode;
		}


		#endregion

        #region Custom Modbus Protocol
        /// <summary>
        /// NBL uses a static memory map which varies from the Default Modbus Protocol so we
        /// must override these methods.
        /// </summary>
		public ModbusErrors.ModbusErrorCodes ReadCustomHoldingRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ref ushort[] arRegValues)
		{
			// Function 107 only takes holding registers given as 40001 to 49999; anything outside
			// that range is rejected before a frame is built.
			if ((usRegAddr < 40001) || (usRegAddr > 49999))
			{
				return ModbusErrors.ModbusErrorCodes.InvalidRegisterAddress;
			}

			// Expected reply is a 5-byte header plus two bytes per register, so 10 registers means
			// 25 bytes; register data starts at offset 5.
			ushort usnResponseLength = (ushort)(5 + (2 * usNumRegisters));
			ushort usnQueryLength = 6;
			ushort usIndex;

			// Maps a 4xxxx address to a zero-based offset: 40001 goes out as 0 and 40100 as 99.
			ushort usRegisterAddress = (ushort)((usRegAddr % 40000) - 1);

			BufferTX[0] = (byte)usDevAddr;
			BufferTX[1] = 107; // Function code
			BufferTX[2] = (byte)(usRegisterAddress >> 8);
			BufferTX[3] = (byte)(usRegisterAddress);
			BufferTX[4] = (byte)(usNumRegisters >> 8);
			BufferTX[5] = (byte)usNumRegisters;

			ModbusErrors.ModbusErrorCodes usErrCode = MBMessage(BufferTX, usnQueryLength, ref BufferRX, usnResponseLength);
			if (usErrCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				// The caller's array is resized to exactly the requested count and cleared, so a
				// smaller array passed in still ends up holding every value.
				Array.Resize(ref arRegValues, usNumRegisters);
				Array.Clear(arRegValues, 0, usNumRegisters);

				usRegisterAddress = 0;
				for (usIndex = 5; usIndex < usnResponseLength; usIndex += 2)
				{
					// Each register is high byte first on the wire; MakeWord takes the low byte
					// first.
					arRegValues[usRegisterAddress] = Utility.MakeWord(BufferRX[usIndex + 1], BufferRX[usIndex]);
					usRegisterAddress++;
				}
			}
			return usErrCode;
		}

        public ModbusErrors.ModbusErrorCodes ReadCustomHoldingRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ref float[] arRegValues, bool bReverseWord)
		{
			// Only a placeholder; the ushort overload resizes it to usNumRegisters.
			ushort[] registers = new ushort[1];
			ModbusErrors.ModbusErrorCodes errCode = ReadCustomHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref registers);

            if (errCode == ModbusErrors.ModbusErrorCodes.Success)
			{
                Utility.WordArrayToSingleArray(registers, ref arRegValues, bReverseWord);
			}

			return errCode;
		}

		public ModbusErrors.ModbusErrorCodes ReadCustomHoldingRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ref double[] arRegValues, bool bReverseWord)
		{
			ushort[] registers = new ushort[1];
			ModbusErrors.ModbusErrorCodes errCode = ReadCustomHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref registers);

			if (errCode == ModbusErrors.ModbusErrorCodes.Success)
			{
				Utility.WordArrayToDoubleArray(registers, ref arRegValues, bReverseWord);
			}

			return errCode;
		}

		public override ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ref ushort[] arRegValues)
		{
			if (UseModbusProtocolExtensions)
			{
				return ReadCustomHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref arRegValues);
			}
			else
			{
				return base.ReadHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref arRegValues);
			}
		}

		public override ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ref float[] arRegValues, bool bReverseWord)
		{
			if (UseModbusProtocolExtensions)
			{
				return ReadCustomHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref arRegValues, bReverseWord);
			}
			else
			{
				return base.ReadHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref arRegValues, bReverseWord);
			}
		}

		public override ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ref double[] arRegValues, bool bReverseWord)
		{
			if (UseModbusProtocolExtensions)
			{
				return ReadCustomHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref arRegValues, bReverseWord);
			}
			else
			{
				return base.ReadHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref arRegValues, bReverseWord);
			}
		}

		#endregion

		#region --- NBL Specific Helper Methods ---

		/// <summary>
		/// This method is a convenience method to get a smaller buffer size. Use this method to ensure consistency
		/// in our data transfers for complete
		/// </summary>
		/// <param name="curBufSize">Current Buffer Size</param>
		/// <returns>Next available Dynamic Buffer from DynamicBufferSizes</returns>
		private ushort GetReducedBufferSize(ushort curBufSize)
		{
			ushort val = curBufSize;
			for (short i = 0; i < DynamicBufferSizes.Length; i++)
			{
				// Relies on DynamicBufferSizes being in descending order: the first entry below
				// curBufSize is the next step down.
				if (curBufSize > DynamicBufferSizes[i])
				{
                    //Take the first dynamic buffer size smaller than the current one.
					val = DynamicBufferSizes[i];
					break;
				}
			}
			return val;
		}

		#endregion


        #region --- VarBlockSize Bits (knot prop) ---

        public ushort VarBlockSize
		{
			get
			{
				// Both arrays are always reallocated together, so the RX length stands for both
				// buffer sizes.
				return (ushort)VarBlockRX.Length;
			}

			set
			{
				// Setting this throws away the current buffers. Changing it during a transfer
				// changes the checks in ReadVarFileBlock and WriteVarFileBlock.
				VarBlockRX = new byte[value];
				VarBlockTX = new byte[value];
			}
		}
        #endregion
    }

  
}
