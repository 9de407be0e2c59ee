/*
 * Reads a binary event log from a stream into EventLogRec objects and writes them out as delimited
 * text. LoadFromStream resets all state, then Parse has ParseHeader check the 14-byte header,
 * which leaves the reader just after it. Parse then scans for records that start with the IDAT
 * marker, take their size from the third byte and end with a Modbus CRC. Records whose CRC matches
 * are decoded into recList, while offsets of skipped or damaged spots go to parseErrorList.
 * GetRecord, GetErrorOffset and the ExportData overloads read those lists afterwards.
 */
namespace Modbus.Garlavia.NBL.EventLog
{
	using System;
	using System.IO;
	using System.Text;
	using System.Globalization;
	using System.Collections.Generic;

	public class TEventLog
	{
		///////////////////////////////////////////////////////////////////////////////
		// Constants                                                                 //
		///////////////////////////////////////////////////////////////////////////////
		private const byte HeaderSize = 14;
		/// <summary>
		/// Read as a little-endian UInt16, so it matches the byte pair 0xAA 0xAA.
		/// </summary>
		private const ushort IDAT = 0xAAAA;
		
		///////////////////////////////////////////////////////////////////////////////
		// Private Members                                                           //
		///////////////////////////////////////////////////////////////////////////////
		private List<long>			parseErrorList;
		private List<EventLogRec>	recList;
		
		private DateTime Y2K = new DateTime(2000, 1, 1);
		private BinaryReader m_Reader;
		/// <summary>
		/// Position of the last log byte, inclusive: a stream at position 0 with length 100 gives
		/// 99.
		/// </summary>
		private long m_EventLogEndPos;

		private string	m_serialNum;
		private UInt16	m_deviceID;
		private UInt16	m_mfgID;
		/// <summary>
		/// Set as soon as a record's CRC matches, before its fields are decoded.
		/// </summary>
		private ushort	m_lastGoodCRC;

		///////////////////////////////////////////////////////////////////////////////
		// Construction / Destruction / Overrides                                    //
		///////////////////////////////////////////////////////////////////////////////
		public TEventLog()
		{
			recList = new List<EventLogRec>();
			parseErrorList = new List<long>();
			Clear();
		}

		public void Clear()
		{
			recList.Clear();
			parseErrorList.Clear();
			m_Reader = null;
			m_EventLogEndPos = 0;
			m_serialNum = String.Empty;
			m_deviceID = 0;
			m_mfgID = 0;
			m_lastGoodCRC = 0;
		}

		///////////////////////////////////////////////////////////////////////////////
		// Public Methods                                                            //
		///////////////////////////////////////////////////////////////////////////////
		// null is returned on invalid index
		public EventLogRec GetRecord(int index)
		{
			// error check
			if (index > (recList.Count - 1) || (index < 0))
				return null;

			return recList[index];
		}

		public long GetErrorOffset(int index)
		{
			// error check
			if(index > (parseErrorList.Count - 1) || (index < 0))
				return -1;

			return parseErrorList[index];
		}
		
		public UInt16 GetLastGoodCRC()
		{
			return m_lastGoodCRC;
		}

		///////////////////////////////////////////////////////////////////////////////
		// Public Methods                                                            //
		///////////////////////////////////////////////////////////////////////////////
		public eEventLogError LoadFromFile(String Filename)
		{
			using (FileStream fileStream = new FileStream(Filename, FileMode.Open, FileAccess.Read))
			{
				// The file stream is disposed on return; the BinaryReader made in LoadFromStream
				// only wraps it.
				return LoadFromStream(fileStream, fileStream.Length);
			}
		}

		public eEventLogError LoadFromStream(Stream stream, long eventLogLength)
		{
			eEventLogError ret = eEventLogError.Success;

			Clear();

			try
			{
				m_Reader = new BinaryReader(stream, Encoding.UTF8);
				m_EventLogEndPos = m_Reader.BaseStream.Position + eventLogLength - 1;
				
				if (m_Reader.BaseStream.Length < m_EventLogEndPos)
				{
					ret = eEventLogError.InvalidEventLogSize;
				}
				else
				{
					ret = Parse();
				}

				// A clean parse is downgraded: no records gives NoValidRecords, otherwise any
				// noted error offset gives CompleteWithParseErrors.
				if (ret == eEventLogError.Success)
				{
					if (recList.Count == 0)
						ret = eEventLogError.NoValidRecords;
					else if (parseErrorList.Count > 0)
						ret = eEventLogError.CompleteWithParseErrors;
				}

				return ret;
			}
			catch
			{
				// Any exception from reader creation or parsing is reported as InvalidStream.
				return eEventLogError.InvalidStream;
			}
		}

		public void SaveToStream(Stream stream)
		{
			throw new Exception("TEventLog.SaveToStream() not implemented");
		}
	
		public void ExportData(String csvFile, String colSeparator, String rowSeparator, bool includeHeader)
		{
			FileStream fileStream = null;

			try
			{
				// An existing file is removed first so the export never mixes with old content.
				if (File.Exists(csvFile))
					File.Delete(csvFile);

				fileStream = File.Create(csvFile);

				ExportData(fileStream, colSeparator, rowSeparator, includeHeader);

				return;
			}
			catch (IOException ex)
			{
				// Only IOException is rewrapped here; exceptions from the stream overload
				// propagate as they are.
				throw new Exception(String.Format("Could not create Event Log file.\r\n{0}", ex.Message));
			}
			finally
			{
				if (fileStream != null)
					fileStream.Close();
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		// Public Methods                                                            //
		///////////////////////////////////////////////////////////////////////////////
		public void ExportData(Stream stream, String colSeparator, String rowSeparator, bool includeHeader)
		{
			try
			{
			
				if ((colSeparator.Length < 1) || (rowSeparator.Length < 1))
				{
					throw new Exception("Invalid column or row separator specified");
				}

				StringBuilder strBuilder = new StringBuilder();
				Byte[] data;
				Encoding utf8Enc = Encoding.UTF8;

				if (includeHeader)
				{
					// Header cells are quoted, while data cells below are written as they are,
					// without quoting.
					strBuilder.AppendFormat("\"EvtTime\"{0}\"LangType\"{0}\"EvtType\"{0}\"EvtTypeText\"{0}", colSeparator);
					strBuilder.AppendFormat("\"EvtData1\"{0}\"EvtData2\"{0}\"CRC\"", colSeparator);
					strBuilder.Append(rowSeparator);

					data = utf8Enc.GetBytes(strBuilder.ToString());
					stream.Write(data, 0, data.Length);
				}

				// A fixed en-US culture keeps date and number text the same on every machine.
				CultureInfo culture = new CultureInfo("en-US");

				EventLogRec eventRec;
				Int32 index = 0;
				// GetRecord returns null one past the last record, which ends the loop.
				while ((eventRec =GetRecord(index++)) != null)
				{
					strBuilder.Length = 0;
					strBuilder.Append(eventRec.Time.ToString("MM/dd/yyyy HH:mm:ss", culture));
					strBuilder.Append(colSeparator);
					strBuilder.Append(eventRec.LangType.ToString(culture));
					strBuilder.Append(colSeparator);
					strBuilder.Append(eventRec.RecType.ToString(culture));
					strBuilder.Append(colSeparator);
					strBuilder.Append(eventRec.RecTypeStr);
					strBuilder.Append(colSeparator);
					strBuilder.Append(eventRec.Data1);
					strBuilder.Append(colSeparator);
					strBuilder.Append(eventRec.Data2);
					strBuilder.Append(colSeparator);
					strBuilder.Append(eventRec.CRC.ToString(culture));
					strBuilder.Append(rowSeparator);

					data = utf8Enc.GetBytes(strBuilder.ToString());
					stream.Write(data, 0, data.Length);
				}
			}
			catch (Exception inner)
			{
				// Every failure, including a write error, is rethrown as a plain Exception
				// carrying only the inner message.
				throw new Exception(String.Format("Could not export FL9xx Event Log.\r\n{0}", inner.Message));
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		// Private Methods                                                           //
		///////////////////////////////////////////////////////////////////////////////
		private eEventLogError Parse()
		{
			eEventLogError logErr = ParseHeader();

			if (logErr != eEventLogError.Success)
				return logErr;
			
			try
			{
				long eventStartOffset;
				bool recordInvalidOrCalculatedPastEndOfFile = false;

				UInt16 IDATVal = 0;
 				UInt32 offsetsTried = 0;

				while (!recordInvalidOrCalculatedPastEndOfFile)
				{
					try
					{
						// Check here so we don't get the End of File exception if already at the end of the log.
						if (m_Reader.BaseStream.Position >= m_EventLogEndPos)
						{
							recordInvalidOrCalculatedPastEndOfFile = true;
							continue;
						}

						eventStartOffset = m_Reader.BaseStream.Position;
						
						// First, seek the IDAT signature.
						offsetsTried = 0;
						IDATVal = 0;
						// Reads two bytes at each offset and on a mismatch steps back one byte, so
						// the marker is searched byte by byte up to the end position.
						while (m_Reader.BaseStream.Position < m_EventLogEndPos && IDATVal != IDAT)
						{
							// A marker found on the first read leaves this at 1; each skipped byte
							// adds one, and eventStartOffset still marks where the gap began.
							offsetsTried++;
							IDATVal = m_Reader.ReadUInt16();
							if (IDATVal != IDAT)
								m_Reader.BaseStream.Seek(-1, SeekOrigin.Current);
						}
						
						// Save as an error if there's a gap in the record
						if (offsetsTried > 1)
							parseErrorList.Add(eventStartOffset);
						
						// If we didn't find an IDAT, we've reached the end of the data.
						if (IDATVal != IDAT)
						{
							recordInvalidOrCalculatedPastEndOfFile = true;
							continue;
						}
						// The record starts at the marker, two bytes behind the position after the
						// scan.
						eventStartOffset = m_Reader.BaseStream.Position - 2;

						// Length Checking
						byte RecordSize = m_Reader.ReadByte();
						// RecordSize counts the whole record, marker and CRC included; after a
						// rejected size, scanning resumes just after the size byte.
						if (RecordSize < 2)
						{
							// Too small to hold even the CRC; note the damaged spot.
							parseErrorList.Add(eventStartOffset);
							continue;
						}
						// Uses the inclusive end: a record at offset 90 with size 10 ends at 99
						// and fits when the end is 99.
						if (eventStartOffset + RecordSize - 1 > m_EventLogEndPos)
						{
							// The record would run past the end of the log; it is skipped
							// without being added to the error list.
							continue;
						}
						
						// CRC check
						m_Reader.BaseStream.Seek(eventStartOffset, SeekOrigin.Begin);
						// The CRC covers every byte from the marker up to the stored CRC in the
						// last two bytes; after these reads the position is at the record's end.
						UInt16 calcCRC = ModbusChecksum.CalculateCrc(m_Reader.ReadBytes(RecordSize - 2), (UInt32)RecordSize - 2);
						UInt16 recCRC = m_Reader.ReadUInt16();

						if (recCRC != calcCRC)
						{
							// Save it as an invalid CRC
							parseErrorList.Add(eventStartOffset);
							// A mismatch resumes scanning after the whole claimed record, not one
							// byte after the marker.
							continue;
						}

						// Valid for all known records.
						m_lastGoodCRC = recCRC;

						// Skips the marker and the size byte to reach the fields.
						m_Reader.BaseStream.Seek(eventStartOffset + 3, SeekOrigin.Begin);
						// Language
						byte	Language = m_Reader.ReadByte();
						// Time
						UInt32 RecTime = m_Reader.ReadUInt32();
						// Event Type
						UInt16 RecType = m_Reader.ReadUInt16();
						// Type string length
						byte	TypeLen = m_Reader.ReadByte();
						// Event Type String
						String	TypeStr = String.Empty;
						if (TypeLen != 0)
						{
							// ReadChars counts characters under the reader's UTF-8 encoding, so a
							// multibyte character consumes more than one byte.
							TypeStr = new string(m_Reader.ReadChars(TypeLen));
						}
						// Data String 1 Length
						byte	DataLen1 = m_Reader.ReadByte();
						String	DataStr1 = String.Empty;
						if (DataLen1 != 0)
						{
							DataStr1 = new string(m_Reader.ReadChars(DataLen1));
						}
						//Data String 2 Length
						byte	DataLen2 = m_Reader.ReadByte();
						String	DataStr2 = String.Empty;
						if (DataLen2 != 0)
						{
							DataStr2 = new string(m_Reader.ReadChars(DataLen2));
						}
						
						// Add record
						EventLogRec evtRec = new EventLogRec();

						// The stored value is seconds after the Y2K base time.
						evtRec.Time = Y2K.AddSeconds(RecTime);
						evtRec.RecType = RecType;
						evtRec.LangType = Language;
						evtRec.RecTypeStr = TypeStr;
						evtRec.Data1 = DataStr1;
						evtRec.Data2 = DataStr2;
						evtRec.CRC = recCRC;

						// The following seek past the CRC assumes the decoded fields end exactly
						// where the CRC begins; the next scan starts after it.
						recList.Add(evtRec);

						// seek past CRC
						m_Reader.BaseStream.Seek(2, SeekOrigin.Current);
					}
					catch(EndOfStreamException)
					{
						// An end-of-stream inside one record is caught here, and the loop then
						// repeats its position check at the top.
						logErr = eEventLogError.EOF_BeforeParseComplete;
					}
				}
			
				return eEventLogError.Success;
			}
			catch
			{
				// Any other exception ends the scan; records already decoded stay in recList.
				return eEventLogError.ReaderFaultInRecordParse;
			}
		}

		private eEventLogError ParseHeader()
		{
			try
			{
				long startPos = m_Reader.BaseStream.Position;

				// Header is 14 bytes: two leading bytes, three serial words, device ID,
				// manufacturer ID and CRC.
				if (m_Reader.BaseStream.Length - m_Reader.BaseStream.Position < (long)EventLog.TEventLog.HeaderSize)
					return eEventLogError.InvalidHeaderSize;
				
				// Parse header - All multibyte UInt using little endian so LSB appears first.
				if (m_Reader.ReadByte() != 31)
					return eEventLogError.InvalidFileFormat;

				if (m_Reader.ReadByte() != 1)
					return eEventLogError.MissingHeader;

				UInt16[] SN = new UInt16[3];
				SN[0] = m_Reader.ReadUInt16();
				SN[1] = m_Reader.ReadUInt16();
				SN[2] = m_Reader.ReadUInt16();
				// Serial Number
				StringBuilder builder = new StringBuilder();
				// Builds the serial from the last word to the first, each as low byte then high
				// byte in hex: words 0x1234, 0x5678, 0x9ABC give "BC9A78563412".
				for(int i = 2; i >= 0; i--)
				{
					byte lowByte = (byte)SN[i];
					byte highByte = (byte)(SN[i] >> 8);
                    builder.Append(lowByte.ToString("X2"));
					builder.Append(highByte.ToString("X2"));
				}
			
				m_serialNum = builder.ToString();
				// Device ID
				m_deviceID = m_Reader.ReadUInt16();
				// Mfg ID
				m_mfgID = m_Reader.ReadUInt16();
				// CRC
				UInt16 offsetCRC = m_Reader.ReadUInt16();

				// CRC Checking
				m_Reader.BaseStream.Seek(startPos + 2, SeekOrigin.Begin);
				// Re-reads from the third header byte; the CRC covers only the 10 bytes of serial,
				// device ID and manufacturer ID, and the reader ends right after the header.
				byte[] headerData = m_Reader.ReadBytes((int)EventLog.TEventLog.HeaderSize - 2);
				UInt16 crc = ModbusChecksum.CalculateCrc(headerData, (UInt32)EventLog.TEventLog.HeaderSize - 4);

				if (offsetCRC != crc)
					return eEventLogError.HeaderCRCError;

				return eEventLogError.Success;
			}
			catch
			{
				return eEventLogError.InvalidHeader;
			}
		}
	}

	// Event log record structure
	public class EventLogRec
	{
		/// <summary>
		/// Filled by Parse from one CRC-checked record; each string is empty when its length byte
		/// is zero.
		/// </summary>
		public DateTime		Time;
		public byte			LangType;
		public UInt16		RecType;
		public String		RecTypeStr;
		public String		Data1;
		public String		Data2;
		public UInt16		CRC;
	}
}
