/*
 * Writes a site file from whichever public byte arrays are non-null. SaveToStream picks sectors in
 * the order GetFileSectorIDList returns them, then writes the tag, version 1, the count and a
 * placeholder table. It then copies each sector's bytes, seeks back and rewrites the table with
 * the real positions and sizes. The stream must be readable and seekable, and any exception is
 * kept in LastException and reported as FileSaveException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Modbus.Garlavia.NBL.SiteFile
{
  public class TSiteFileWriter
  {
    /// <summary>
    /// Must stay identical to the tag that TSiteFileReader compares against.
    /// </summary>
    const string FILEID_TAG = "Garlavia FL9xx Site File";
    const Int32 CurrentFileVersion = 1;

    public enum eFileSaveResult
    {
      Success = 0,
      CouldNotCreateFile = 1,
      InvalidStream = 2,
      NoDataToSave = 3,
      FileSaveException = 4,
      CouldNotSaveFileSectorInformation = 5,
    }

    private Exception                   m_LastException;
    private IList<TSiteFileSectorInfo>  m_FileSectors;

    /// <summary>
    /// Callers fill these before saving: a null array leaves that sector out, while an empty array
    /// still gets an entry of size 0.
    /// </summary>
    public Byte[] ProgramTemplateBytes;
    public Byte[] DataLogBytes;
    public Byte[] EventLogBytes;
    public Byte[] InstrumentDescriptorBytes;
    public Byte[] FileLogBytes;
    public Byte[] AlarmLogBytes;
    public Byte[] SampleLogBytes;


    public TSiteFileWriter()
    {
      m_FileSectors = new List<TSiteFileSectorInfo>();
      Clear();
    }

    public void Clear()
    {
      m_LastException       = null;
      m_FileSectors.Clear();

      ProgramTemplateBytes  = null;
      DataLogBytes          = null;
      EventLogBytes         = null;
      InstrumentDescriptorBytes = null;
      FileLogBytes          = null;
      AlarmLogBytes         = null;
      SampleLogBytes        = null;
    }
    public Exception LastException
    {
      get
      {
        return m_LastException;
      }
    }
    public eFileSaveResult SaveToFile(string fileName)
    {
      try
      {
        m_LastException = null;
        // FileMode.Create truncates any existing file of that name.
        Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
        eFileSaveResult result = SaveToStream(stream);
        stream.Close();
        return result;
      }
      catch (Exception e)
      {
        m_LastException = e;
        return eFileSaveResult.FileSaveException;
      }
    }
    public eFileSaveResult SaveToStream(Stream stream)
    {
      try
      {
        if (stream == null)
          return eFileSaveResult.InvalidStream;
        if (!stream.CanRead || !stream.CanSeek)
          return eFileSaveResult.InvalidStream;
        // Rebuilt on each save, so repeated calls do not pile up entries.
        m_FileSectors.Clear();
        // write the file sector headers
        foreach (eFileSectorID sectorID in TSiteFileSectorInfo.GetFileSectorIDList())
        {
          switch (sectorID)
          {
            case eFileSectorID.ProgramTemplate:
              if (this.ProgramTemplateBytes == null)
                continue;
              break;
            case eFileSectorID.DataLog:
              if (this.DataLogBytes == null)
                continue;
              break;
            case eFileSectorID.EventLog:
              if (this.EventLogBytes == null)
                continue;
              break;
            case eFileSectorID.InstrumentDescriptor:
              if (this.InstrumentDescriptorBytes == null)
                continue;
              break;
            case eFileSectorID.FileLog:
              if (this.FileLogBytes == null)
                continue;
              break;
            case eFileSectorID.AlarmLog:
              if (this.AlarmLogBytes == null)
                continue;
              break;
            case eFileSectorID.SampleLog:
              if (this.SampleLogBytes == null)
                continue;  // not data for this sector, not including it
              break;
            // IDs with no byte array here, such as Invalid, are never written.
            default:
              continue;
          } // switch (sectorID)
          m_FileSectors.Add(new TSiteFileSectorInfo(sectorID));
        }
        if (m_FileSectors.Count == 0)
          return eFileSaveResult.NoDataToSave;

        // start writing bytes to the stream
        BinaryWriter writer    = new BinaryWriter(stream, Encoding.UTF8);
        // Each char goes through the writer's UTF-8 encoding, matching the reader's ReadChars.
        for (int i = 0; i < FILEID_TAG.Length; i++)
        {
          writer.Write(FILEID_TAG[i]);
        }
        writer.Write(CurrentFileVersion); // file version, fixed for first version of site file format

        Int32 recordCount = m_FileSectors.Count;
        writer.Write(recordCount);
        // write file sector headers minus 'unknown' file positions, then go back and updates thos later...
        Int64 streamVoidStart = writer.BaseStream.Position; 
        // Placeholders are 20 bytes each (4 + 8 + 8), the same size as the final entries, so the
        // later rewrite overwrites exactly this block. Writing from position 0 with two sectors,
        // the 24-byte tag plus version and count put the table at 32, and data starts at 72.
        foreach (TSiteFileSectorInfo rec in m_FileSectors)
        {
          writer.Write((Int32)rec.FileSectorID);
          writer.Write(rec.FilePosition);
          writer.Write(rec.SectorSize);
        }
        // start saving the actual data

        foreach (TSiteFileSectorInfo sec in m_FileSectors)
        {
          // Stored as an absolute stream position. Write(byte[]) adds no length prefix, so the
          // size entry is the only record of where each sector ends.
          sec.FilePosition = writer.BaseStream.Position;

          switch (sec.FileSectorID)
          {
            case eFileSectorID.ProgramTemplate:
              writer.Write(this.ProgramTemplateBytes);
              sec.SectorSize = ProgramTemplateBytes.Length;
              break;
            case eFileSectorID.DataLog:
              writer.Write(this.DataLogBytes);
              sec.SectorSize = this.DataLogBytes.Length;
              break;
            case eFileSectorID.EventLog:
              writer.Write(this.EventLogBytes);
              sec.SectorSize = this.EventLogBytes.Length;
              break;
            case eFileSectorID.InstrumentDescriptor:
              writer.Write(this.InstrumentDescriptorBytes);
              sec.SectorSize = this.InstrumentDescriptorBytes.Length;
              break;
            case eFileSectorID.FileLog:
              writer.Write(this.FileLogBytes);
              sec.SectorSize = this.FileLogBytes.Length;
              break;
            case eFileSectorID.AlarmLog:
              writer.Write(this.AlarmLogBytes);
              sec.SectorSize = this.AlarmLogBytes.Length;
              break;
            case eFileSectorID.SampleLog:
              writer.Write(this.SampleLogBytes);
              sec.SectorSize = this.SampleLogBytes.Length;
              break;
          }
        }
        // Returns to the table start; afterwards the stream sits just past the table, not at the
        // end of the data.
        if (writer.BaseStream.Seek(streamVoidStart, SeekOrigin.Begin) != streamVoidStart)
          return eFileSaveResult.CouldNotSaveFileSectorInformation;
        foreach (TSiteFileSectorInfo sec in m_FileSectors)
        {
          writer.Write((Int32)sec.FileSectorID);
          writer.Write(sec.FilePosition);
          writer.Write(sec.SectorSize);
        }

        return eFileSaveResult.Success;
      }
      catch (Exception e)
      {
        m_LastException = e;
        return eFileSaveResult.FileSaveException;
      }
    }

  }
}
