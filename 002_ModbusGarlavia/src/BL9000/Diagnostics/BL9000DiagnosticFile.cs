using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Modbus.Garlavia.BL9000.Diagnostics
{
    public class BL9000DiagnosticFile : IXmlSerializable
    {
        byte[] m_Bytes;
        Encoding m_Encoding;
        bool m_BigEndian;

        public Statistics StatisticData { get; private set; }
        public Measurements MeasurementData { get; private set; }

        List<Spectrum> m_SpectrumList = new List<Spectrum>();

        /// <summary>
        /// A new instance starts little-endian with empty statistics and measurements, so ToString
        /// and WriteXml work before anything is loaded.
        /// </summary>
        public BL9000DiagnosticFile()
        {
            m_Encoding = Encoding.UTF8;
            m_BigEndian = false;

            StatisticData = new Statistics(m_Encoding, m_BigEndian);
            MeasurementData = new Measurements(m_Encoding, m_BigEndian);
        }

        public void Clear()
        {
            m_SpectrumList.Clear();

            StatisticData.Clear();
            MeasurementData.Clear();

            m_Bytes = null;
        }

        // Full raw content of the file:
        public byte[] GetBytes()
        {
            return m_Bytes;
        }

        public void LoadFile(string filename)
        {
            FileStream f = null;
            try
            {
                f = new FileStream(filename, FileMode.Open, FileAccess.Read);
                LoadStream(f);
            }
            finally
            {
                if (f != null)
                {
                    f.Close();
                }
            }
        }

        public void LoadStream(Stream stream)
        {
            // Any earlier content is dropped before parsing, so a failed load leaves the object
            // partly filled.
            Clear();

            long start, end;

            // Read file header, and check fmt
            BinaryReader data = new BinaryReader(stream, m_Encoding);
            start = data.BaseStream.Seek(0, SeekOrigin.Current);
            end = data.BaseStream.Seek(0, SeekOrigin.End);
            if (data.BaseStream.Seek(start, SeekOrigin.Begin) != start)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }
            // Snapshot of every byte from the starting position to the end of the stream, kept for
            // GetBytes; the position is rewound afterwards so parsing starts at the header again.
            m_Bytes = data.ReadBytes((int) (end - start + 1));

            if (data.BaseStream.Seek(start, SeekOrigin.Begin) != start)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }

            string prefix = m_Encoding.GetString(data.ReadBytes(4));
            // Byte order comes from the tag alone: anything other than "RIFF" makes every size and
            // value after it be read big-endian.
            m_BigEndian = !string.Equals(prefix, "RIFF");
            // The header size counts from the start of the tag, so adding start gives an absolute
            // limit; e.g. start 0 and size 1000 stop the chunk loop once the position reaches 992.
            end = IOHelper.ReadUInt32(data, m_BigEndian);
            end += start;

            string type = m_Encoding.GetString(data.ReadBytes(4));
            if (type != "MELMEDOR")
            {
                throw new Exception("Unrecognized RIFF type in file header.\r\nCheck if there is a software update available.");
            }

            // Stops when fewer than 8 bytes remain, so a partial chunk tag and size pair is never
            // read.
            while (data.BaseStream.Position < end - 8)
            {
                string chunk = m_Encoding.GetString(data.ReadBytes(4));
                uint chunkSize = IOHelper.ReadUInt32(data, m_BigEndian);
                long chunkStart = data.BaseStream.Position;

                // Chunks with unknown tags are skipped through the seek below; each STAT or MTBL
                // chunk replaces the previous one, while SPEC chunks accumulate.
                if (chunk == "SPEC")
                {
                    Spectrum spec = new Spectrum(m_Encoding, m_BigEndian);
                    spec.Parse(data, chunkSize);
                    m_SpectrumList.Add(spec);
                }
                else if (chunk == "STAT")
                {
                    StatisticData = new Statistics(m_Encoding, m_BigEndian);
                    StatisticData.Parse(data, chunkSize);
                }
                else if (chunk == "MTBL")
                {
                    MeasurementData = new Measurements(m_Encoding, m_BigEndian);
                    MeasurementData.Parse(data, chunkSize);
                }

                // The next chunk is located from the declared size, not from how far Parse read,
                // so a parser that reads less or more than the chunk still leaves the position on
                // the next tag.
                long chunkEnd = chunkStart + chunkSize;
                if (data.BaseStream.Seek(chunkEnd, SeekOrigin.Begin) != chunkEnd)
                {
                    throw new Exception("File error.\r\nCould not move file position.");
                }
            }
        } // LoadStream

        public override string ToString()
        {
            StringBuilder txt = new StringBuilder();

            for (int i = 0; i < SpectrumCount; i++)
            {
                txt.AppendFormat("\r\n\r\nSpectrum {0}:\r\n", i);
                txt.Append(m_SpectrumList[i].ToString());
            }

            txt.Append("\r\n\r\nStatistics\r\n");
            txt.Append(StatisticData.ToString());

            txt.Append("\r\n\r\nMeasurements\r\n");
            txt.Append(MeasurementData.ToString());

            return txt.ToString();
        }

        #region Spectrum Methods

        public int SpectrumCount
        {
            get { return m_SpectrumList.Count; }
        }
        public Spectrum[] GetSpectrumArray()
        {
            return m_SpectrumList.ToArray();
        }
        public Spectrum GetSpectrum(int index)
        {
            return m_SpectrumList[index];
        }
        /// <summary>
        /// Read-only view over the live list; callers see later loads but cannot add or remove
        /// spectra.
        /// </summary>
        public IList<Spectrum> SpectrumList
        {
            get { return m_SpectrumList.AsReadOnly(); }
        }

        #endregion

        #region XML Serializable methods

        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Expects Statistics, Measurements, then a Spectrums wrapper, in the order WriteXml writes
        /// them; spectra are appended to whatever the list already holds.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!isEmpty)
            {
                XmlSerializer s1 = new XmlSerializer(typeof(Statistics));
                StatisticData = (Statistics)s1.Deserialize(reader);

                s1 = new XmlSerializer(typeof(Measurements));
                MeasurementData = (Measurements)s1.Deserialize(reader);

                reader.MoveToContent();
                isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement("Spectrums");
                if (!isEmpty)
                {
                    s1 = new XmlSerializer(typeof(Spectrum));
                    // Loops until the wrapper's end tag; each Deserialize call consumes exactly
                    // one Spectrum element.
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        Spectrum spec = (Spectrum)s1.Deserialize(reader);
                        if (spec != null)
                        {
                            m_SpectrumList.Add(spec);
                        }
                    }
                    reader.ReadEndElement();
                }
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {

            XmlSerializer s1 = new XmlSerializer(typeof(Statistics));
            s1.Serialize(writer, StatisticData);

            s1 = new XmlSerializer(typeof(Measurements));
            s1.Serialize(writer, MeasurementData);

            writer.WriteStartElement("Spectrums");
            s1 = new XmlSerializer(typeof(Spectrum));
            foreach (Spectrum spec in SpectrumList)
            {
                s1.Serialize(writer, spec);
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
