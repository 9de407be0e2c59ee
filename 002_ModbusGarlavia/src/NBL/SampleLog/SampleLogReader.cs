/*
 * Parses a binary sample log that starts at the stream's current position into SampleLogRec
 * entries, and can write those entries as delimited text. LoadFromStream resets all state, sets
 * the end position from the given length and calls Parse. Parse checks the 14-byte header through
 * ParseHeader, then scans for packets that begin with the 0xAAAA marker. Each packet whose stored
 * CRC matches the one ModbusChecksum computes becomes a record, while skipped bytes and CRC
 * failures are kept as stream offsets in a separate error list. GetRecord, GetErrorOffset and
 * ExportData only read what the last load left in those lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;


namespace Modbus.Garlavia.NBL.SampleLog
{
  // Sample File Spec: F996A33A-80ED-46ae-A92F-B4503086C377
  // see also: Diagnostic File Log File Spec pg 6

  public class TSampleLog
  {

    private const byte HeaderSize = 14;   // note: sector padded to length of 16 bytes, (even-byte length sector)
    /// <summary>
    /// Sync marker that opens every record packet; both of its bytes are 0xAA, so the little-endian
    /// ReadUInt16 matches it whatever the byte order.
    /// </summary>
    private const ushort IDAT = 0xAAAA;
    private List<Int64> parseErrorList;
    private List<SampleLogRec> recList;
    private System.IO.BinaryReader m_Reader;
    /// <summary>
    /// Epoch for record times: a stored value of 86400 seconds becomes 2000-01-02 00:00:00.
    /// </summary>
    private System.DateTime Y2K = new DateTime(2000, 1, 1);
    /// <summary>
    /// Absolute stream position of the last byte that belongs to this log, set by LoadFromStream.
    /// </summary>
    private Int64 m_SampleLogEndPos;
    private string m_serialNum;
    private ushort m_deviceID;
    private ushort m_mfgID;
    /// <summary>
    /// CRC of the most recent packet that passed its check, or 0 if none has since the last Clear.
    /// </summary>
    private ushort m_lastGoodCRC;


    public TSampleLog()
    {
      recList = new List<SampleLogRec>();
      parseErrorList = new List<Int64>();
      Clear();
    }

    public void Clear()
    {
      recList.Clear();
      parseErrorList.Clear();
      // Only drops the reader reference, so the underlying stream stays open for its owner.
      m_Reader = null;

      m_SampleLogEndPos = 0;
      m_serialNum = string.Empty;
      m_deviceID = 0;
      m_mfgID = 0;
      m_lastGoodCRC = 0;
    }

    /// <summary>
    /// Returns null for any index outside 0..Count-1; ExportData relies on that null to stop.
    /// </summary>
    public SampleLogRec GetRecord(int index)
    {
      if (index > recList.Count - 1 || index < 0)
      {
        return null;
      }
      else
      {
        return recList[index];
      }
    }

    /// <summary>
    /// Returns -1 for an index out of range, since valid entries are non-negative stream positions.
    /// </summary>
    public Int64 GetErrorOffset(int index)
    {
      if (index > parseErrorList.Count - 1 || index < 0)
      {
        return -1;
      }
      else
      {
        return parseErrorList[index];
      }
    }

    public UInt16 GetLastGoodCRC()
    {
      return m_lastGoodCRC;
    }
    public void SaveToStream(Stream stream)
    {
      throw new Exception("TSampleLog.SaveToStream() not implemented");
    }

    /// <summary>
    /// Reads from the stream's current position, with sampleLogLength counted from there. If
    /// parsing succeeds, the result becomes NoValidRecords when no record was found, or
    /// CompleteWithParseErrors when records and errors both exist. Any exception is reported as
    /// InvalidStream.
    /// </summary>
    public eSampleLogError LoadFromStream(Stream stream, Int64 sampleLogLength)
    {
      eSampleLogError retVal = eSampleLogError.Success;
      Clear();  // clear out old data

      try
      {
        m_Reader = new BinaryReader(stream, Encoding.UTF8);
        // The end is inclusive: starting at position 100 with a length of 50, the last log byte is
        // at 149.
        m_SampleLogEndPos = m_Reader.BaseStream.Position + sampleLogLength - 1;
        if (m_Reader.BaseStream.Length < m_SampleLogEndPos)
        {
          retVal = eSampleLogError.InvalidEventLogSize;
        }
        else
        {
          retVal = Parse();
        }
        if (retVal == eSampleLogError.Success)
        {
          if (recList.Count == 0)
          {
            retVal = eSampleLogError.NoValidRecords;
          }

          else if (parseErrorList.Count > 0)
          {
            retVal = eSampleLogError.CompleteWithParseErrors;
          }
        }

        return retVal;
      }

      catch
      {
        return eSampleLogError.InvalidStream;
      }
    }

    // CSV = comma separated variable
    public void ExportData(string csvFile, string colSeparator, string rowSeparator, bool includeHeader)
    {
      // An existing file is replaced. Only IOException is rewrapped here, because errors from the
      // stream overload arrive already wrapped, and the file is closed whenever it was created.
      FileStream stream = null;
      try
      {
        // delete the previous file...
        if (File.Exists(csvFile))
          File.Delete(csvFile);
        stream = File.Create(csvFile);
        this.ExportData(stream, colSeparator, rowSeparator, includeHeader);
      }
      catch (IOException e)
      {
        throw new Exception(string.Format("Could not create Sample Log file.\r\n{0}", e.Message));
      }
      finally
      {
        if (stream != null)
          stream.Close();
      }
    }

    /// <summary>
    /// Writes an optional row of seven quoted column names, then one unquoted row per record in
    /// list order, encoded as UTF-8 with no byte-order mark. Both separators must be non-empty, and
    /// any failure is rethrown as a plain Exception carrying the original message.
    /// </summary>
    public void ExportData(Stream stream, string colSeparator, string rowSeparator, bool includeHeader)
    {
      try
      {
        if (colSeparator.Length < 1 || rowSeparator.Length < 1)
          throw new Exception("Invalid column or row separator specified");

        StringBuilder sb = new StringBuilder();
        byte[] bytes;
        Encoding encoding     = Encoding.UTF8;

        if (includeHeader)
        {
          sb.Append("\"SampleTime\"");
          sb.Append(colSeparator);
          sb.Append("\"LangType\"");
          sb.Append(colSeparator);
          sb.Append("\"SampleType\"");
          sb.Append(colSeparator);
          sb.Append("\"SampleTypeText\"");
          sb.Append(colSeparator);
          sb.Append("\"SampleNum\"");
          sb.Append(colSeparator);
          sb.Append("\"BottleNum\"");
          sb.Append(colSeparator);
          sb.Append("\"CRC\"");
          sb.Append(rowSeparator);
          bytes = encoding.GetBytes(sb.ToString());
          stream.Write(bytes, 0, bytes.Length);
        }

        // A fixed en-US culture keeps '/' as the date separator whatever the machine's culture is.
        System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
        Int32 recIndex = 0;
        SampleLogRec rec;
        while ((rec = this.GetRecord(recIndex++)) != null)
        {
          sb.Length = 0;
          sb.Append(rec.Time.ToString("MM/dd/yyyy HH:mm:ss", ci));    // "time-stamp"
          sb.Append(colSeparator); 
          sb.Append(rec.LangType);                                    // LangType
          sb.Append(colSeparator);
          sb.Append(rec.RecType);                                     // sample type
          sb.Append(colSeparator);
          sb.Append(rec.RecTypeStr);                                  // sample type txt
          sb.Append(colSeparator);
          sb.Append(rec.SampleNum);                                   // sample number
          sb.Append(colSeparator);
          sb.Append(rec.BottleNum);                                   // bottle number
          sb.Append(colSeparator);
          sb.Append(rec.CRC);                                         // crc
          sb.Append(rowSeparator); 
          bytes = encoding.GetBytes(sb.ToString());
          stream.Write(bytes, 0, bytes.Length);

        } // for each sample record
        return;
      }
      catch (Exception e)
      {
        throw new Exception(string.Format("Could not export FL9xx Sample Log.\r\n{0}", e.Message));
      }
    }


    #region Private Functions


    /// <summary>
    /// Returns a header error as it is; otherwise it scans packet by packet until the end position
    /// is reached or no further marker is found.
    /// </summary>
    private eSampleLogError Parse()
    {
      eSampleLogError e = ParseHeader();
      if (e != eSampleLogError.Success)
      {
        return e;
      }

      try
      {
        while (true)
        {

          Int64 offset = 0;
          ushort buffer = 0;
          uint junkbytes = 0;

          try
          {
            if (m_Reader.BaseStream.Position >= m_SampleLogEndPos)
            {
              break;
            }
            offset = m_Reader.BaseStream.Position;          
            junkbytes = 0;
            buffer = 0;

            // begin search for IDAT
            // look for sync marker
            while ((m_Reader.BaseStream.Position < m_SampleLogEndPos) & (buffer != IDAT))
            {
              // Reads two bytes and steps back one on a miss, so the search advances one byte at a
              // time. junkbytes counts the attempts, and a value of 1 means the marker sat right
              // at the starting offset.
              junkbytes++;
              buffer = m_Reader.ReadUInt16();
              if (buffer != IDAT)
              {
                // step back one byte
                m_Reader.BaseStream.Seek(-1, SeekOrigin.Current);
              }
            }

            // increment error count of there were unknown bytes...
            if (junkbytes > 1)
            {
              // The logged offset is where the skipped run began, not where the marker was found.
              parseErrorList.Add(offset);
            }

            if (buffer != IDAT)
            {
              // sync marker not found
              // we've reached hte end of the stream
              // break out of the loop
              break;
            }

            // We've found the start marker...IDAT
            // seek back to the offset of the sync marker
            offset = m_Reader.BaseStream.Position - 2;
            // The length byte counts the whole packet: marker, this byte, the fields and the
            // two-byte CRC. For datalen 20, the CRC covers offset..offset+17 and is stored at
            // offset+18.
            byte datalen = m_Reader.ReadByte();
            // Too short or too long to fit: the search resumes just after the length byte.
            if (datalen < 2 || offset + datalen - 1 > m_SampleLogEndPos)
            {
              // header record not fully contained in file structure
              // move on.
              continue;
            }

            // we should be inside the data bounds of the log
            // proceed to CRC check...
            // rewind to the start of the IDAT packet

            m_Reader.BaseStream.Seek(offset, SeekOrigin.Begin);
            // The CRC input includes the marker and the length byte; afterwards the stream sits on
            // the stored CRC.
            ushort crcCalc = ModbusChecksum.CalculateCrc(m_Reader.ReadBytes(datalen - 2), (uint)(datalen - 2));
            ushort crcActual = m_Reader.ReadUInt16();
            if (crcActual != crcCalc)
            {
              // log crc error
              parseErrorList.Add(offset);
              continue;
            }

            m_lastGoodCRC = crcCalc;
        
            m_Reader.BaseStream.Seek(offset + 3, SeekOrigin.Begin);


            // Field layout: language byte, 4-byte seconds since 2000, 2-byte type, a
            // length-prefixed type string, 4-byte sample number and 2-byte bottle number, which is
            // 14 bytes when the string is empty.
            byte langtype = m_Reader.ReadByte();
            uint seconds = m_Reader.ReadUInt32();
            ushort rectype = m_Reader.ReadUInt16();
            byte rectypeStrlen = m_Reader.ReadByte();
            string rectypeStr = string.Empty;
            if (rectypeStrlen != 0)
            {
              rectypeStr = new String(m_Reader.ReadChars(rectypeStrlen));
            }
            uint samplenum = m_Reader.ReadUInt32();
            ushort bottlenum = m_Reader.ReadUInt16();

            // add to record list.
            SampleLogRec rec = new SampleLogRec();
            rec.Time = Y2K.AddSeconds((double)seconds);
            rec.RecType = rectype;
            rec.LangType = langtype;
            rec.RecTypeStr = rectypeStr;
            rec.SampleNum = samplenum;
            rec.BottleNum = bottlenum;
            rec.CRC = crcActual;

            // add the record to the recList
            recList.Add(rec);

            // Steps over the two CRC bytes. This lands on the packet's end when the fields fill it
            // exactly, that is when datalen equals 19 plus the type string length.
            m_Reader.BaseStream.Seek(2, SeekOrigin.Current);
          }
          catch (EndOfStreamException)
          {
            e = eSampleLogError.EOF_BeforeParseComplete;
          }
        }
        e = eSampleLogError.Success;
      }
      catch
      {
        e = eSampleLogError.ReaderFaultInRecordParse;
      }
      return e;
    }




    /// <summary>
    /// Checks the 14-byte header at the current position: format byte 0x1E, marker byte 1, a 6-byte
    /// serial number, device ID, manufacturer ID and a stored CRC. The serial, device and
    /// manufacturer fields are set before the CRC comparison, so they hold values even when
    /// HeaderCRCError is returned.
    /// </summary>
    private eSampleLogError ParseHeader()
    {
      try
      {
        Int64 begin = m_Reader.BaseStream.Position;
        if ((m_Reader.BaseStream.Length - m_Reader.BaseStream.Position) < HeaderSize)
        {
          return eSampleLogError.InvalidHeaderSize;
        }

        byte fileFormatId = m_Reader.ReadByte();
        if (fileFormatId != 0x1E)
        {
          return eSampleLogError.InvalidFileFormat;
        }

        byte headerMarker = m_Reader.ReadByte();
        if (headerMarker != 1)
        {
          return eSampleLogError.MissingHeader;
        }

        ushort[] buffer = new ushort[3];

        buffer[0] = m_Reader.ReadUInt16();
        buffer[1] = m_Reader.ReadUInt16();
        buffer[2] = m_Reader.ReadUInt16();

        byte a, b;
        StringBuilder sb = new StringBuilder();


        // Builds the serial from the last word back to the first, low byte before high byte in
        // each word: words 0x1234, 0x5678, 0x9ABC give "BC9A78563412".
        for (int i = 2; i >= 0; --i)
        {
          // low byte
          a = (byte)buffer[i];
          // high byte
          b = (byte)(buffer[i] >> 8);
          sb.Append(a.ToString("X2"));
          sb.Append(b.ToString("X2"));

        }
        m_serialNum = sb.ToString();
        m_deviceID = m_Reader.ReadUInt16();
        m_mfgID = m_Reader.ReadUInt16();

        ushort headercrc = m_Reader.ReadUInt16();

        // Rereads from just after the format and marker bytes. It reads 12 bytes but passes a
        // count of 10, which spans the serial, device ID and manufacturer ID and leaves out the
        // stored CRC.
        m_Reader.BaseStream.Seek(begin + 2, SeekOrigin.Begin);
        ushort calc = ModbusChecksum.CalculateCrc(m_Reader.ReadBytes(HeaderSize - 2), (uint)HeaderSize - 4);

        if (headercrc != calc)
        {
          return eSampleLogError.HeaderCRCError;
        }

        return eSampleLogError.Success;
      }
      catch
      {
        return eSampleLogError.InvalidHeader;
      }

    }
    #endregion

  }

  /// <summary>
  /// Plain holder for one decoded packet; Parse fills every field, and CRC holds the packet's
  /// stored checksum.
  /// </summary>
  public class SampleLogRec
  {
    public DateTime Time;
    public byte LangType;
    public ushort RecType;
    public string RecTypeStr;
    public uint SampleNum;
    public ushort BottleNum;
    public ushort CRC;

    public SampleLogRec()
    {
    }
  }
}
