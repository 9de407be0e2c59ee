/*
 * Converts an AV9000 file-log record body between a versioned binary layout and XML, and holds the
 * decoded readings together with an embedded diagnostic file. LoadFromBytes reads the leading
 * ushort version. For version 1 it decodes a 52-byte header of readings, then passes the following
 * 2048-byte diagnostic block to AV9000DiagnosticFile.LoadStream. GetRecordBodyBytes rebuilds the
 * same layout from the current property values. ReadXml and WriteXml carry the same values as
 * child elements in one fixed order, with the diagnostic file nested through XmlSerializer.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Garlavia.AV9000.Diagnostics;

namespace Modbus.Garlavia.FS950.FileLog
{
    public class Av9000RecordBody : RecordBodyBase, IAv9000RecordBody, IXmlSerializable
    {
        /// <summary>
        /// The version 1 body is a 52-byte header followed by the diagnostic block. The header
        /// holds 2 version bytes, 4 firmware, 6 serial, six 4-byte values, two ushorts and three
        /// floats. 52 + 2048 = 2104.
        /// </summary>
        private const int Version1BodySize = 2104;
        private const int Version1DiagSize = 2048;

        /// <summary>
        /// Binary loading clears and refills this instance, but ReadXml replaces it with a newly
        /// deserialized object. A reference taken earlier from DiagFile is therefore no longer the
        /// live one after ReadXml.
        /// </summary>
        private AV9000DiagnosticFile _diagFile = new AV9000DiagnosticFile();

        public override FileLogRecordType RecordType
        {
            get { return FileLogRecordType.Av9000; }
        }

        public override ushort BodyVersion { get; protected set; }

        public float FirmwareVersion { get; private set; }
        public string SerialNumber { get; private set; }
        public float CompensatedLevel { get; private set; }
        public float RawVelocity { get; private set; }
        public float RawTemperature { get; private set; }
        public float RawGain { get; private set; }
        public uint MeasurementFlag { get; private set; }
        public float RawLevel { get; private set; }
        public ushort BestScale { get; private set; }
        public ushort Bins { get; private set; }
        public float Level { get; private set; }
        public float Velocity { get; private set; }
        public float Flow { get; private set; }

        public AV9000DiagnosticFile DiagFile
        {
            get { return _diagFile; }
        }

        /// <summary>
        /// Reads the version from offsets 0–1 and dispatches to the matching decoder.
        /// InvalidOperationException, and any subclass since the test uses 'is', passes through
        /// unchanged, so the unsupported-version message reaches the caller. Any other failure is
        /// wrapped in InvalidOperationException with the original as inner exception. Examples are
        /// a buffer shorter than 2 bytes or the ArgumentException for a short version 1 body.
        /// </summary>
        internal override void LoadFromBytes(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            try
            {
                _diagFile.Clear();

                BodyVersion = BitConverter.ToUInt16(data, 0);

                switch (BodyVersion)
                {
                    case 1:
                        LoadFromBytesVersion1(data);
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("AV9000 file body version '{0}' not supported.", BodyVersion));
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                    throw;

                throw new InvalidOperationException("Error loading file log body.", ex);
            }
        }

        /// <summary>
        /// Encodes according to the current BodyVersion, with the same exception policy as
        /// LoadFromBytes. Other exceptions, such as a null SerialNumber or a non-hex pair, arrive
        /// wrapped.
        /// </summary>
        internal override byte[] GetRecordBodyBytes()
        {
            try
            {
                switch (BodyVersion)
                {
                    case 1:
                        return GetRecordBodyBytesVersion1();
                    default:
                        throw new InvalidOperationException(string.Format("AV9000 file body version '{0}' not supported.", BodyVersion));
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                    throw;

                throw new InvalidOperationException("Error getting file log body data.", ex);
            }
        }

        private void LoadFromBytesVersion1(byte[] bodyData)
        {
            // Only a minimum length is checked, so bytes past offset 2104 are ignored.
            if (bodyData.Length < Version1BodySize)
                throw new ArgumentException("File log body record size incorrect.", "bodyData");

            _diagFile.Clear();

            FirmwareVersion = BitConverter.ToSingle(bodyData, 2);
            // The six raw bytes at offsets 6–11 become 12 uppercase hex digits. For bytes 01 AB,
            // BitConverter.ToString gives "01-AB", and removing the dashes leaves "01AB".
            // GetRecordBodyBytesVersion1 reverses this pair by pair.
            SerialNumber = BitConverter.ToString(bodyData, 6, 6).Replace("-", string.Empty);
            CompensatedLevel = BitConverter.ToSingle(bodyData, 12);
            RawVelocity = BitConverter.ToSingle(bodyData, 16);
            RawTemperature = BitConverter.ToSingle(bodyData, 20);
            RawGain = BitConverter.ToSingle(bodyData, 24);
            MeasurementFlag = BitConverter.ToUInt32(bodyData, 28);
            RawLevel = BitConverter.ToSingle(bodyData, 32);
            BestScale = BitConverter.ToUInt16(bodyData, 36);
            Bins = BitConverter.ToUInt16(bodyData, 38);
            Level = BitConverter.ToSingle(bodyData, 40);
            Velocity = BitConverter.ToSingle(bodyData, 44);
            Flow = BitConverter.ToSingle(bodyData, 48);

            // The block is copied into its own array so the stream given to LoadStream holds
            // exactly those 2048 bytes and nothing after them.
            byte[] diagBuff = new byte[Version1DiagSize];
            Buffer.BlockCopy(bodyData, 52, diagBuff, 0, Version1DiagSize);
            using (Stream stream = new MemoryStream(diagBuff))
            {
                _diagFile.LoadStream(stream);
            }
        }

        private byte[] GetRecordBodyBytesVersion1()
        {
            // Exactly 12 characters are needed, two hex digits per byte for offsets 6–11. A null
            // serial throws NullReferenceException here, which GetRecordBodyBytes wraps.
            if (SerialNumber.Length != 12)
                throw new InvalidOperationException("Invalid SerialNumber.");

            // Starts zero-filled, so any bytes not written below stay zero. This includes the
            // diagnostic area when GetBytes returns null or fewer than 2048 bytes.
            byte[] data = new byte[Version1BodySize];

            Array.Copy(BitConverter.GetBytes((ushort)1), 0, data, 0, 2);
            Array.Copy(BitConverter.GetBytes(FirmwareVersion), 0, data, 2, 4);
            for (int i = 0; i < 6; i++)
            {
                // Characters 2i and 2i+1 are parsed as one hex byte. For "01AB..." this stores
                // 0x01 at offset 6 and 0xAB at offset 7. A non-hex pair throws FormatException.
                data[6 + i] = byte.Parse(SerialNumber.Substring((i * 2), 2), NumberStyles.HexNumber);
            }
            Array.Copy(BitConverter.GetBytes(CompensatedLevel), 0, data, 12, 4);
            Array.Copy(BitConverter.GetBytes(RawVelocity), 0, data, 16, 4);
            Array.Copy(BitConverter.GetBytes(RawTemperature), 0, data, 20, 4);
            Array.Copy(BitConverter.GetBytes(RawGain), 0, data, 24, 4);
            // All 4 bytes of the flag are copied to offsets 28–31.
            Array.Copy(BitConverter.GetBytes(MeasurementFlag), 0, data, 28, 4);
            Array.Copy(BitConverter.GetBytes(RawLevel), 0, data, 32, 4);
            Array.Copy(BitConverter.GetBytes(BestScale), 0, data, 36, 2);
            Array.Copy(BitConverter.GetBytes(Bins), 0, data, 38, 2);
            Array.Copy(BitConverter.GetBytes(Level), 0, data, 40, 4);
            Array.Copy(BitConverter.GetBytes(Velocity), 0, data, 44, 4);
            Array.Copy(BitConverter.GetBytes(Flow), 0, data, 48, 4);
            // Copied at offset 52 using its own length, so a diagnostic array longer than 2048
            // bytes would overrun the 2104-byte buffer and make Array.Copy throw.
            byte[] diagData = _diagFile.GetBytes();
            if (diagData != null)
                Array.Copy(diagData, 0, data, 52, diagData.Length);

            return data;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the Av9000RecordBody wrapper and then the child elements in exactly the order
        /// WriteXml emits them, because each ReadElementString consumes the next element by name.
        /// Numbers are parsed with en-US culture so '.' decimals read the same under any thread
        /// culture. An empty wrapper returns with every property unchanged. Parse errors propagate
        /// unwrapped, and BodyVersion is not checked until GetRecordBodyBytes.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
            reader.MoveToContent();
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement("Av9000RecordBody");
            if (isEmpty) return;
            BodyVersion = ushort.Parse(reader.ReadElementString("BodyVersion"), culture);
            FirmwareVersion = float.Parse(reader.ReadElementString("FirmwareVersion"), culture);
            SerialNumber = reader.ReadElementString("SerialNumber");
            CompensatedLevel = float.Parse(reader.ReadElementString("CompensatedLevel"), culture);
            RawVelocity = float.Parse(reader.ReadElementString("RawVelocity"), culture);
            RawTemperature = float.Parse(reader.ReadElementString("RawTemperature"), culture);
            RawGain = float.Parse(reader.ReadElementString("RawGain"), culture);
            MeasurementFlag = uint.Parse(reader.ReadElementString("MeasurementFlag"), culture);
            RawLevel = float.Parse(reader.ReadElementString("RawLevel"), culture);
            BestScale = ushort.Parse(reader.ReadElementString("BestScale"), culture);
            Bins = ushort.Parse(reader.ReadElementString("Bins"), culture);
            Level = float.Parse(reader.ReadElementString("Level"), culture);
            Velocity = float.Parse(reader.ReadElementString("Velocity"), culture);
            Flow = float.Parse(reader.ReadElementString("Flow"), culture);
            XmlSerializer diffSer = new XmlSerializer(typeof(AV9000DiagnosticFile));
            _diagFile = (AV9000DiagnosticFile)diffSer.Deserialize(reader);
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the child elements; the enclosing element comes from whoever serializes this
        /// object. Element order and en-US formatting must stay in step with ReadXml.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
            writer.WriteElementString("BodyVersion", BodyVersion.ToString(culture));
            writer.WriteElementString("FirmwareVersion", FirmwareVersion.ToString(culture));
            writer.WriteElementString("SerialNumber", SerialNumber);
            writer.WriteElementString("CompensatedLevel", CompensatedLevel.ToString(culture));
            writer.WriteElementString("RawVelocity", RawVelocity.ToString(culture));
            writer.WriteElementString("RawTemperature", RawTemperature.ToString(culture));
            writer.WriteElementString("RawGain", RawGain.ToString(culture));
            writer.WriteElementString("MeasurementFlag", MeasurementFlag.ToString(culture));
            writer.WriteElementString("RawLevel", RawLevel.ToString(culture));
            writer.WriteElementString("BestScale", BestScale.ToString(culture));
            writer.WriteElementString("Bins", Bins.ToString(culture));
            writer.WriteElementString("Level", Level.ToString(culture));
            writer.WriteElementString("Velocity", Velocity.ToString(culture));
            writer.WriteElementString("Flow", Flow.ToString(culture));
            XmlSerializer diffSer = new XmlSerializer(typeof(AV9000DiagnosticFile));
            diffSer.Serialize(writer, _diagFile);
        }
    }
}
