/*
 * Decodes the MTBL chunk into a list of MeasRecord channels plus an interval value, and converts
 * the same data to and from XML. Parse first locates three consecutive sub-chunks, HDR, MLBL and
 * MDAT, by reading each header and seeking past its body. It then seeks back into each body in
 * turn: HDR gives the interval and a type code per record, MLBL gives the labels, and MDAT gives
 * the interleaved samples. The encoding and byte order come from the owning file through
 * RiffChunk.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Modbus.Garlavia.BL9000.Diagnostics
{
    public class Measurements : RiffChunk, IXmlSerializable
    {
        List<MeasRecord> m_MeasurementRecords = new List<MeasRecord>();

        /// <summary>
        /// Parameterless constructor for XML reading; the UTF-8 and big-endian settings it passes
        /// are read only by Parse.
        /// </summary>
        internal Measurements()
            : base(Encoding.UTF8, true)
        {
        }

        internal Measurements(Encoding enc, bool bigEndian)
            : base(enc, bigEndian)
        {
        }

        internal override void Clear()
        {
            IntervalGapMs = 0;
            m_MeasurementRecords.Clear();
        }

        #region Raw Data
        public UInt32 IntervalGapMs { get; set; }
        public MeasRecord[] GetMeasurementRecordsArray() { return m_MeasurementRecords.ToArray(); }
        public int MeasurementRecordCount { get { return m_MeasurementRecords.Count; } }
        public MeasRecord GetMeasurementRecord(int index) { return m_MeasurementRecords[index]; }
        public IList<MeasRecord> MeasurementRecordList { get { return m_MeasurementRecords.AsReadOnly(); } }
        #endregion

        public override String ToString()
        {
            StringBuilder txt = new StringBuilder();
            txt.AppendFormat("  IntervalGapMs: {0}\r\n", IntervalGapMs);

            for (int j = 0; j < MeasurementRecordCount; j++)
            {
                MeasRecord mr = m_MeasurementRecords[j];
                txt.AppendFormat("  {0} ({1}):\r\n", mr.Label, mr.DataType);
                for (int i = 0; i < mr.DataCount; i++)
                {
                    txt.AppendFormat("    #{0} = {1}\r\n", i, mr.m_Data[i]);
                }
            }

            return txt.ToString();
        }

        internal override void Parse(BinaryReader reader, uint chunkSize)
        {
            Clear();

            // Rejects a declared size that runs past the stream's end before any body is read.
            if (reader.BaseStream.Position + chunkSize > reader.BaseStream.Length)
            {
                throw new Exception("Invalid chunck size specified in file.");
            }

            if (Encoding_.GetString(reader.ReadBytes(4)) != "HDR ")
            {
                throw new Exception("'HDR ' chunk expected.");
            }

            // Each sub-chunk size is used first only to skip its body, so HDR, MLBL and MDAT must
            // follow one another in that order with no other chunk between them.
            uint headerSize = IOHelper.ReadUInt32(reader, BigEndian);
            long headerStart = reader.BaseStream.Position;

            long headerEnd = headerStart + headerSize;
            if (reader.BaseStream.Seek(headerEnd, SeekOrigin.Begin) != headerEnd)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }

            if (Encoding_.GetString(reader.ReadBytes(4)) !=  "MLBL")
            {
                throw new Exception("'MLBL' chunk expected.");
            }

            uint labelsSize = IOHelper.ReadUInt32(reader, BigEndian);
            long labelsStart = reader.BaseStream.Position;

            long labelsEnd = labelsStart + labelsSize;
            if (reader.BaseStream.Seek(labelsEnd, SeekOrigin.Begin) != labelsEnd)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }

            if (Encoding_.GetString(reader.ReadBytes(4)) != "MDAT")
            {
                throw new Exception("'MDAT' chunk expected.");
            }

            uint dataSize = IOHelper.ReadUInt32(reader, BigEndian);
            long dataStart = reader.BaseStream.Position;
            // Example: body sizes 12, 40 and 20 sum to 72, which fits a chunk size of 80 but
            // throws for 70. The eight-byte sub-chunk headers are not counted in this sum.
            if (headerSize + labelsSize + dataSize > chunkSize)
            {
                throw new Exception("Invalid chunk size.");
            }

            //FILE_HEADER
            long pos = headerStart;
            if (reader.BaseStream.Seek(pos, SeekOrigin.Begin) != pos)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }

            // The HDR body holds a UInt32 interval, a UInt16 record count, then one UInt16 type
            // code per record, so 2 records take 4 + 2 + 2 × 2 = 10 bytes.
            IntervalGapMs = IOHelper.ReadUInt32(reader, BigEndian);
            UInt16 numberOfRecords = IOHelper.ReadUInt16(reader, BigEndian);

            for (int i = 0; i < numberOfRecords; i++)
            {
                MeasRecord mr = new MeasRecord();
                // Codes are cast without a range check. An unknown code fails only later, in the
                // data loop, and only if MDAT holds at least one row.
                mr.DataType = (eDataType) (IOHelper.ReadUInt16(reader, BigEndian));
                m_MeasurementRecords.Add(mr);
            }

            //LABELS
            pos = labelsStart;
            if (reader.BaseStream.Seek(pos, SeekOrigin.Begin) != pos)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }

            // Upper bound on the length of each label.
            UInt32 stringSize = IOHelper.ReadUInt32(reader, BigEndian);

            StringBuilder sb = new StringBuilder();

            // Labels are read as consecutive NUL-terminated strings in the reader's encoding, at
            // most stringSize characters each. The next label starts right after the NUL or after
            // the cap. Example: stringSize 8 and the bytes Temp\0Flow\0 give Temp and Flow.
            for (int i = 0; i < numberOfRecords; i++)
            {
                sb.Length = 0;
                for (long j = 0; j < stringSize; j++)
                {
                    char ch = reader.ReadChar();
                    if (ch == 0)
                    {
                        break;
                    }
                    sb.Append(ch);
                }
                m_MeasurementRecords[i].Label = sb.ToString();
            }

            //DATA
            pos = dataStart;
            if (reader.BaseStream.Seek(pos, SeekOrigin.Begin) != pos)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }

            // The MDAT body holds a UInt16 row count, then rows with one value per record in
            // record order. Example: records of type eInt16 and eFloat32 with 3 rows take 3 × (2 +
            // 4) = 18 bytes after the count.
            UInt16 numberOfDataSamples = IOHelper.ReadUInt16(reader, BigEndian);

            for (int i = 0; i < numberOfDataSamples; i++)
            {
                for (int j = 0; j < numberOfRecords; j++)
                {
                    MeasRecord mr = m_MeasurementRecords[j];
                    System.Object sample = null;
                    switch (mr.DataType)
                    {
                        case eDataType.eInt16:
                             sample = IOHelper.ReadInt16(reader, BigEndian);
                             break;
                        case eDataType.eInt32:
                             sample = IOHelper.ReadInt32(reader, BigEndian);
                             break;
                        case eDataType.eUInt16:
                             sample = IOHelper.ReadUInt16(reader, BigEndian);
                             break;
                        case eDataType.eUInt32:
                             sample = IOHelper.ReadUInt32(reader, BigEndian);
                             break;
                        case eDataType.eFloat32:
                             sample = IOHelper.ReadSingle(reader, BigEndian);
                             break;
                         // A record with an unknown type has no known width, so the data
                         // cannot be read.
                         default:
                             throw new Exception("Unknown data type in file.");
                    }
                    // After the loops, every record holds numberOfDataSamples values in row order.
                    mr.m_Data.Add(sample);
                }
            }
        }
     
        #region XML methods

        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Reads IntervalGapMs, then MeasRecord elements until the closing MeasurementRecords tag,
        /// appending each one to the existing list.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent();
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement("Measurements");
            if (!isEmpty)
            {
                IntervalGapMs = uint.Parse(reader.ReadElementString("IntervalGapMs"), culture);

                reader.MoveToContent();
                isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement("MeasurementRecords");
                if (!isEmpty)
                {
                    XmlSerializer s1 = new XmlSerializer(typeof(MeasRecord));
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        MeasRecord measRec = (MeasRecord)s1.Deserialize(reader);
                        if (measRec != null)
                        {
                            m_MeasurementRecords.Add(measRec);
                        }
                    }
                    reader.ReadEndElement();
                }
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

            // Written in the order ReadXml reads it, with en-US number formatting.
            writer.WriteElementString("IntervalGapMs", IntervalGapMs.ToString(culture));
            writer.WriteStartElement("MeasurementRecords");
            XmlSerializer s1 = new XmlSerializer(typeof(MeasRecord));
            foreach (MeasRecord measRec in m_MeasurementRecords)
            {
                s1.Serialize(writer, measRec);
            }
            writer.WriteEndElement();
        }
        #endregion
    }
}
