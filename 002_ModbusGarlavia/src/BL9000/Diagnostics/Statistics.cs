/*
 * Parses a statistics chunk from a binary stream into StatRecord entries and round-trips them
 * through XML. Parse reads an 'SVAL' chunk with a count and that many floats, then checks for a
 * directly following 'SLBL' chunk whose labels are assigned to the records in order. Each chunk's
 * declared size is used to seek to its end, so any padding is skipped. ReadXml and WriteXml share
 * the StatRecords element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using Modbus.Garlavia.AV9000.Diagnostics;

namespace Modbus.Garlavia.BL9000.Diagnostics
{
    public class Statistics : RiffChunk, IXmlSerializable
    {
        /// <summary>
        /// Records keep file order; the position is the index ToString prints and the slot each
        /// label fills.
        /// </summary>
        List<StatRecord> m_DataRecords = new List<StatRecord>();

        internal Statistics()
            : base(Encoding.UTF8, true)
        {
        }

        internal Statistics(Encoding enc, bool bigEndian)
            : base(enc, bigEndian)
        {
        }

        internal override void Clear()
        {
            m_DataRecords.Clear();
        }

        public int DataRecordCount { get { return m_DataRecords.Count; } }

        public StatRecord[] GetDataArray()
        {
            return m_DataRecords.ToArray();
        }

        public StatRecord GetDataRecord(int index)
        {
            return m_DataRecords[index];
        }

        /// <summary>
        /// Read-only wrapper over the live list, so callers see later parses but cannot modify it.
        /// </summary>
        public IList<StatRecord> DataList { get { return m_DataRecords.AsReadOnly(); } }

        public override string ToString()
        {
            // dump to visible
            StringBuilder sb = new StringBuilder();
            string label;
            for (int i = 0; i < DataRecordCount; ++i)
            {
                label = m_DataRecords[i].Label;
                // Example: index 2, label "Mean", value 1.5 gives "  2: Mean = 1.5000"; an empty
                // label drops the " = ".
                sb.AppendFormat("  {0}: {1}{2}{3:0.0000}\r\n", i, label, label.Length > 0 ? " = " : "", m_DataRecords[i].Value);
            }
            return sb.ToString();
        }

        internal override void Parse(System.IO.BinaryReader reader, uint chunkSize)
        {
            // Earlier records are discarded so that a repeated parse does not append to them.
            Clear();
            // Chunk size passed is based on a 32 bit value, so simple cast is safe
            if (reader.BaseStream.Position + (long)chunkSize > reader.BaseStream.Length)
                throw new Exception("Invalid chunck size specified in file.");

            // read type
            string type = Encoding_.GetString(reader.ReadBytes(4));
            if (type != "SVAL")
                throw new Exception("'SVAL' chunk expected.");
            // read chunk size
            uint actualSize = IOHelper.ReadUInt32(reader, BigEndian);

            // Sizes count bytes after the size field, so the chunk ends at startPos plus
            // actualSize.
            long startPos = reader.BaseStream.Position;
            uint dataLength, ii;
            // Example: actualSize 12 leaves 8 bytes after the count, so a dataLength of 2 passes
            // the check below and 3 throws.
            dataLength = IOHelper.ReadUInt32(reader, BigEndian);
            // each value is 4 bytes and must fit inside the data chunk and the remaining stream
            if (actualSize < 4 || (long)dataLength * 4 > (long)actualSize - 4
                || (long)dataLength * 4 > reader.BaseStream.Length - reader.BaseStream.Position)
                throw new Exception("Invalid chunck size specified in file.");
            // read in values
            for (ii = 0; ii < dataLength; ++ii)
            {
                // Labels start empty and are filled only if an SLBL chunk follows.
                StatRecord stat = new StatRecord(IOHelper.ReadSingle(reader, BigEndian), string.Empty);
                m_DataRecords.Add(stat);
            }
            // move past data chunk (in case labels do not exist)
            long endPos = startPos + (long)actualSize;
            // Seeking by the declared size skips anything after the values.
            if (reader.BaseStream.Seek(endPos, SeekOrigin.Begin) != endPos)
                throw new Exception("File error.\r\nCould not move file position.");

            // check for custom labels
            if (reader.BaseStream.Position + 4 > reader.BaseStream.Length)
                return; // no custom labels
            // Peeks at the next tag; if fewer than four bytes remained, the method has already
            // returned.
            type = Encoding_.GetString(reader.ReadBytes(4));
            if (type != "SLBL")
            {
                // not a label chunk, so roll back to end of data chunk
                if (reader.BaseStream.Seek(endPos, SeekOrigin.Begin) != endPos)
                    throw new Exception("File error.\r\nCould not move file position.");
                // Position is left at the end of the SVAL chunk so whatever follows can still be
                // read.
                return;
            }
            // collect label chunk size
            actualSize = IOHelper.ReadUInt32(reader, BigEndian);
            startPos = reader.BaseStream.Position;
            // get the number of entries - should match value in svals chunk - but useless in this context
            IOHelper.ReadUInt32(reader, BigEndian);
            StringBuilder sb = new StringBuilder();
            // parse all labels
            for (ii = 0; ii < dataLength; ++ii)
            {
                sb.Length = 0;
                char ch;
                // read entry
                for (uint jj = 0; jj < MaxLabelLength; ++jj)
                {
                    // ReadChar decodes with the reader's own encoding, not Encoding_; a label ends
                    // at a null or after 20 characters, and a 20-character label with no null runs
                    // straight into the next one.
                    ch = (char)reader.ReadChar();
                    if (ch == 0) break;
                    sb.Append(ch);
                }
                // save it
                m_DataRecords[(int)ii].Label = sb.ToString().Trim();
            }
            // move past label chunk just in case
            endPos = startPos + (long)actualSize;
            // Seeking by the label chunk's size skips padding or entries beyond dataLength.
            if (reader.BaseStream.Seek(endPos, SeekOrigin.Begin) != endPos)
                throw new Exception("File error.\r\nCould not move file position.");
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Records are appended to the current list, which is not cleared first.
        /// </summary>
        public void ReadXml( XmlReader reader )
        {
            reader.MoveToContent();
            bool isEmpty = reader.IsEmptyElement;
            // The reader starts on the enclosing element, so it is consumed here although WriteXml
            // never writes it.
            reader.ReadStartElement( "Statistics" );
            if ( !isEmpty )
            {
                reader.MoveToContent();
                bool isEmptyRecs = reader.IsEmptyElement;
                reader.ReadStartElement( "StatRecords" );
                if ( !isEmptyRecs )
                {
                    XmlSerializer serializer = new XmlSerializer( typeof( StatRecord ) );
                    // Each Deserialize call consumes one record element, until the StatRecords end
                    // tag.
                    while ( reader.NodeType != XmlNodeType.EndElement )
                    {
                        StatRecord stat = ( StatRecord )serializer.Deserialize( reader );
                        if ( stat != null )
                            m_DataRecords.Add( stat );
                    }
                    reader.ReadEndElement();
                }

                reader.ReadEndElement();
            }
        }

        public void WriteXml( XmlWriter writer )
        {
            // Only the contents are written; the serializer supplies the enclosing element.
            writer.WriteStartElement( "StatRecords" );
            XmlSerializer serializer = new XmlSerializer( typeof( StatRecord ) );
            foreach ( StatRecord item in m_DataRecords )
                serializer.Serialize( writer, item );
            writer.WriteEndElement();
        }
        #endregion
    }
}
