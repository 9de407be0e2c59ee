/*
 * Reads a site file made of a character tag, an Int32 version, an Int32 sector count and a table
 * of entries, each holding an Int32 sector ID, an Int64 absolute position and an Int64 size.
 * OpenFile or OpenStream must succeed before any sector member is used, because those members seek
 * the shared m_Stream. Each sector is offered either as raw bytes or as a parsed log object, built
 * on first access and cached until Clear. A failed or empty load yields null and is tried again on
 * the next access. Streams opened from a file name are closed by Clear, while streams passed in by
 * the caller are left open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.IO;
using Modbus.Garlavia.NBL.DataLog;
using Modbus.Garlavia.NBL.EventLog;
using Modbus.Garlavia.NBL.SampleLog;


namespace Modbus.Garlavia.NBL.SiteFile
{
  public class TSiteFileReader
  {
    /// <summary>
    /// The stream must begin with exactly these characters, or OpenStream returns InvalidFileType.
    /// </summary>
    const string  FILEID_TAG = "Garlavia FL9xx Site File";

    public enum eFileReadResult
    {
      Success = 0,
      CouldNotOpenFile = 1,
      InvalidStream = 2,
      NoDataToRead = 3,
      FileReadException = 4,
      CouldNotReadFileSectorInformation = 5,
      InvalidFileType = 6,
    }
    private Stream                      m_Stream;
    /// <summary>
    /// True when the stream came from the caller, so Clear leaves it open instead of closing it.
    /// </summary>
    private bool                        m_UsingStreamReference;
    private Exception                   m_LastException;
    private Int32                       m_FileVersion;
    /// <summary>
    /// Sector table in file order; lookups use the first entry with a matching ID.
    /// </summary>
    private IList<TSiteFileSectorInfo>  m_FileSectors;

    private NBLCustomSlaveID            m_InstrumentDescriptor;
    private RPTemplate.TProgramTemplate m_ProgramTemplate;
    private DataLog.TDataLog            m_DataLog;
    private EventLog.TEventLog          m_EvtLog;
    private FileLog.TFileLog            m_FileLog;
    private AlarmLog.TAlarmLog          m_AlarmLog;
    private SampleLog.TSampleLog        m_SampleLog;

    // Bytes read from Site File Sectors, to be used when loading
    // the logged data into the user instrument...
    private Byte[] m_ProgramTemplateBytes;
    private Byte[] m_DataLogBytes;
    private Byte[] m_InstrumentDescriptorBytes;
    private Byte[] m_EventLogBytes;
    private Byte[] m_FileLogBytes;
    private Byte[] m_AlarmLogBytes;
    private Byte[] m_SampleLogBytes;

    public TSiteFileReader()
    {
      m_UsingStreamReference = false;
      m_Stream = null;
      m_FileSectors = new List<TSiteFileSectorInfo>();
      this.Clear();
    }

    /// <summary>
    /// Resets every cached result and the sector table. m_UsingStreamReference is left unchanged,
    /// so it still describes the stream being dropped when Clear decides whether to close it.
    /// </summary>
    public void Clear()
    {
      m_InstrumentDescriptor = null;
      m_ProgramTemplate = null;
      m_DataLog = null;
      m_EvtLog = null;
      m_FileLog = null;
      m_AlarmLog = null;
      m_SampleLog = null;

      m_InstrumentDescriptorBytes = null;
      m_ProgramTemplateBytes = null;
      m_DataLogBytes = null;
      m_EventLogBytes = null;
      m_FileLogBytes = null;
      m_AlarmLogBytes = null;
      m_SampleLogBytes = null;
      
      if (!m_UsingStreamReference)
      {
        if (m_Stream != null)
          m_Stream.Close();
      }
      m_Stream = null;
      m_FileVersion = -1;
      m_LastException = null;
      m_FileSectors.Clear();
    }
    // public properties

    public Boolean FileIsOpen
    {
      get
      {
        return m_Stream != null;
      }
    }
    public Int32 FileVersion
    {
      get
      {
        return m_FileVersion;
      }
    }

    /// <summary>
    /// Only the first entry with the ID is checked, and it counts as present only when both its
    /// size and its position are above zero.
    /// </summary>
    public Boolean SectorExists(eFileSectorID sectorID)
    {
      foreach (TSiteFileSectorInfo rec in m_FileSectors)
      {
        if (rec.FileSectorID == sectorID) {
          if (rec.SectorSize > 0 && rec.FilePosition > 0) return true;
          else break;
        }
      } // foreach rec...list
      return false;
    }

    private TSiteFileSectorInfo GetSectorInfo(eFileSectorID sectorID)
    {
      foreach (TSiteFileSectorInfo rec in m_FileSectors)
      {
        if (rec.FileSectorID == sectorID)
          return rec;
      } // foreach rec...list
      return null;
    }

    /// <summary>
    /// Returns null if the entry is missing, would run past the stream's end, or cannot be fully
    /// read. For example, with position 100 and size 50 in a 140-byte stream, 50 exceeds the 40
    /// remaining bytes, so the result is null.
    /// </summary>
    private byte[] GetSectorBytes(eFileSectorID sectorID)
    {
      TSiteFileSectorInfo rec = GetSectorInfo(sectorID);
      if (rec != null && rec.FilePosition >= 0 && rec.SectorSize >= 0 &&
          rec.SectorSize <= m_Stream.Length - rec.FilePosition)
      {
        if (m_Stream.Seek(rec.FilePosition, SeekOrigin.Begin) == rec.FilePosition)
        {
          byte[] bytes = new byte[rec.SectorSize];
          if (TStreamHelper.ReadIntoBuffer(m_Stream, bytes, 0, (uint)rec.SectorSize))
            return bytes;
        }
      }
      return null;
    }

    // public properties
    public byte[] InstrumentDescriptorBytes
    {
      get
      {
        // A null result is not cached, so a missing sector is looked up again on each access;
        // every byte property below works the same way.
        if (m_InstrumentDescriptorBytes == null)
          m_InstrumentDescriptorBytes = GetSectorBytes(eFileSectorID.InstrumentDescriptor);
        return m_InstrumentDescriptorBytes;
      }
    }
    public byte[] ProgramTemplateBytes
    {
      get
      {
        if (m_ProgramTemplateBytes == null)
          m_ProgramTemplateBytes = GetSectorBytes(eFileSectorID.ProgramTemplate);
        return m_ProgramTemplateBytes;
      }
    }
    public byte[] DataLogBytes
    {
      get
      {
        if (m_DataLogBytes == null)
          m_DataLogBytes = GetSectorBytes(eFileSectorID.DataLog);
        return m_DataLogBytes;
      }
    }
    public byte[] EventLogBytes
    {
      get
      {
        if (m_EventLogBytes == null)
          m_EventLogBytes = GetSectorBytes(eFileSectorID.EventLog);
        return m_EventLogBytes;
      }
    }
    public byte[] FileLogBytes
    {
      get
      {
        if (m_FileLogBytes == null)
          m_FileLogBytes = GetSectorBytes(eFileSectorID.FileLog);
        return m_FileLogBytes;
      }
    }
    public byte[] AlarmLogBytes
    {
      get
      {
        if (m_AlarmLogBytes == null)
          m_AlarmLogBytes = GetSectorBytes(eFileSectorID.AlarmLog);
        return m_AlarmLogBytes;
      }
    }

    public byte[] SampleLogBytes
    {
      get
      {
        if (m_SampleLogBytes == null)
          m_SampleLogBytes = GetSectorBytes(eFileSectorID.SampleLog);
        return m_SampleLogBytes;
      }
    }

    public NBLCustomSlaveID InstrumentDescriptor
    {
      get
      {
        if (m_InstrumentDescriptor == null)
        {
          TSiteFileSectorInfo rec = GetSectorInfo(eFileSectorID.InstrumentDescriptor);
          if (rec != null)
          {
            // Position 0 is treated as absent. NBLCustomSlaveID is given no length and reads from
            // the sector start, and a false return discards the object.
            if (rec.FilePosition > 0 && m_Stream.Seek(rec.FilePosition, SeekOrigin.Begin) == rec.FilePosition)
            {
              m_InstrumentDescriptor = new NBLCustomSlaveID();
              if (!m_InstrumentDescriptor.LoadFromStream(m_Stream))
                m_InstrumentDescriptor = null;
            }
          }
        }
        return m_InstrumentDescriptor;
      }
    }
    public RPTemplate.TProgramTemplate ProgramTemplate
    {
      get
      {
        if (m_ProgramTemplate == null)
        {
          TSiteFileSectorInfo rec = GetSectorInfo(eFileSectorID.ProgramTemplate);
          if (rec != null)
          {
            if (rec.FilePosition > 0 && m_Stream.Seek(rec.FilePosition, SeekOrigin.Begin) == rec.FilePosition)
            {
              m_ProgramTemplate = new RPTemplate.TProgramTemplate();
              if (m_ProgramTemplate.LoadFromStream(m_Stream) != RPTemplate.TProgramTemplate.eProgTemplateError.Success)
                m_ProgramTemplate = null;
            }
          }
        }
        return m_ProgramTemplate;
      }
    }
    public DataLog.TDataLog DataLog
    {
      get
      {
        if (m_DataLog == null)
        {
          TSiteFileSectorInfo rec = GetSectorInfo(eFileSectorID.DataLog);
          if (rec != null)
          {
            if (rec.FilePosition > 0 && m_Stream.Seek(rec.FilePosition, SeekOrigin.Begin) == rec.FilePosition)
            {
              m_DataLog = new DataLog.TDataLog();
              // The log is kept only if loading succeeds, at least one channel exists and at least
              // one channel holds data.
              if (m_DataLog.LoadFromStream(m_Stream, rec.SectorSize) != eDataLogError.Success)
                m_DataLog = null;
              else if (m_DataLog.ChannelCount == 0)
                m_DataLog = null;
              else
              {
                bool found = false;
                for (int i = 0; i < m_DataLog.ChannelCount; i++)
                {
                  if (m_DataLog.GetDataCount(i) > 0)
                  {
                    found = true;
                    break;
                  }
                }
                if (!found)
                  m_DataLog = null;
              }
            } 
          } // if (rec != null)
        }
        return m_DataLog;
      }
    }
    public EventLog.TEventLog EventLog
    {
      get
      {
        if (m_EvtLog == null)
        {
          TSiteFileSectorInfo rec = GetSectorInfo(eFileSectorID.EventLog);
          if (rec != null)
          {
            if (rec.FilePosition > 0 && m_Stream.Seek(rec.FilePosition, SeekOrigin.Begin) == rec.FilePosition)
            {
              m_EvtLog = new EventLog.TEventLog();
              // A log that loaded with parse errors is still accepted; every other result discards
              // it.
              switch (m_EvtLog.LoadFromStream(m_Stream, rec.SectorSize))
              {
                case eEventLogError.Success:
                case eEventLogError.CompleteWithParseErrors:
                  break;
                default:
                  m_EvtLog = null;
                  break;
                }
            }
          } // if (rec != null)
        }
        return m_EvtLog;
      }
    }

    public FileLog.TFileLog FileLog
    {
      get
      {
        if (m_FileLog == null)
        {
          TSiteFileSectorInfo rec = GetSectorInfo(eFileSectorID.FileLog);
          if (rec != null)
          {
            if (rec.FilePosition > 0 && m_Stream.Seek(rec.FilePosition, SeekOrigin.Begin) == rec.FilePosition)
            {
              m_FileLog = new FileLog.TFileLog();
              // Any exception from loading, like a load with no file bodies, leaves the property
              // null.
              try
              {
                m_FileLog.LoadFromStream(m_Stream);
                if (m_FileLog.FileBodyCount == 0)
                  m_FileLog = null;
              }
              catch
              {
                m_FileLog = null;
              }
            }
          } // if (rec != null)
        }
        return m_FileLog;
      }
    }

    public AlarmLog.TAlarmLog AlarmLog
    {
      get
      {
        if (m_AlarmLog == null)
        {
          TSiteFileSectorInfo rec = GetSectorInfo(eFileSectorID.AlarmLog);
          if (rec != null)
          {
            if (rec.FilePosition > 0 && m_Stream.Seek(rec.FilePosition, SeekOrigin.Begin) == rec.FilePosition)
            {
              m_AlarmLog = new AlarmLog.TAlarmLog();
              try
              {
                m_AlarmLog.LoadFromStream(m_Stream, rec.SectorSize);
                // A null or empty record list is treated like a failed load.
                if (m_AlarmLog.AlarmRecords == null || m_AlarmLog.AlarmRecords.Count == 0)
                  m_AlarmLog = null;
              }
              catch
              {
                m_AlarmLog = null;
              }
            }
          } // if (rec != null)
        }
        return m_AlarmLog;
      }
    }

    public SampleLog.TSampleLog SampleLog
    {
      get
      {
        if (m_SampleLog == null)
        {
          TSiteFileSectorInfo rec = GetSectorInfo(eFileSectorID.SampleLog);
          if (rec != null)
          {
            if (rec.FilePosition > 0 && m_Stream.Seek(rec.FilePosition, SeekOrigin.Begin) == rec.FilePosition)
            {
              m_SampleLog = new SampleLog.TSampleLog();
              // TSampleLog reads SectorSize bytes from this position, and, as with the event log,
              // a load with parse errors still counts.
              switch (m_SampleLog.LoadFromStream(m_Stream, rec.SectorSize))
              {
                case eSampleLogError.Success:
                case eSampleLogError.CompleteWithParseErrors:
                  break;
                default:
                  m_SampleLog = null;
                  break;
              }
            }
          } // if (rec != null)
        }
        return m_SampleLog;
      }
    }




    public Exception LastException
    {
      get
      {
        return m_LastException;
      }
    }

    public void CloseFile()
    {
      Clear();
      return;
    }

    // Public Functions
    public eFileReadResult OpenFile(string fileName)
    {
      try
      {
        // Clear runs before the flag is set, so a file opened earlier by this reader is closed
        // while a caller's stream is not.
        Clear();
        m_Stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        m_UsingStreamReference = false;
        return OpenStream();
      }
      catch (Exception e)
      {
        m_LastException = e;
        return eFileReadResult.FileReadException;
      }
    }

    public eFileReadResult OpenStream(Stream stream)
    {
      try
      {
        Clear();
        // The header is read from the stream's current position, but sector positions are later
        // used as absolute offsets.
        m_Stream = stream;
        m_UsingStreamReference = true;
        return OpenStream();
      }
      catch (Exception e)
      {
        m_LastException = e;
        return eFileReadResult.FileReadException;
      }

    }


    /// <summary>
    /// Needs a readable, seekable stream. The version is stored but not checked, a count of zero or
    /// less leaves the table empty, and any exception is kept in LastException and reported as
    /// FileReadException.
    /// </summary>
    private eFileReadResult OpenStream()
    {
      try
      {
        if (m_Stream == null) // sanity check
          return eFileReadResult.InvalidStream;
        if (!m_Stream.CanRead || !m_Stream.CanSeek)
          return eFileReadResult.InvalidStream;
        BinaryReader reader = new BinaryReader(m_Stream, Encoding.UTF8);
        // ReadChars reads as many characters as the tag has, decoded as UTF-8, the same encoding
        // the writer uses.
        String id = new String(reader.ReadChars(FILEID_TAG.Length));
        if (id != FILEID_TAG)
          return eFileReadResult.InvalidFileType;
        m_FileVersion = reader.ReadInt32();

        Int32 secCount = reader.ReadInt32();
        for (int i = 0; i < secCount; i++)
        {
          TSiteFileSectorInfo sec = new TSiteFileSectorInfo();
          sec.FileSectorID = (eFileSectorID)reader.ReadInt32();
          sec.FilePosition = (Int64)reader.ReadInt64();
          sec.SectorSize = (Int64)reader.ReadInt64();
          m_FileSectors.Add(sec);
        }
        return eFileReadResult.Success;
      }

      catch (Exception e)
      {
        m_LastException = e;
        return eFileReadResult.FileReadException;
      }
    }

  }
}
