/*
 * Converts one AV9000 log record between three forms: a fixed 2104-byte version 1 binary body, an
 * XML element, and readable text. LoadBody can first let the base class consume a 12-byte ATS
 * header. It then reads the format version from the first two body bytes and passes version 1 to
 * LoadBody_V1, which fills the measurement properties from fixed offsets and streams the remaining
 * bytes into the diagnostic file object. GetBytes writes the same offsets back, without any ATS
 * header. ReadXml and WriteXml must keep the same element order, because the reader consumes
 * elements one by one in sequence.
 */
using System;
using System.IO;
using System.Text;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Globalization;

using Modbus.Garlavia.AV9000.Diagnostics;

namespace Modbus.Garlavia.NBL.FileLog
{
    /// <summary>
    /// Class to represent the Body of an AV9000 Log File
    /// </summary>
    public class TAV9000Body : TFileBody, IAV9000Body, IXmlSerializable
    {
        /// <summary>
        /// Number of ATS header bytes ahead of the body when a record includes them; every body
        /// offset is shifted by this amount.
        /// </summary>
        private const int ATSHEADERSIZE = 12;
        /// <summary>
        /// Exact length of a version 1 body without the ATS header: 52 bytes of fixed fields, then
        /// the diagnostic data, which has the remaining 2052 bytes.
        /// </summary>
        private const int BODYSIZE_V1 = 2104;

        /// <summary>
        /// LoadBody sets this from the first two body bytes, and GetBytes uses it to pick a layout.
        /// Only 1 is handled, and Clear sets it to 0, so after Clear GetBytes returns null until it
        /// is set again.
        /// </summary>
        public ushort BodyFormatVersion { get; set; }

        #region Properties
        public float ApplicationFirmwareVersion { get; set; }
        /// <summary>
        /// Held as a hex string with two characters per byte; LoadBody_V1 produces 12 uppercase
        /// characters from 6 bytes, and GetBytes_V1 packs them back.
        /// </summary>
        public String SerialNumber { get; set; }
        public float CompensatedLevel { get; set; }
        public float RawVelocity { get; set; }
        public float RawTemperature { get; set; }
        public float RawGain { get; set; }
        public uint RawMeasurementFlag { get; set; }
        public float RawLevel { get; set; }
        public ushort BestScale { get; set; }
        public short Quality { get; set; }
        public float CalculatedLevel { get; set; }
        public float CalculatedVelocity { get; set; }
        public float CalculatedFlow { get; set; }
        #endregion

        /// <summary>
        /// Owned by this body; Clear and LoadBody_V1 reuse this instance, while ReadXml replaces it
        /// with a newly deserialized one.
        /// </summary>
        private AV9000DiagnosticFile m_DiagFile = new AV9000DiagnosticFile();

        #region Constructors
        /// <summary>
        /// Create an empty AV9000Body
        /// </summary>
        public TAV9000Body()
        {
            Clear();
        }

        /// <summary>
        /// Create an AV9000Body with initialized ATS Header Values
        /// </summary>
        public TAV9000Body(DateTime timeStamp, TFileLog.eRecordType recordType, TNBLDataSource.eDataSourceID dataSource)
        {
            // The ATS header fields are set before Clear, which does not touch them, so the values
            // passed in survive.
            this.m_TimeStamp = timeStamp;
            this.m_RecordType = recordType;
            this.m_DataSource = dataSource;
            Clear();
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Get the Diagnostic File struct
        /// </summary>
        public AV9000DiagnosticFile DiagFile
        {
            // Returns the live instance, so changes a caller makes appear in GetBytes, ToString
            // and WriteXml.
            get { return m_DiagFile; }
        }

        /// <summary>
        /// Clear the AV9000Body;
        /// </summary>
        public void Clear()
        {
            BodyFormatVersion = 0;
            ApplicationFirmwareVersion = 0;
            SerialNumber = string.Empty;
            CompensatedLevel = 0;
            RawVelocity = 0;
            RawTemperature = 0;
            RawGain = 0;
            RawMeasurementFlag = 0;
            RawLevel = 0;
            BestScale = 0;
            Quality = 0;
            CalculatedLevel = 0;
            CalculatedVelocity = 0;
            CalculatedFlow = 0;
            // Only body fields are reset; the ATS header values held by the base class keep their
            // values.
            m_DiagFile.Clear();
        }

        /// <summary>
        /// Loads a File Body from a Byte Array
        /// </summary>
        public override bool LoadBody(Byte[] bytes, bool includesAts)
        {
            // Call base class to gobble the ATS Header
            if (includesAts)
            {
                // The base call sees the whole array, including the ATS header; if it fails,
                // loading stops before the version is read.
                if (base.LoadBody(bytes, includesAts) == false)
                    return false;
            }

            //
            // Now load the AV9000 Body
            //
            byte index = 0;
            // When the header is present, body offsets start after it; for example, the version is
            // read from bytes 12 and 13.
            if (includesAts)
                index = ATSHEADERSIZE;

            // An array that is too short makes the indexing throw; that failure, like any other,
            // is reported as false rather than as an exception.
            try
            {
                BodyFormatVersion = Utility.MakeWord(bytes[index], bytes[index + 1]);
                switch (BodyFormatVersion)
                {
                    case (1):
                        // LoadBody_V1 receives the whole array and works out the header offset
                        // again itself.
                        return LoadBody_V1(bytes, includesAts);
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a byte Array for the File Body Version 1
        /// </summary>
        private byte[] GetBytes_V1()
        {
            uint i;
            byte[] bytes;

            // Create byte array big enough for an AV9000Body
            bytes = new byte[BODYSIZE_V1];

            // Copy the Body Format Version to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(BodyFormatVersion), 0, bytes, 0, 2);

            // Copy the Application Firmware Version to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(ApplicationFirmwareVersion), 0, bytes, 2, 4);

            // Generate the six bytes from the ASCII serial number string.
            char[] chars = SerialNumber.ToCharArray();
            // Each of the six output bytes takes two hex characters, the first in the high nibble
            // and the second in the low nibble. For example, "1A" gives 1 << 4 = 0x10 plus 10,
            // which is 0x1A. Characters past the twelfth are ignored, bytes with no characters
            // left stay 0, and an odd last character fills only the high nibble.
            uint charIndex = 0;
            for (i = 0; i < 6; i++)
            {
                byte byt1 = 0;
                byte byt2 = 0;
                if (charIndex < chars.Length)
                {
                    byt1 = Convert.ToByte(chars[charIndex++]);
                    // Any character above '9' is treated as an uppercase letter.
                    if (byt1 > '9')
                        byt1 = (byte)((byt1 - 'A') + 10);	// A..F ==> 10..15
                    else
                        byt1 = (byte)(byt1 - '0');		// 0..9 ==> 0..9
                    byt1 = (byte)(byt1 << 4);		// Move Nibble to MSB

                    if (charIndex < chars.Length)
                    {
                        byt2 = Convert.ToByte(chars[charIndex++]);
                        if (byt2 > '9')
                            byt2 = (byte)((byt2 - 'A') + 10);	// A..F ==> 10..15
                        else
                            byt2 = (byte)(byt2 - '0');		// 0..9 ==> 0..9
                        byt2 = (byte)(byt2 & 0x0F);		// Clear unused bits
                    }
                    bytes[6 + i] = (byte)(byt1 + byt2);
                }
            }

            // Copy the Compensated Level to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(CompensatedLevel), 0, bytes, 12, 4);

            // Copy the RawVelocity to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(RawVelocity), 0, bytes, 16, 4);

            // Copy the RawTemperature to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(RawTemperature), 0, bytes, 20, 4);

            // Copy the RawGain to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(RawGain), 0, bytes, 24, 4);

            // Copy the RawMeasurementFlag to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(RawMeasurementFlag), 0, bytes, 28, 4);

            // Copy the RawLevel to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(RawLevel), 0, bytes, 32, 4);

            // Copy the BestScale to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(BestScale), 0, bytes, 36, 2);

            // Copy the Quality to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(Quality), 0, bytes, 38, 2);

            // Copy the CalculatedLevel to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(CalculatedLevel), 0, bytes, 40, 4);

            // Copy the CalculatedVelocity to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(CalculatedVelocity), 0, bytes, 44, 4);

            // Copy the CalculatedFlow to the Array
            Buffer.BlockCopy(BitConverter.GetBytes(CalculatedFlow), 0, bytes, 48, 4);

            // If the diagnostic data is longer than the 2052 bytes left after offset 52, BlockCopy
            // throws and GetBytes turns that into null; shorter data leaves the tail of the array
            // zero.
            byte[] diagnosticBytes = m_DiagFile.GetBytes();

            Buffer.BlockCopy(diagnosticBytes, 0, bytes, 52, diagnosticBytes.Length);

            // The array has no ATS header, so it matches LoadBody with includesAts false.
            return bytes;
        }

        /// <summary>
        /// Gets a byte array for the AV9000 Body
        /// </summary>
        public override byte[] GetBytes()
        {
            try
            {
                // An unsupported version, including the 0 left by Clear, gives null instead of
                // bytes.
                switch (BodyFormatVersion)
                {
                    case (1):
                        return GetBytes_V1();
                    default:
                        // Unknown Body Version
                        return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Loads an AV9000 Body from an array of bytes
        /// </summary>
        private bool LoadBody_V1(Byte[] bytes, bool includesATS)
        {
            Int32 index = 0;
            Int32 BodySize = BODYSIZE_V1;      // Ver 1 is fixed size

            // All offsets below shift by the header size, and the length check demands exactly
            // 2104 bytes, or 2116 with the header; any other size is rejected before any field is
            // read.
            if (includesATS)
            {
                index += ATSHEADERSIZE;
            }

            //-- Verify the Array Size
            if (bytes.Length != (BodySize + index))
                return false;

            //-- Copy the Application Firmware Version
            this.ApplicationFirmwareVersion = BitConverter.ToSingle(bytes, 2 + index);

            // Each of the six serial bytes becomes two uppercase hex digits, so the string always
            // has 12 characters; for example, bytes 0x1A and 0x05 give "1A05".
            this.SerialNumber = "";
            for (int i = 0; i < 6; i++)
                SerialNumber += bytes[6 + index + i].ToString("X2");	// Convert byte to HEX string

            // Copy the CompensatedLevel
            CompensatedLevel = BitConverter.ToSingle(bytes, 12 + index);

            // Copy the RawVelocity
            RawVelocity = BitConverter.ToSingle(bytes, 16 + index);

            // Copy the RawTemperature
            RawTemperature = BitConverter.ToSingle(bytes, 20 + index);

            // Copy the RawGain
            RawGain = BitConverter.ToSingle(bytes, 24 + index);

            // Copy the RawMeasurementFlag
            RawMeasurementFlag = BitConverter.ToUInt32(bytes, 28 + index);

            // Copy the RawLevel;
            RawLevel = BitConverter.ToSingle(bytes, 32 + index);

            // Copy the BestScale;
            BestScale = BitConverter.ToUInt16(bytes, 36 + index);

            // Copy the Quality;
            Quality = BitConverter.ToInt16(bytes, 38 + index);

            // Copy the CalculatedLevel
            CalculatedLevel = BitConverter.ToSingle(bytes, 40 + index);

            // Copy the CalculatedVelocity
            CalculatedVelocity = BitConverter.ToSingle(bytes, 44 + index);

            // Copy the CalcluatedFlow
            CalculatedFlow = BitConverter.ToSingle(bytes, 48 + index);

            try
            {
                // The stream wraps the whole array, so the diagnostic load first seeks past the
                // header and the fixed fields, to offset 52 without the header or 64 with it.
                System.IO.Stream S = new System.IO.MemoryStream(bytes);
                long fileOffset = 52 + index;
                if (fileOffset != S.Seek(fileOffset, SeekOrigin.Begin))
                    throw new Exception("File error.\r\nCould not move file position.");

                // Any exception from LoadStream makes this method return false, although the
                // fields assigned above keep their new values.
                m_DiagFile.LoadStream(S);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Lists the base class text, then each field on its own line, then the diagnostic file's
        /// text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder(base.ToString());

            s.AppendFormat("\r\nBodyFormatVersion: {0}", BodyFormatVersion);
            s.AppendFormat("\r\nApplicationFirmwareVersion: {0}", ApplicationFirmwareVersion);
            s.AppendFormat("\r\nSerialNumber: {0}", SerialNumber);
            s.AppendFormat("\r\nCompensatedLevel: {0}", CompensatedLevel);
            s.AppendFormat("\r\nRawLevel: {0}", RawLevel);
            s.AppendFormat("\r\nCalculatedLevel: {0}", CalculatedLevel);
            s.AppendFormat("\r\nRawVelocity: {0}", RawVelocity);
            s.AppendFormat("\r\nCalculatedVelocity: {0}", CalculatedVelocity);
            s.AppendFormat("\r\nCalculatedFlow: {0}", CalculatedFlow);
            s.AppendFormat("\r\nRawTemperature: {0}", RawTemperature);
            s.AppendFormat("\r\nRawGain: {0}", RawGain);
            s.AppendFormat("\r\nBestScale: {0}", BestScale);
            s.AppendFormat("\r\nQuality: {0}", Quality);
            // The flag prints as hex padded to at least four digits, for example 0x002A.
            s.AppendFormat("\r\nRawMeasurementFlag: 0x{0:X4}", RawMeasurementFlag);
            s.Append(DiagFile.ToString());

            return s.ToString();
        }
        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            // No schema is offered, which IXmlSerializable permits by returning null.
            return null;
        }

        /// <summary>
        /// Deserialize the object from xml.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // A fixed culture keeps numbers and dates readable whatever the machine's settings
            // are, matching the culture WriteXml uses.
            CultureInfo ciUS = CultureInfo.GetCultureInfo("en-US");

            // Move past container
            reader.MoveToContent();
            // An empty element has no children, so the method returns after consuming it and the
            // current values stay unchanged.
            bool wasEmpty = reader.IsEmptyElement;
            reader.ReadStartElement("TAV9000Body");
            if (wasEmpty)
                return;

            // Deserialize the members
            m_TimeStamp = DateTime.ParseExact(reader.ReadElementString("Timestamp"), "MM-dd-yyyy HH:mm:ss", ciUS);
            m_RecordType = (TFileLog.eRecordType)int.Parse(reader.ReadElementString("RecordType"), ciUS);
            m_DataSource = (TNBLDataSource.eDataSourceID)int.Parse(reader.ReadElementString("DataSource"), ciUS);
            BodyFormatVersion = ushort.Parse(reader.ReadElementString("BodyFormatVersion"), ciUS);
            ApplicationFirmwareVersion = float.Parse(reader.ReadElementString("ApplicationFirmwareVersion"), ciUS);
            SerialNumber = reader.ReadElementString ("SerialNumber");
            CompensatedLevel = float.Parse(reader.ReadElementString("CompensatedLevel"), ciUS);
            RawVelocity = float.Parse(reader.ReadElementString("RawVelocity"), ciUS);
            RawTemperature = float.Parse(reader.ReadElementString("RawTemperature"), ciUS);
            RawGain = float.Parse(reader.ReadElementString("RawGain"), ciUS);
            RawMeasurementFlag = uint.Parse(reader.ReadElementString("RawMeasurementFlag"), ciUS);
            RawLevel = float.Parse(reader.ReadElementString("RawLevel"), ciUS);
            BestScale = ushort.Parse(reader.ReadElementString("BestScale"), ciUS);
            Quality = short.Parse(reader.ReadElementString("Quality"), ciUS);
            CalculatedLevel = float.Parse(reader.ReadElementString("CalculatedLevel"), ciUS);
            CalculatedVelocity = float.Parse(reader.ReadElementString("CalculatedVelocity"), ciUS);
            CalculatedFlow = float.Parse(reader.ReadElementString("CalculatedFlow"), ciUS);

            XmlSerializer serializer = new XmlSerializer(typeof(AV9000DiagnosticFile));
            // Replaces the diagnostic file object instead of filling the existing one, so
            // references taken earlier from DiagFile no longer follow this body.
            m_DiagFile = (AV9000DiagnosticFile)serializer.Deserialize(reader);

            reader.ReadEndElement();
        }

        /// <summary>
        /// Serialize the object as XML
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // No surrounding element is written here; it comes from the caller, and ReadXml
            // requires it to be named TAV9000Body.
            CultureInfo ciUS = CultureInfo.GetCultureInfo("en-US");
            // Writes the base class Timestamp property, which is the value ReadXml stores in
            // m_TimeStamp.
            writer.WriteElementString("Timestamp", Timestamp.ToString("MM-dd-yyyy HH:mm:ss", ciUS));
            writer.WriteElementString("RecordType", ((int)RecordType).ToString(ciUS));
            writer.WriteElementString("DataSource", ((int)DataSource).ToString(ciUS));
            writer.WriteElementString("BodyFormatVersion", BodyFormatVersion.ToString(ciUS));
            writer.WriteElementString("ApplicationFirmwareVersion", ApplicationFirmwareVersion.ToString(ciUS));
            writer.WriteElementString("SerialNumber", SerialNumber);
            writer.WriteElementString("CompensatedLevel", CompensatedLevel.ToString(ciUS));
            writer.WriteElementString("RawVelocity", RawVelocity.ToString(ciUS));
            writer.WriteElementString("RawTemperature", RawTemperature.ToString(ciUS));
            writer.WriteElementString("RawGain", RawGain.ToString(ciUS));
            writer.WriteElementString("RawMeasurementFlag", RawMeasurementFlag.ToString(ciUS));
            writer.WriteElementString("RawLevel", RawLevel.ToString(ciUS));
            writer.WriteElementString("BestScale", BestScale.ToString(ciUS));
            writer.WriteElementString("Quality", Quality.ToString(ciUS));
            writer.WriteElementString("CalculatedLevel", CalculatedLevel.ToString(ciUS));
            writer.WriteElementString("CalculatedVelocity", CalculatedVelocity.ToString(ciUS));
            writer.WriteElementString("CalculatedFlow", CalculatedFlow.ToString(ciUS));

            XmlSerializer serializer = new XmlSerializer(typeof(AV9000DiagnosticFile));
            // The diagnostic file is written last, after the fixed fields, which is where ReadXml
            // expects to find it.
            serializer.Serialize(writer, m_DiagFile); 
        }

        #endregion

    }
}
