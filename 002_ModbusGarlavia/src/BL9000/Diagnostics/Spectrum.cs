/*
 * Decodes one SPEC chunk into format fields and a list of FFT bin values, and converts them to and
 * from XML. Parse reads the FMT and DATA sub-chunk headers to find both bodies and checks their
 * sizes against the chunk. It then seeks back to read the format fields and finally the bins,
 * whose width comes from WordWidth. Bins are stored as UInt64 whatever their width, and both text
 * forms write them in hexadecimal.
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
    public class Spectrum : RiffChunk, IXmlSerializable
    {
        const UInt16 FFT_BinCount = 160;
        /// <summary>
        /// Holds 16- or 32-bit bin values widened to UInt64. Parse adds exactly Bins entries, and
        /// ReadXml adds one per hex item.
        /// </summary>
        List<UInt64> m_FFTData = new List<UInt64>();

        public Int16 Scale { get; set; }
        public eWordWidth WordWidth { get; set; }
        public UInt16 Bins { get; set; }
        public UInt16 Zero_Bin { get; set; }
        public Single Bin_Hz { get; set; }
        public Single dB_fs { get; set; }
        public eSpectrumType Spec_Type { get; set; }
        public Int16  dB_For_Zero { get; set; }
        public Single Bin_Fps { get; set; }


        /// <summary>
        /// Parameterless constructor for XML reading; the encoding and byte order it passes matter
        /// only to Parse.
        /// </summary>
        internal Spectrum()
            : base(Encoding.Default, true)
        {
            Clear();
        }

        internal Spectrum(Encoding enc, bool bigEndian)
            : base(enc, bigEndian)
        {
            Clear();
        }

        /// <summary>
        /// Runs from both constructors and from Parse, so every instance and every parse starts
        /// from these values with no bins.
        /// </summary>
        internal override void Clear()
        {
            Scale = 3;
            WordWidth = eWordWidth.Bytes_16;
            Bins = 0;
            Zero_Bin = 0;
            Bin_Hz = 0;
            dB_fs = 0;
            Spec_Type = eSpectrumType.Smoothed;
            dB_For_Zero = -50;
            Bin_Fps = 0;
            m_FFTData.Clear();
        }

        public override String ToString()
        {
            StringBuilder txt = new StringBuilder();

            txt.AppendFormat("  Scale: {0}\r\n", Scale);
            txt.AppendFormat("  WordWidth: {0}\r\n", WordWidth);
            txt.AppendFormat("  Bins: {0}\r\n", Bins);
            txt.AppendFormat("  Zero_Bin: {0}\r\n", Zero_Bin);
            txt.AppendFormat("  Bin_Hz: {0}\r\n", Bin_Hz);
            txt.AppendFormat("  db_fs: {0}\r\n", dB_fs);
            txt.AppendFormat("  Spec_Type: {0}\r\n", Spec_Type);
            txt.AppendFormat("  db_For_Zero: {0}\r\n", dB_For_Zero);
            txt.AppendFormat("  Bin_Fps: {0}\r\n", Bin_Fps);

            txt.Append("  FFTData:\r\n");
            // Padding follows the word width: 0xABCD prints as 0x0000ABCD for 32-bit bins and as
            // 0xABCD otherwise, and any WordWidth other than Bytes_32 uses the four-digit form.
            if (WordWidth == eWordWidth.Bytes_32)
            {
                for (int i = 0; i < FFTDataRecordCount; i++)
                {
                    txt.AppendFormat("0x{0:X8}\t", m_FFTData[i]);
                }
            }
            else
            {
                for (int i = 0; i < FFTDataRecordCount; i++)
                {
                    txt.AppendFormat("0x{0:X4}\t", m_FFTData[i]);
                }
            }
            return txt.ToString();
        }

        #region Raw Data
        public int FFTDataRecordCount { get { return m_FFTData.Count; } }
        public UInt64[] GetFFTDataArray() { return m_FFTData.ToArray(); }
        public UInt64 GetFFTDataRecord(int index) { return m_FFTData[index]; }
        public IList<UInt64> FFTDataList { get { return m_FFTData.AsReadOnly(); } }
        #endregion

        internal override void Parse(BinaryReader reader, UInt32 chunkSize)
        {
            Clear();

            // Rejects a chunk size that would run past the end of the stream.
            if (reader.BaseStream.Position + chunkSize  > reader.BaseStream.Length)
            {
                throw new Exception("Invalid chunck size specified in file.");
            }

            string spec_fmt = this.Encoding_.GetString(reader.ReadBytes(4));
            if (spec_fmt != "FMT ")
            {
                throw new Exception("'FMT ' chunk expected.");
            }

            uint specFormatSize = IOHelper.ReadUInt32(reader, BigEndian);
            long specFormatStart = reader.BaseStream.Position;

            // FMT and DATA must be adjacent and in that order, because the FMT size is used to
            // skip straight to the DATA header.
            long specFormatEnd = specFormatStart + specFormatSize;
            if (reader.BaseStream.Seek(specFormatEnd, SeekOrigin.Begin) != specFormatEnd)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }

            if (Encoding_.GetString(reader.ReadBytes(4)) != "DATA")
            {
                throw new Exception("'DATA' chunk expected.");
            }

            uint specDataSize = IOHelper.ReadUInt32(reader, BigEndian);
            long specDataStart = reader.BaseStream.Position;

            // Example: an FMT body of 24 bytes and a DATA body of 320 bytes pass for any chunk
            // size of 344 or more. The two eight-byte sub-chunk headers are not counted.
            if (specFormatSize + specDataSize > chunkSize)
            {
                throw new Exception("Invalid chunk size.");
            }

            long pos = specFormatStart;
            if (reader.BaseStream.Seek(pos, SeekOrigin.Begin) != pos)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }

            // The FMT body holds, in order, Int16 Scale, UInt16 WordWidth, UInt16 Bins, UInt16
            // Zero_Bin, Single Bin_Hz, Single dB_fs, Int16 Spec_Type, Int16 dB_For_Zero and Single
            // Bin_Fps, 24 bytes in all. The enum codes are cast without a range check.
            Scale = IOHelper.ReadInt16(reader, BigEndian);
            WordWidth = (eWordWidth)(IOHelper.ReadUInt16(reader, BigEndian));
            Bins = IOHelper.ReadUInt16(reader, BigEndian);
            Zero_Bin = IOHelper.ReadUInt16(reader, BigEndian);
            Bin_Hz = IOHelper.ReadSingle(reader, BigEndian);
            dB_fs = IOHelper.ReadSingle(reader, BigEndian);
            Spec_Type = (eSpectrumType)(IOHelper.ReadInt16(reader, BigEndian));
            dB_For_Zero = IOHelper.ReadInt16(reader, BigEndian);
            Bin_Fps = IOHelper.ReadSingle(reader, BigEndian);

            pos = specDataStart;
            if (reader.BaseStream.Seek(pos, SeekOrigin.Begin) != pos)
            {
                throw new Exception("File error.\r\nCould not move file position.");
            }

            #region FFT Data

            // The count comes from Bins as read from the file. Bytes_32 words take 4 bytes each,
            // and any other WordWidth value is read as 2-byte words, so 100 bins take 400 or 200
            // bytes.
            if (WordWidth == eWordWidth.Bytes_32)
            {
                for (int i = 0; i < Bins; i++)
                {
                    UInt32 u32Data = IOHelper.ReadUInt32(reader, BigEndian);
                    m_FFTData.Add(u32Data);
                }
            }
            else
            {
                for (int i = 0; i < Bins; i++)
                {
                    UInt16 u16Data = IOHelper.ReadUInt16(reader, BigEndian);
                    m_FFTData.Add(u16Data);
                }
            }
            #endregion
        }

        #region XML methods

        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Element order must match WriteXml. FFTData holds hex values with no 0x prefix, parsed in
        /// base 16. A WordWidth other than Bytes_16 or Bytes_32 throws ArgumentOutOfRangeException
        /// at the first item, whereas Parse reads such a width as 16-bit.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent();
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement("Spectrum");
            if (!isEmpty)
            {
                Scale = Int16.Parse(reader.ReadElementString("Scale"), culture);
                WordWidth = (eWordWidth) Int32.Parse(reader.ReadElementString("WordWidth"), culture);
                Bins = UInt16.Parse(reader.ReadElementString("Bins"), culture);
                Zero_Bin = UInt16.Parse(reader.ReadElementString("Zero_Bin"), culture);
                Bin_Hz = Single.Parse(reader.ReadElementString("Bin_Hz"), culture);
                dB_fs = Single.Parse(reader.ReadElementString("dB_fs"), culture);
                Spec_Type = (eSpectrumType) Int32.Parse(reader.ReadElementString("Spec_Type"), culture);
                dB_For_Zero = Int16.Parse(reader.ReadElementString("dB_For_Zero"), culture);
                Bin_Fps = Single.Parse(reader.ReadElementString("Bin_Fps"), culture);

                //FFT Data
                foreach (String item in reader.ReadElementString("FFTData").Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (WordWidth == eWordWidth.Bytes_16)
                    {
                        // Convert.ToUInt16 throws on a value above FFFF, so a 16-bit spectrum
                        // cannot take wider words from XML.
                        m_FFTData.Add(Convert.ToUInt16(item, 16));
                    }
                    else if (WordWidth == eWordWidth.Bytes_32 )
                    {
                        m_FFTData.Add(Convert.ToUInt32(item, 16)); 
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                }
                // Bins keeps the value of its own element; it is not recomputed from the number of
                // FFTData items.
                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

            writer.WriteElementString("Scale", Scale.ToString(culture));
            writer.WriteElementString("WordWidth", ((int)WordWidth).ToString(culture));
            writer.WriteElementString("Bins", Bins.ToString(culture));
            writer.WriteElementString("Zero_Bin", Zero_Bin.ToString(culture));
            // The floats use en-US formatting, so the decimal point is the same whatever the
            // current culture.
            writer.WriteElementString("Bin_Hz", Bin_Hz.ToString(culture));
            writer.WriteElementString("dB_fs", dB_fs.ToString(culture));
            writer.WriteElementString("Spec_Type", ((int)Spec_Type).ToString(culture));
            writer.WriteElementString("dB_For_Zero", dB_For_Zero.ToString(culture));
            writer.WriteElementString("Bin_Fps", Bin_Fps.ToString(culture));

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < m_FFTData.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(" ");
                }
                // Writes uppercase hex with no padding or prefix, so 255 becomes FF, which ReadXml
                // parses back in base 16.
                sb.AppendFormat(culture, "{0:X}", m_FFTData[i]);
            }
            writer.WriteElementString("FFTData", sb.ToString());
        }
        #endregion
    }
}
