using System;
using IODevice;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Text;

namespace Modbus
{
/// <summary>
	/// Provides common supporting classes and condition checking for building modbus master derived classes
	/// </summary>
	public abstract class ModbusMaster
	{
        /// <summary>
        /// RTU sends binary frames with a CRC; ASCII sends hex text framed by ':' and CR LF with an
        /// LRC.
        /// </summary>
        public enum ModbusMode { RTU, ASCII };

		private IIODevice m_IODevice;
		/// <summary>
		/// Both buffers start at 255 bytes. The size setters below replace the arrays, so any bytes
		/// already in them are lost.
		/// </summary>
		private const uint DefaultBufferSize = 255;
		/// <summary>
		/// Logging is switched on only when a file with this name sits in the assembly's directory.
		/// Its contents are never read.
		/// </summary>
		private const string LoggingEnableFilename = "LOGGING";

		private	ModbusMode m_ModbusMode;
		private uint m_FailedCommandCount;	//	failed command counter
		private uint m_TotalCommandCount;	// total count of commands processed

		private string m_AppPath;
		private string m_LogPath;
		private StreamWriter m_LogFile;

		protected byte[] BufferRX;
		protected byte[] BufferTX;
		/// <summary>
		/// Reset to zero at the start of each MBMessage call, so it only counts the retries of the
		/// most recent command.
		/// </summary>
		protected uint m_RetryCount;

		// Events
		public event CommEventHandler OnCommReceiveEvent;
		public event CommEventHandler OnCommTransmitEvent;
		public event CommandFailedHandler OnCommandFailedEvent;

		// internal properties
		protected byte m_Retries = 3;
		protected int m_RetryDelay = 50;	// 50ms
		protected int m_CommandDelay = 15;	// 15ms
		/// <summary>
		/// The constructor sets this to true.
		/// </summary>
		protected bool m_PurgeIOBuffersBeforeSendCmd;	//	on by default, used to clear out buffers before sending command, derivied class can override the default setting
		/// <summary>
		/// Holds the third byte of the last exception reply. It is not cleared when a later command
		/// succeeds.
		/// </summary>
		protected byte m_LastModbusException;	//	if MB Exception - response, then the exception number is stored here

		// CommEventType enums
		private enum CommEventType 
		{
			Transmit,
			Receive
		};

		public ModbusMaster (IIODevice IODevice)
		{
			if (IODevice == null) 
				throw new ArgumentNullException("IODevice");

			this.m_IODevice = IODevice;
			this.BufferRX = new byte[DefaultBufferSize];
			this.BufferTX = new byte[DefaultBufferSize];
			this.m_FailedCommandCount = 0;
			this.m_TotalCommandCount = 0;
			this.m_PurgeIOBuffersBeforeSendCmd = true;
			this.m_LastModbusException = 0;

			StringBuilder sb = new StringBuilder();
			string DirSep;
			DirSep = Convert.ToString(Path.DirectorySeparatorChar);
			sb.Append(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
			m_AppPath = sb.ToString();
			// Path.GetDirectoryName normally returns no trailing separator, so one is appended
			// before the marker file name is added.
			if (!m_AppPath.EndsWith(DirSep))
			{
				sb.Append(DirSep);
				m_AppPath = sb.ToString();
			}

			sb.Append(LoggingEnableFilename);
			if(File.Exists(sb.ToString()))
			{
				// Determine log file path
				sb.Length = 0;
				sb.Append(Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData));
				this.m_LogPath = sb.ToString();
				if (!m_LogPath.EndsWith(DirSep))
				{
					sb.Append(DirSep);
				}
				sb.Append("Garlavia" + DirSep + "MELMEDOR" + DirSep + "ModbusLogs" + DirSep);
				m_LogPath = sb.ToString();

				// Create log file path and file
				Directory.CreateDirectory(m_LogPath);
				string localFullPathFilename = "";
				// The name is the current tick count. If a file with that name already exists, the
				// loop waits for the clock to move on, so an existing log is never overwritten.
				while ((localFullPathFilename.Length < 1) || File.Exists(localFullPathFilename))
				{
					localFullPathFilename = string.Format("{0}{1}.log", this.m_LogPath, DateTime.Now.Ticks); 
				} 
				m_LogFile = new StreamWriter(localFullPathFilename, false, Encoding.ASCII);
				// AutoFlush keeps the log complete up to the last frame if the process ends
				// without closing the writer.
				m_LogFile.AutoFlush = true;
				m_LogFile.WriteLine(string.Format(@"{0}" + "\r\n", DateTime.Now));
			}
		}

		/// <summary>
		///  CheckMBResponse - Compare query with valid response, virtual can be overridden
		/// </summary>
		/// <param name="arQuery"> Command/Query byte array</param>
		/// <param name="wQueryLength"> Command/Query byte array length </param>
		/// <param name="arResponse"> Response array </param>
		/// <param name="wResponseLength"> Response array length</param>
		/// <returns></returns>
		protected virtual ModbusErrors.ModbusErrorCodes CheckMBResponse(byte[] arQuery, ushort wQueryLength, byte[] arResponse, ushort wResponseLength)
		{
			int i;
			bool ok = true;
			ModbusErrors.ModbusErrorCodes returnStatus = ModbusErrors.ModbusErrorCodes.BadResponse;	//	assume failure

			// A query shorter than 2 bytes has no function code, so it is always reported as
			// BadResponse.
			if (wQueryLength > 1)
			{
				switch (arQuery[1])
				{
					// For a read, only the device address and the function code are compared. The
					// register data in the reply is not checked here.
					case 0x03:	// (Read Holding Register) Response has 2 bytes, device address and function code
						if ((wResponseLength > 1) && (arQuery[0] == arResponse[0])
							&& (arQuery[1] == arResponse[1]))
							returnStatus = ModbusErrors.ModbusErrorCodes.Success;
						break;
					case 0x06:	// (Write Holding Register) Response has 6 bytes, first 6 bytes of Query and Response must match
						if ((wQueryLength > 5) && (wResponseLength > 5))
						{
							for (i = 0; i < 6; i++)
							{
								if (arQuery[i] != arResponse[i])
								{
									ok = false;
									break;
								}
							}
							if (ok)
								returnStatus = ModbusErrors.ModbusErrorCodes.Success;
						}
						break;
					// Bytes 0 to 4 are address, function, start register and the high byte of the
					// count. Byte 5 is not compared.
					case 0x10:	// (Write Multiple Registers) Response has 6 bytes, first 5 bytes of Query and Response must match
						if ((wQueryLength > 4) && (wResponseLength > 4))
						{
							for (i = 0; i < 5; i++)
							{
								if (arQuery[i] != arResponse[i])
								{
									ok = false;
									break;
								}
							}
							if (ok)
								returnStatus = ModbusErrors.ModbusErrorCodes.Success;
						}
						break;
					// Byte 3 of the query is the reference type (0x06). In the reply the same
					// value appears at byte 4, after the response data length and the sub-response
					// length.
					case 0x14:	// Read General Reference: address, function code and sub-request length must match
						if (wQueryLength > 3 && wResponseLength > 4 // Make sure address is in bounds.
						    && arQuery[0] == arResponse[0]
						    && arQuery[1] == arResponse[1]
						    && arQuery[3] == arResponse[4] )
							returnStatus = ModbusErrors.ModbusErrorCodes.Success;
						break;
					// 21 is 0x15. The device echoes the whole request header, so the first 10
					// bytes must match.
					case 21:	//	(Write General Reference) Response has 10 bytes, first 10 bytes of Query and Response must match
						if ((wQueryLength > 9) && (wResponseLength > 9))
						{
							for (i = 0; i < 0x0a; i++)
							{
								if (arQuery[i] != arResponse[i])
								{
									ok = false;
									break;
								}
							}
							if (ok)
								returnStatus = ModbusErrors.ModbusErrorCodes.Success;
						}
						break;
					default:
						break;
				}
			}

			return returnStatus;
		}

		/// <summary>
		/// Extra decoding of mb exception (or whatever), derived class can override
		/// </summary>
		/// <param name="arResponse"></param>
		protected virtual void DecodeModbusException(byte[] arResponse)
		{
			// Assumes a reply of at least 3 bytes. MBMessage rejects response lengths below 3
			// before sending.
			this.m_LastModbusException = arResponse[2];
		}

		/// <summary>
		/// Main function for sending and checking Modbus messages for MB message functions
		/// </summary>
		/// <param name="arQuery"> Command/Query byte array</param>
		/// <param name="wQueryLength"> Command/Query byte array length </param>
		/// <param name="arResponse"> Response array </param>
		/// <param name="wResponseLength"> Response array length</param>
		/// <returns>ModbusErrors.ModbusErrorCodes</returns>
		public virtual ModbusErrors.ModbusErrorCodes MBMessage(byte[] arQuery, ushort wQueryLength, ref byte[] arResponse, ushort wResponseLength)
		{
			ModbusErrors.ModbusErrorCodes returnStatus;

			// Determine if IO channel is open already
			if (this.m_IODevice.Connected == false)
				return ModbusErrors.ModbusErrorCodes.NotConnected;

			// Check Commandlength, Response length
			if (wQueryLength < 1 || wResponseLength < 3)
				return ModbusErrors.ModbusErrorCodes.BadParameter;

			returnStatus = ModbusErrors.ModbusErrorCodes.UnknownError;
			this.m_RetryCount = 0;
			// The loop stops at the first success or after m_Retries + 1 attempts. returnStatus
			// holds the result of the last attempt.
			for (byte retries = 0; ((retries <= this.m_Retries) && (returnStatus != ModbusErrors.ModbusErrorCodes.Success)); retries++)
			{
				if (retries > 0) 
				{
					this.m_RetryCount++;
					// retry delay not the first time through
					if (this.m_RetryDelay > 0)
						Thread.Sleep(this.m_RetryDelay);
				}
				//	keep count of ALL commands sent
				this.m_TotalCommandCount++;

				// purge Tx/Rx buffers before sending command
				if (this.m_PurgeIOBuffersBeforeSendCmd)
					//	Purge both Tx and Rx of IODevice channel
					this.m_IODevice.Purge(true, true);

				//	send command and receive repsonse packet
				switch (this.m_ModbusMode) 
				{
					case ModbusMode.RTU:
						returnStatus = MBMessageRTU(arQuery, wQueryLength, ref arResponse, wResponseLength);
						break;
					case ModbusMode.ASCII:
						returnStatus = MBMessageASCII(arQuery, wQueryLength, ref arResponse, wResponseLength);
						break;
					default:
						// Returns straight out of the loop, which skips the failure counting and
						// the command delay.
						return ModbusErrors.ModbusErrorCodes.InvalidModbusMode;
				}

				// check response packet
				if (returnStatus == ModbusErrors.ModbusErrorCodes.Success)
					// Compare Query with Response packet to determine success
					returnStatus = CheckMBResponse(arQuery, wQueryLength, arResponse, wResponseLength);
				else if (returnStatus == ModbusErrors.ModbusErrorCodes.ModbusError)
					DecodeModbusException(arResponse); 

				if (returnStatus != ModbusErrors.ModbusErrorCodes.Success)
				{
					// if 1st command attempt failed, count failed commands
					if (retries == 0)
						this.m_FailedCommandCount++;
					
					// Generate command failed event
					this.DoCommandFailedEvent(arQuery, wQueryLength);
				}
			}

			// Command delay before next cmd
			if (this.m_CommandDelay > 0)
				Thread.Sleep(this.m_CommandDelay);

			return returnStatus;
		}


		// ModbusRTU
		private ModbusErrors.ModbusErrorCodes MBMessageRTU(byte[] arQuery, ushort wQueryLength, ref byte[] arResponse, ushort wResponseLength)
		{
			ushort usData;
			ushort usTemp;

			// The query array needs 2 spare bytes after the payload for the CRC. The reply array
			// needs room for the payload plus its CRC.
			if ((wQueryLength + 2 > arQuery.Length) || (wResponseLength + 2 > arResponse.Length))
				return ModbusErrors.ModbusErrorCodes.BufferOverflow;

			// Calculate and intsert the CRC
			usData = ModbusChecksum.CalculateCrc(arQuery, wQueryLength);
			usTemp = (ushort)(wQueryLength + 2);
			arQuery[usTemp -2] = (byte)usData;
			// The CRC goes on the wire low byte first, so a CRC of 0x1234 is sent as 0x34 0x12.
			arQuery[usTemp -1] = (byte)(usData >> 8);

			// Send the command
			if (this.m_IODevice.Write(arQuery, (uint)usTemp) != usTemp)
				return ModbusErrors.ModbusErrorCodes.CommTX;
			// fire "Transmit" event
			this.DoCommEvent(CommEventType.Transmit, usTemp, arQuery);

			// Receive the response
			usTemp = (ushort)this.m_IODevice.Read(ref arResponse, (uint)(wResponseLength + 2));
			if (usTemp > 0)
				this.DoCommEvent(CommEventType.Receive, usTemp, arResponse);
			else
				return ModbusErrors.ModbusErrorCodes.CommRX;
			
			//	Check for Modbus Exception
			if (usTemp > 2 && arResponse[1] == (arQuery[1] | 0x80)) {
				return ModbusErrors.ModbusErrorCodes.ModbusError;
			}

			// Check the CRC/data length
			usData = ModbusChecksum.CalculateCrc(arResponse, wResponseLength);
			if (Utility.MakeWord(arResponse[wResponseLength], arResponse[wResponseLength +1]) != usData)
				return ModbusErrors.ModbusErrorCodes.ChecksumErr;
			else 
			{
				if ((usTemp != (wResponseLength + 2 ))) 
					return ModbusErrors.ModbusErrorCodes.BadResponse;
			}

			return ModbusErrors.ModbusErrorCodes.Success;
		}

		// Modbus ASCII
		private ModbusErrors.ModbusErrorCodes MBMessageASCII(byte[] arQuery, ushort wQueryLength, ref byte[] arResponse, ushort wResponseLength)
		{
			ModbusErrors.ModbusErrorCodes returnStatus;
			byte ucLRC, resultLRC;
			string strTemp, strData;

			// The ASCII text is built in a string, but these bounds require each array to be large
			// enough for the text form: two characters per byte plus 4.
			if ((wQueryLength * 2 + 4 > arQuery.Length) || (wResponseLength * 2 + 4 > arResponse.Length))
				return ModbusErrors.ModbusErrorCodes.BufferOverflow;

			returnStatus = Utility.RTU2ASCII(arQuery, wQueryLength, out strData);
			if (returnStatus != ModbusErrors.ModbusErrorCodes.Success)
				return returnStatus;

			StringBuilder sb = new StringBuilder();
			sb.Append(strData);
			ucLRC = ModbusChecksum.CalculateLrc(strData, strData.Length);
			// Per the ASCII framing, the LRC is calculated on the hex text before the ':' start
			// character and the LRC digits are added.
			sb.Insert(0, ':');
			sb.Append(ucLRC.ToString("X2"));
			sb.Append("\r\n");
			strData = sb.ToString();		
			uint transBytes = (uint)strData.Length;
			if (this.m_IODevice.Write(strData, transBytes) != transBytes)
				return ModbusErrors.ModbusErrorCodes.CommTX;
			// fire Transmit event
			this.DoCommEvent(CommEventType.Transmit, (int)transBytes, strData);

			// Reads up to and including the '\n' that ends an ASCII frame.
			transBytes = this.m_IODevice.ReadDelim(out strData, '\n');
			//	Min 6 bytes for ASCII Rx message.   
			if (transBytes < 6)
				return ModbusErrors.ModbusErrorCodes.CommRX;

			if (transBytes > 0)
				// fire receive event
				this.DoCommEvent(CommEventType.Receive, (int)transBytes, strData);
			
			try
			{
				strData = strData.TrimEnd(new char[2] {'\r', '\n'});
				strData = strData.TrimStart(new char[1] {':'});

				// The last two hex characters are the LRC. The rest is the payload that is
				// converted back into bytes.
				strTemp = strData.Substring((strData.Length) - 2, 2);
				ucLRC = Convert.ToByte(strTemp, 16);
				strTemp = strData.Remove((strData.Length - 2), 2);
				resultLRC = ModbusChecksum.CalculateLrc(strTemp, strTemp.Length);
				if (ucLRC != resultLRC) 
				{
					return ModbusErrors.ModbusErrorCodes.ChecksumErr;
				}
			}
			catch 
			{
				return ModbusErrors.ModbusErrorCodes.BadResponse;
			}

			// Convert the response to RTU
			returnStatus = Utility.ASCII2RTU(strTemp, (ushort)strTemp.Length, ref arResponse, wResponseLength);

			// response contained modbus exception?
			if (returnStatus == ModbusErrors.ModbusErrorCodes.Success && arResponse[1] == (byte)(arQuery[1] | 0x80)) {
				return ModbusErrors.ModbusErrorCodes.ModbusError;
			} else {
				return returnStatus;
			}
		}

		// events generate for a Receive event
		private void DoCommEvent(CommEventType cType, int bytes, string data)
		{
			if (cType == CommEventType.Receive) 
			{
				// send event to the log file
				if(this.m_LogFile != null)
					m_LogFile.WriteLine(string.Format(@"<RX>{0}</RX>", data));

				// handle event
				if (this.OnCommReceiveEvent != null)
					this.OnCommReceiveEvent(this, bytes, data);
			}
			else 
			{
				// send event to the log file
				if(this.m_LogFile != null)
					m_LogFile.WriteLine(string.Format(@"<TX>{0}</TX>", data));

				// handle event
				if (this.OnCommTransmitEvent != null)
					this.OnCommTransmitEvent(this, bytes, data);
			}
		}

		// version of DoCommEvent for byte[] transmit/Receive data
		private void DoCommEvent (CommEventType cType, int bytes, byte[] data)
		{
			StringBuilder sb = new StringBuilder();
			int len = data.Length;

			// Only the bytes actually transferred are shown, because the buffer is usually longer
			// than the frame.
			if (len > bytes)
				len = bytes;

			for (int i = 0; i < len; i++)
			{
				sb.Append(data[i].ToString("X2"));
			}
			this.DoCommEvent(cType, bytes, sb.ToString());
		}

		// call to kick off the command failed event
		private void DoCommandFailedEvent(byte[] command, int bytes)
		{
			if (this.OnCommandFailedEvent != null)
			{
				StringBuilder sb = new StringBuilder();

				for (int i = 0; i < bytes; i++)
				{
					sb.Append(command[i].ToString("X2"));
				}

				// The handlers run one at a time with the command loop.
				this.OnCommandFailedEvent(this, sb.ToString());
			}
		}

		/// <summary>
		/// Read one or more modbus holding registers from a modbus server (slave)
		/// </summary>
		/// <param name="usDevAddr"></param>
		/// <param name="usRegAddr"></param>
		/// <param name="usNumRegisters"></param>
		/// <param name="arRegValues"></param>
		/// <returns></returns>
		public virtual ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ref ushort[] arRegValues)
		{
			// Registers use the 4xxxx numbering. 40001 maps to protocol address 0 and 49999 to
			// 9998.
			if( usRegAddr < 40001 || usRegAddr > 49999 )
				return ModbusErrors.ModbusErrorCodes.InvalidRegisterAddress;

			// The reply is address, function and byte count (3 bytes), then 2 bytes per register.
			// For 2 registers that is 7. The query is always 6 bytes.
			ushort queryLength = (ushort)(3 + 2*usNumRegisters);
			ushort responseLength = 6;
			ushort loc = (ushort)( usRegAddr % 40000 - 1 );

			// Build Query Byte Array
			this.BufferTX[0] = (byte)usDevAddr; // Only a single device can exist at a time
			this.BufferTX[1] = 0x03; // 3 (Read Holding Register Cmd)
			this.BufferTX[2] = (byte)(loc >> 8);
			this.BufferTX[3] = (byte)loc;
			this.BufferTX[4] = (byte)(usNumRegisters >> 8);
			this.BufferTX[5] = (byte)usNumRegisters;

			// send query and get response packet
			ModbusErrors.ModbusErrorCodes m = MBMessage(this.BufferTX, responseLength, ref this.BufferRX, queryLength);

			if (m == ModbusErrors.ModbusErrorCodes.Success)
			{
				// convert Query response to byte values
				Array.Resize(ref arRegValues, usNumRegisters);
				Array.Clear(arRegValues, 0, usNumRegisters);

				// Get the registers from the return byte array
				loc = 0;
				for (ushort i = 3; i < queryLength; i += 2 )
				{
					// Register data is big-endian: byte i is the high byte and byte i + 1 is the
					// low byte.
					arRegValues[loc] = Utility.MakeWord(this.BufferRX[i+1], this.BufferRX[i]);
					loc++;
				}
			}
			return m;
		}


		/// <summary>
		/// usNumRegisters counts 16-bit registers, 2 per float. Word order follows bReverseWord.
		/// </summary>
		public virtual ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ref float[] arRegValues, bool bReverseWord)
		{
			var w = new ushort[0];
			ModbusErrors.ModbusErrorCodes m = this.ReadHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref w);
			if (m == ModbusErrors.ModbusErrorCodes.Success)
				Utility.WordArrayToSingleArray(w, ref arRegValues, bReverseWord);

			return m;
		}

		/// <summary>
		/// usNumRegisters counts 16-bit registers, 4 per double.
		/// </summary>
		public virtual ModbusErrors.ModbusErrorCodes ReadHoldingRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ref double[] arRegValues, bool bReverseWord)
		{
			var w = new ushort[0];
			ModbusErrors.ModbusErrorCodes m = this.ReadHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref w);
			if (m == ModbusErrors.ModbusErrorCodes.Success)
				Utility.WordArrayToDoubleArray(w, ref arRegValues, bReverseWord);

			return m;
		}
		
		/// <summary>
		/// Set one holding register, Indexed from 40001
		/// </summary>
		/// <param name="usDevAddr"></param>
		/// <param name="usRegAddr"></param>
		/// <param name="usRegValue"></param>
		/// <returns></returns>
		public ModbusErrors.ModbusErrorCodes PresetSingleRegister(ushort usDevAddr, ushort usRegAddr, ushort usRegValue) 
		{
			if ((usRegAddr < 40001) || (usRegAddr > 49999))
				return ModbusErrors.ModbusErrorCodes.InvalidRegisterAddress;

			ushort queryLength = 6;
			ushort responseLength = 6;

			// For example, 40010 becomes 9.
			ushort addr = (ushort)(usRegAddr % 40000 - 1);
			byte[] queryCommand = this.BufferTX;

			queryCommand[0] = (byte)usDevAddr;
			queryCommand[1] = 0x06;
			queryCommand[2] = (byte)(addr >> 8);
			queryCommand[3] = (byte)addr;
			queryCommand[4] = (byte)(usRegValue >> 8);
			queryCommand[5] = (byte)usRegValue;
			
			// A single-register write is echoed in full, so both the request and the reply are 6
			// bytes.
			return this.MBMessage(queryCommand, responseLength, ref BufferRX, queryLength);
		}

		public ModbusErrors.ModbusErrorCodes PresetSingleRegister(ushort usDevAddr, ushort usRegAddr, float fRegValue, bool bReverseWord) 
		{
			ushort[] regData = Utility.SingleToWordArray(fRegValue, bReverseWord);
			// A float takes two consecutive registers starting at usRegAddr.
			return this.PresetMultipleRegisters(usDevAddr, usRegAddr, (ushort)2, regData);
		}

		public ModbusErrors.ModbusErrorCodes PresetSingleRegister(ushort usDevAddr, ushort usRegAddr, double dRegValue, bool bReverseWord) 
		{
			ushort[] regData = Utility.DoubleToWordArray(dRegValue, bReverseWord);
			return this.PresetMultipleRegisters(usDevAddr, usRegAddr, (ushort)4, regData);
		}
		
		/// <summary>
		/// Write values to one or more holding registers
		/// </summary>
		/// <param name="usDevAddr"></param>
		/// <param name="usRegAddr"></param>
		/// <param name="usNumRegisters"></param>
		/// <param name="arRegValues"></param>
		/// <returns></returns>
		public ModbusErrors.ModbusErrorCodes PresetMultipleRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, ushort[] arRegValues)
		{
			if (usRegAddr < 40001 || usRegAddr > 49999)
				return ModbusErrors.ModbusErrorCodes.InvalidRegisterAddress;

			ushort queryLen = 6;
			// The request is 7 header bytes plus 2 per register. For 3 registers that is 13. The
			// reply is always 6 bytes.
			ushort responseLen = (ushort)(7 + 2 * usNumRegisters);

			ushort loc = (ushort)(usRegAddr % 40000 - 1);
			this.BufferTX[0] = (byte)usDevAddr; // Only a single device can exist at a time
			this.BufferTX[1] = 0x10; // 16 (Preset Multiple Reg)
			this.BufferTX[2] = (byte)(loc >> 8);
			this.BufferTX[3] = (byte)loc;
			this.BufferTX[4] = (byte)(usNumRegisters >> 8);
			this.BufferTX[5] = (byte)usNumRegisters;
			// The byte count is a single byte, so more than 127 registers do not fit.
			this.BufferTX[6] = (byte)(usNumRegisters * 2);
			
			loc = 0;
			for (; loc < usNumRegisters; loc++)
			{
				this.BufferTX[7 + loc * 2] = (byte)(arRegValues[loc] >> 8);
				this.BufferTX[7 + loc * 2 + 1] = (byte)arRegValues[loc];
			}

			// The request length (7 + 2n) goes in the query position and the 6-byte reply in the
			// response position.
			return this.MBMessage(this.BufferTX, responseLen, ref this.BufferRX, queryLen);
		}

		public ModbusErrors.ModbusErrorCodes PresetMultipleRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, float[] arRegValues, bool bReverseWord) 
		{
			ushort[] regData = new ushort[1];
			Utility.SingleArrayToWordArray(arRegValues, ref regData, bReverseWord);
			// Here usNumRegisters is the number of floats. Each float becomes 2 registers.
			return this.PresetMultipleRegisters(usDevAddr, usRegAddr, (ushort)(usNumRegisters * 2), regData);
		}

		public ModbusErrors.ModbusErrorCodes PresetMultipleRegisters(ushort usDevAddr, ushort usRegAddr, ushort usNumRegisters, double[] arRegValues, bool bReverseWord) 
		{
			ushort[] regData = new ushort[1];
			Utility.DoubleArrayToWordArray(arRegValues, ref regData, bReverseWord);
			// Here usNumRegisters is the number of doubles. Each double becomes 4 registers.
			return this.PresetMultipleRegisters(usDevAddr, usRegAddr, (ushort)(usNumRegisters * 4), regData);
		}

		/// <summary>
		/// Read registers of a file record (general reference)
		/// </summary>
		/// <param name="usDevAddr"></param>
		/// <param name="usFileNum"></param>
		/// <param name="usStartAddr"></param>
		/// <param name="usNumRegisters"></param>
		/// <param name="arData"></param>
		/// <returns></returns>
		public ModbusErrors.ModbusErrorCodes ReadGeneralRef(ushort usDevAddr, ushort usFileNum, ushort usStartAddr, ushort usNumRegisters, ref byte[] arData) 
		{
			if (arData.Length < (usNumRegisters * 2))
				return ModbusErrors.ModbusErrorCodes.BadParameter;

			// The reply is address, function, response length, sub-response length and reference
			// type (5 bytes), then 2 bytes per register.
			ushort responseLength = (ushort)(usNumRegisters * 2 + 5);
			ushort queryLength = 0x0a;
			if (responseLength > BufferRX.Length || queryLength > BufferTX.Length)
				return ModbusErrors.ModbusErrorCodes.BufferOverflow;

			// Build Send Buffer
			this.BufferTX[0]= (byte)usDevAddr;       
			this.BufferTX[1]= (byte)0x14; 

			// 0x07 is the length of the single sub-request that follows. 0x06 is the file record
			// reference type.
			this.BufferTX[2] = 0x07;  
			this.BufferTX[3] = 0x06;  

		    this.BufferTX[4] = (byte)(usFileNum >> 8);
			this.BufferTX[5] = (byte)usFileNum;
			this.BufferTX[6] = (byte)(usStartAddr >> 8);
			this.BufferTX[7] = (byte)usStartAddr;
			this.BufferTX[8] = (byte)(usNumRegisters >> 8);
			this.BufferTX[9] = (byte)usNumRegisters;

			// Send the query and get a response
			ModbusErrors.ModbusErrorCodes returnCode = this.MBMessage(this.BufferTX, queryLength, ref this.BufferRX, responseLength);
			if (returnCode == ModbusErrors.ModbusErrorCodes.Success) 
			{
				// Register data starts after the 5 header bytes and is copied raw, without
				// reordering the bytes.
				Array.Copy(this.BufferRX, 5, arData, 0, usNumRegisters * 2);
			}

			return returnCode;
		}

		/// <summary>
		/// Write registers of a file record (general reference)
		/// </summary>
		/// <param name="usDevAddr"></param>
		/// <param name="usFileNum"></param>
		/// <param name="usStartAddr"></param>
		/// <param name="usNumRegisters"></param>
		/// <param name="arData"></param>
		/// <returns></returns>
		public ModbusErrors.ModbusErrorCodes WriteGeneralRef(ushort usDevAddr, ushort usFileNum, ushort usStartAddr, ushort usNumRegisters, byte[] arData) 
		{
			if (arData.Length < (usNumRegisters * 2))
				return ModbusErrors.ModbusErrorCodes.BadParameter;

			// The request is 10 header bytes plus the data, and the device echoes it in full. For
			// 4 registers that is 18.
			ushort queryLength = (ushort)((usNumRegisters * 2) + 10);
			ushort responseLength = queryLength;

			// Build Send Buffer
			this.BufferTX[0]= (byte)usDevAddr;       
			this.BufferTX[1]= 0x15; 

			// The request data length counts everything after byte 2, which is 2n + 7. For 4
			// registers that is 15. It must fit in one byte.
			this.BufferTX[2] = (byte)(queryLength - 3);
			this.BufferTX[3] = 0x06;  

		    this.BufferTX[4] = (byte)(usFileNum >> 8);
			this.BufferTX[5] = (byte)usFileNum;
			this.BufferTX[6] = (byte)(usStartAddr >> 8);
			this.BufferTX[7] = (byte)usStartAddr;
			this.BufferTX[8] = (byte)(usNumRegisters >> 8);
			this.BufferTX[9] = (byte)usNumRegisters;

			ushort dataLength = (ushort)(2 * usNumRegisters);
			Array.Copy(arData, 0, this.BufferTX, 10, dataLength);

			
			return this.MBMessage(this.BufferTX, queryLength, ref this.BufferRX, responseLength);
		}

		public ModbusErrors.ModbusErrorCodes ReadUInt8(ushort usDevAddr, ushort usRegAddr, // in
												 out byte value) { // out
			value = 0;

			ushort[] arRegValues = new ushort[1];
			ModbusErrors.ModbusErrorCodes status = ReadHoldingRegisters(usDevAddr, usRegAddr, 1, ref arRegValues);
			if (status == ModbusErrors.ModbusErrorCodes.Success) {
				// Only the low byte of the register is kept.
				value = (byte)arRegValues[0];
			}
			return status;

		}

		public ModbusErrors.ModbusErrorCodes WriteUInt8(ushort usDevAddr, ushort usRegAddr, byte value) {
			return PresetSingleRegister(usDevAddr, usRegAddr, (ushort) value);
		}

		public ModbusErrors.ModbusErrorCodes ReadUInt16(ushort usDevAddr, ushort usRegAddr, // in
		                                         out ushort value) { // out
			value = 0;

			ushort[] arRegValues = new ushort[1];
			ModbusErrors.ModbusErrorCodes status = ReadHoldingRegisters(usDevAddr, usRegAddr, 1, ref arRegValues);
			if (status == ModbusErrors.ModbusErrorCodes.Success) {
				value = arRegValues[0];
			}
			return status;
		}

		public ModbusErrors.ModbusErrorCodes WriteUInt16(ushort usDevAddr, ushort usRegAddr, ushort value) {
			return PresetSingleRegister(usDevAddr, usRegAddr, value);
		}

		public ModbusErrors.ModbusErrorCodes ReadUInt32(ushort usDevAddr, ushort usRegAddr, bool bReverseWord, // in
		                                         out uint value) { // out
			value = 0;

			ushort[] arRegValues = new ushort[2];
			ModbusErrors.ModbusErrorCodes status = ReadHoldingRegisters(usDevAddr, usRegAddr, 2, ref arRegValues);
			if (status == ModbusErrors.ModbusErrorCodes.Success) {
				if (bReverseWord) {
					// Each register is one 16-bit half of the value. bReverseWord decides which
					// register is read as the high half.
					value = Utility.MakeLong(arRegValues[1], arRegValues[0]);
				} else {
					value = Utility.MakeLong(arRegValues[0], arRegValues[1]);
				}
			}
			return status;

		}

		public ModbusErrors.ModbusErrorCodes WriteUInt32(ushort usDevAddr, ushort usRegAddr, bool bReverseWord, uint value) {
			ushort[] arRegValues = new ushort[2];
			// The word order must match ReadUInt32 with the same flag so that a value written and
			// read back is unchanged.
			if (bReverseWord) {
				arRegValues[0] = (ushort)(value >> 16);
				arRegValues[1] = (ushort)value;
			} else {
				arRegValues[0] = (ushort)value;
				arRegValues[1] = (ushort)(value >> 16);
			}
			return PresetMultipleRegisters(usDevAddr, usRegAddr, 2, arRegValues);
		}

		public ModbusErrors.ModbusErrorCodes ReadFloat32(ushort usDevAddr, ushort usRegAddr, bool bReverseWord, // in
		                                         out float value) { // out
			value = 0.0f;

			float[] arRegValues = new float[1];
			ModbusErrors.ModbusErrorCodes status = ReadHoldingRegisters(usDevAddr, usRegAddr, 2, ref arRegValues, bReverseWord);
			if (status == ModbusErrors.ModbusErrorCodes.Success) {
				value = arRegValues[0];
			}
			return status;

		}

		public ModbusErrors.ModbusErrorCodes WriteFloat32(ushort usDevAddr, ushort usRegAddr, bool bReverseWord, float value) {
			return PresetSingleRegister(usDevAddr, usRegAddr, value, bReverseWord);
		}

		public ModbusErrors.ModbusErrorCodes ReadFloat64(ushort usDevAddr, ushort usRegAddr, bool bReverseWord, out double value) { // out
			value = 0.0;

			double[] arRegValues = new double[1];
			ModbusErrors.ModbusErrorCodes status = ReadHoldingRegisters(usDevAddr, usRegAddr, 4, ref arRegValues, bReverseWord);
			if (status == ModbusErrors.ModbusErrorCodes.Success) {
				value = arRegValues[0];
			}
			return status;

		}

		public ModbusErrors.ModbusErrorCodes WriteFloat64(ushort usDevAddr, ushort usRegAddr, bool bReverseWord, double value) {
			return PresetSingleRegister(usDevAddr, usRegAddr, value, bReverseWord);
		}

		public ModbusErrors.ModbusErrorCodes ReadString(ushort usDevAddr, ushort usRegAddr, // in
												 ushort usNumRegisters,	// in
		                                         out string value) { // out
			value = "";

			if (usNumRegisters < 1) {
				return ModbusErrors.ModbusErrorCodes.BadParameter;
            }
			ushort[] usRegValues = null;
			byte[] data = new byte[2];
			StringBuilder sb = new StringBuilder();
			usRegValues = new ushort[usNumRegisters];
			
			ModbusErrors.ModbusErrorCodes status = ReadHoldingRegisters(usDevAddr, usRegAddr, usNumRegisters, ref usRegValues);
			if (status == ModbusErrors.ModbusErrorCodes.Success) {
				for (int i = 0; i < usNumRegisters; i++) {
					data[0] = (byte) (usRegValues[i] >> 8);
					data[1] = (byte) usRegValues[i];
					// Characters are stored two per register, high byte first. The first zero byte
					// ends the text, even in the middle of a register.
					if (data[0] == 0) {	// MSB is zero (no more chars)
						break;
					}
					sb.Append((char)data[0]);

					if (data[1] == 0) {	// LSB is zero (no more chars)
						break;
					}
					sb.Append((char)data[1]);
				}
			}

			// On failure an empty string is returned together with the error code.
			value = sb.ToString();
			return status;

		}

		public ModbusErrors.ModbusErrorCodes WriteString(ushort usDevAddr, ushort usRegAddr, // in
												 ushort usNumRegisters,	// in
		                                         string value) { // in
			ushort[] usRegValues = new ushort[usNumRegisters];
			int index = 0;
			for (int i = 0; i < usNumRegisters; i++) {

				// Characters are written two per register, high byte first. For "ABC" in 2
				// registers, the first register holds 'A' and 'B', the second 'C' and a zero byte.
				if (index + 2 <= value.Length) {
					// Each character is cut to its low 8 bits, so characters above 255 are
					// changed.
					usRegValues[i] = Utility.MakeWord((byte) value[index + 1], (byte)value[index]);
				} else if (index < value.Length) {
					usRegValues[i] = Utility.MakeWord(0, (byte)value[index]);
				} else {
					usRegValues[i] = 0;
				}
				index += 2;

			}
			return PresetMultipleRegisters(usDevAddr, usRegAddr, usNumRegisters, usRegValues);
		}

		// Property Accessor Methods

		public int RXBufferSize
		{
			get {return this.BufferRX.Length;}
			set {this.BufferRX = new byte[value];}
		}

		public int TXBufferSize
		{
			get { return this.BufferTX.Length;}
			set { this.BufferTX = new byte[value];}
		}

		public IIODevice IODevice
		{
			get { return m_IODevice;}
		}

		public virtual ModbusMode Mode
		{
			get { return m_ModbusMode;}
			set { m_ModbusMode = value;}
		}

		public byte Retries
		{
			get { return m_Retries;}
			set { m_Retries = value;}
		}

		public uint RetryCount
		{
			get { return m_RetryCount;}
		}

		public int RetryDelay
		{
			get { return m_RetryDelay;}
			set { m_RetryDelay = value;}
		}

		public int CommandDelay 
		{
			get { return m_CommandDelay;}
			set { m_CommandDelay = value;}
		}

		public uint FailedCommandCount
		{
			get { return m_FailedCommandCount;}
			set { m_FailedCommandCount = value;}
		}

		public uint TotalCommandCount
		{
			get { return m_TotalCommandCount;}
			set { m_TotalCommandCount = value;}
		}

		public bool PurgeIOBuffersBeforeSendCmd
		{
			get { return m_PurgeIOBuffersBeforeSendCmd;}
			set { m_PurgeIOBuffersBeforeSendCmd = value;}
		}

		public byte LastModbusException
		{
			get { return m_LastModbusException;}
		}
	}
}
