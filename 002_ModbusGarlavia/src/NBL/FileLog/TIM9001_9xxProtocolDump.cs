/*
 * Reads one version-tagged binary body from a BinaryReader, checks its CRC, and pulls out three
 * ASCII text sections that the header locates by offset and size. ParseFile reads the version word
 * and passes control to ParseFile_V0. ParseFile_V0 checks the CRC over the 2000 bytes after the
 * CRC field before it changes any other field, then seeks back to read the header pointers and
 * each section, and finally rewinds to copy the whole raw body. XML serialization round-trips only
 * the version and the three strings.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Globalization;

namespace Modbus.Garlavia.NBL.FileLog
{
    public class TIM9001_9xxProtocolDump : IXmlSerializable
    {
        /// <summary>
        /// Total body length: 2-byte version word, 2-byte CRC, then the 2000 bytes the CRC covers.
        /// </summary>
        public const uint BODY_SIZE_V0 = 2004;
        /// <summary>
        /// Initial value passed to ModbusChecksum.CalculateCrc.
        /// </summary>
        private const ushort INIT_FILE_CRC = 0xffff;

        private uint m_fileLen;
        /// <summary>
        /// Stream position of the version word, recorded by ParseFile.
        /// </summary>
        private long m_startPos;
        /// <summary>
        /// Null until ParseFile_V0 succeeds, then the BODY_SIZE_V0 raw bytes starting at the
        /// version word.
        /// </summary>
        private byte[] m_originalFile;

        // Header info per revision
        private ushort m_BodyFormatVersion;   // 2

        #region Version0 header
        /// <summary>
        /// Kept as BinaryReader read it, without the byte swap used for the check, and set only
        /// when the check passes.
        /// </summary>
        private ushort m_CRC;                 // 2

        /// <summary>
        /// Offsets count from the version word; the header stores them in offset-then-size pairs
        /// per section.
        /// </summary>
        private ushort m_FAWHO_Offset;   // 2
        private ushort m_CURR_Offset;    // 2
        private ushort m_PGM_Offset;     // 2

        private ushort m_FAWHO_Size;     // 2
        private ushort m_CURR_Size;      // 2
        private ushort m_PGM_Size;       // 2

        /// <summary>
        /// Each string stays empty when its size is zero or its section fails the bounds check.
        /// </summary>
        private string m_FAWHO_Data;
        private string m_CURR_Data;
        private string m_PGM_Data;
        #endregion

        /// <summary>
        /// Dereferences m_originalFile, so it needs a successful parse first.
        /// </summary>
        public int GetSize()
        {
            return m_originalFile.Length;
        }

        public string FAWHO_Data
        {
            get { return m_FAWHO_Data; }
        }

        public string CURR_Data
        {
            get { return m_CURR_Data; }
        }

        public string PGM_Data
        {
            get { return m_PGM_Data; }
        }

        public TIM9001_9xxProtocolDump()
        {
            Clear();
        }

        /// <summary>
        /// Also called by the constructor; returns every field to its unparsed state, including the
        /// raw bytes set to null.
        /// </summary>
        public void Clear()
        {
            m_BodyFormatVersion = 0;
            m_CRC = 0;

            m_FAWHO_Offset = 0;
            m_CURR_Offset = 0;
            m_PGM_Offset = 0;

            m_FAWHO_Size = 0;
            m_CURR_Size = 0;
            m_PGM_Size = 0;

            m_FAWHO_Data = string.Empty;
            m_CURR_Data = string.Empty;
            m_PGM_Data = string.Empty;

            m_fileLen = 0;
            m_startPos = 0;
            m_originalFile = null;
        }

        /// <summary>
        /// Returns the stored array itself, or null before a successful parse.
        /// </summary>
        public byte[] GetBytes()
        {
            return m_originalFile;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());

            sb.Append("\r\nBodyVersion: ");
            sb.Append(m_BodyFormatVersion);
            sb.Append("\r\nCRC: ");
            sb.Append(m_CRC.ToString("X04"));
            sb.Append("\r\nPtrFAWHO: ");
            sb.Append(m_FAWHO_Offset);
            sb.Append("\r\nSizeFAWHO: ");
            sb.Append(m_FAWHO_Size);
            sb.Append("\r\nPtrCURR: ");
            sb.Append(m_CURR_Offset);
            sb.Append("\r\nSizeCURR: ");
            sb.Append(m_CURR_Size);
            sb.Append("\r\nPtrPGM: ");
            sb.Append(m_PGM_Offset);
            sb.Append("\r\nSizePGM: ");
            sb.Append(m_PGM_Size);
            sb.Append("\r\nDataFAWHO: \r\n");
            sb.Append(m_FAWHO_Data);
            sb.Append("\r\n");
            sb.Append("\r\nDataCURR: \r\n");
            sb.Append(m_CURR_Data);
            sb.Append("\r\n");
            sb.Append("\r\nDataPGM: \r\n");
            sb.Append(m_PGM_Data);
            sb.Append("\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// For an unknown version this returns false with the version stored and the stream moved 2
        /// bytes past the version word.
        /// </summary>
        public bool ParseFile(BinaryReader f_Reader)
        {
            m_startPos = f_Reader.BaseStream.Position;

            // Read header version word
            m_BodyFormatVersion = f_Reader.ReadUInt16();
			ushort version = m_BodyFormatVersion;
            bool isParsed = false;
            switch (version)
            {
                case 0:
                    isParsed = ParseFile_V0(f_Reader);
                    break;
                default:
                    break;
            }

            return isParsed;
        }

        // Header
        // Body starts with a word containing the body structure format version
        // Version 0:
        //   Size    Offset
        //   2       0x00    FormatVersion
        //   2       0x02    CRC            CRC over the 2000 bytes that follow it
        //   2       0x04    FAWHO_Offset
        //   2       0x06    FAWHO_Size
        //   2       0x08    CURR_Offset
        //   2       0x0a    CURR_Size
        //   2       0x0c    PGM_Offset
        //   2       0x0e    PGM_Size
        // Offsets are counted from the start of the body.

        private bool ParseFile_V0(BinaryReader p_Reader)
        {
            long startPos = 0;
            Encoding asciiEncoding = Encoding.ASCII;
            try
            {
                byte[] one2kChunk = new byte[2000];

                // Steps back over the version word that ParseFile already read, so startPos
                // matches the base the header offsets use.
                startPos = p_Reader.BaseStream.Position - 2;

                // Easier to read the 2k body all at once as bytes
                // and we need to read the body twice
                ushort fileCrc = p_Reader.ReadUInt16();
                // Swaps the two bytes before comparing: a word read as 0x1234 is compared as
                // 0x3412.
                ushort fileCrcIntel = (ushort)((((fileCrc) & 0xff00) >> 8) | (((fileCrc) & 0xff) << 8));
                one2kChunk = p_Reader.ReadBytes(2000);

                // Calculate CRC before updating classmembers from input file
                if (ModbusChecksum.CalculateCrc(INIT_FILE_CRC, one2kChunk, 2000) != fileCrcIntel)
                {
                    // On a mismatch only m_BodyFormatVersion has changed, and the stream sits
                    // after the 2000 bytes.
                    return false;
                }
                else
                {
                    m_CRC = fileCrc;
                }

                // The checksum read moved the stream to the end of the body, so seek back to just
                // after the CRC field to read the pointers.
                p_Reader.BaseStream.Seek(startPos + 4, SeekOrigin.Begin);

                // Now update the pointer values for debug dump
                m_FAWHO_Offset = p_Reader.ReadUInt16();
                m_FAWHO_Size = p_Reader.ReadUInt16();
                m_CURR_Offset = p_Reader.ReadUInt16();
                m_CURR_Size = p_Reader.ReadUInt16();
                m_PGM_Offset = p_Reader.ReadUInt16();
                m_PGM_Size = p_Reader.ReadUInt16();

                // Read string data
                if ((m_FAWHO_Size > 0) && (m_FAWHO_Offset + m_FAWHO_Size < 2000))
                {
                    // A section is read only if offset plus size is strictly below 2000. For
                    // example, offset 16 and size 100 give 116 and are read. The ushort sum is
                    // computed as int, so it cannot wrap.
                    p_Reader.BaseStream.Seek(startPos + m_FAWHO_Offset, SeekOrigin.Begin);
                    one2kChunk = p_Reader.ReadBytes((int)m_FAWHO_Size);
                    m_FAWHO_Data = asciiEncoding.GetString(one2kChunk, 0, (int)m_FAWHO_Size);
                }

                if ((m_CURR_Size > 0) && (m_CURR_Offset + m_CURR_Size < 2000))
                {
                    // Same bounds rule as the first section, measured from the version word.
                    p_Reader.BaseStream.Seek(startPos + m_CURR_Offset, SeekOrigin.Begin);
                    one2kChunk = p_Reader.ReadBytes((int)m_CURR_Size);
                    m_CURR_Data = asciiEncoding.GetString(one2kChunk, 0, (int)m_CURR_Size);
                }

                if ((m_PGM_Size > 0) && (m_PGM_Offset + m_PGM_Size < 2000))
                {
                    p_Reader.BaseStream.Seek(startPos + m_PGM_Offset, SeekOrigin.Begin);
                    one2kChunk = p_Reader.ReadBytes((int)m_PGM_Size);
                    m_PGM_Data = asciiEncoding.GetString(one2kChunk, 0, (int)m_PGM_Size);
                }
            }
            catch
            {
                // Any exception, such as reading past the end of the stream, gives false; fields
                // set before the failure keep their new values.
                return false;
            }

            // Here we keep the entire raw packet, header included, so the
            // CRC can be checked again when this packet is loaded later.
            p_Reader.BaseStream.Seek(startPos, SeekOrigin.Begin);
            // Keeps the header too, so the CRC can be checked again later; the stream is left just
            // past the body.
            m_originalFile = p_Reader.ReadBytes((int)BODY_SIZE_V0);

            return true;
        }

        #region IXmlSerializable
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Fixed culture so the version number parses the same way on any machine.
            CultureInfo ic = CultureInfo.GetCultureInfo("en-US");
            reader.MoveToContent();
            // Checked before ReadStartElement, because an empty element has no content or end tag
            // to read.
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement("TIM9001_9xxProtocolDump");

            if (!empty)
            {
                // Elements must come in the order WriteXml writes them: version, then FAWHO, CURR
                // and PGM.
                m_BodyFormatVersion = UInt16.Parse(reader.ReadElementString("BodyFormatVersion"), ic);
                m_FAWHO_Data = reader.ReadElementString("FAWHO_Data");
                m_CURR_Data = reader.ReadElementString("CURR_Data");
                m_PGM_Data = reader.ReadElementString("PGM_Data");
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            CultureInfo ic = CultureInfo.GetCultureInfo("en-US");
            // Offsets, sizes, CRC and raw bytes are not written, so ReadXml leaves those fields as
            // they were.
            writer.WriteElementString("BodyFormatVersion", m_BodyFormatVersion.ToString(ic));
            writer.WriteElementString("FAWHO_Data", m_FAWHO_Data);
            writer.WriteElementString("CURR_Data", m_CURR_Data);
            writer.WriteElementString("PGM_Data", m_PGM_Data);
        }
        #endregion
    }
}
