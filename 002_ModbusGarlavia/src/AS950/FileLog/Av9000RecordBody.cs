/*
 * Holds one AV9000 record body from the file log and converts it between a fixed binary layout and
 * XML. LoadFromBytes reads the version word at offset 0 and passes version 1 data to a parser that
 * fills the measurement properties from fixed offsets and hands the trailing 2048-byte block to
 * the diagnostic file; GetRecordBodyBytes reverses this, again choosing the layout by BodyVersion.
 * ReadXml and WriteXml carry the same fields as en-US element strings in one fixed order, followed
 * by the serialized diagnostic file. Binary loads clear and refill the shared diagnostic object,
 * while ReadXml replaces it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Modbus.Garlavia.AV9000.Diagnostics;

namespace Modbus.Garlavia.AS950.FileLog
{
    public class Av9000RecordBody : RecordBodyBase, IAv9000RecordBody, IXmlSerializable
    {
        /// <summary>
        /// The fields end at offset 52 and the diagnostic block fills the next 2048 bytes, so
        /// offsets 2100 to 2103 are neither read nor written here and stay zero on save.
        /// </summary>
        private const int Version1BodySize = 2104;
        private const int Version1DiagSize = 2048;

        /// <summary>
        /// Created up front so DiagFile and the binary paths have an object to clear and fill
        /// before any load; ReadXml swaps in a newly deserialized instance.
        /// </summary>
        private AV9000DiagnosticFile _diagFile = new AV9000DiagnosticFile();

        #region · RecordBodyBase ·

        /// <summary>
        /// FileLogRecord uses this value to pick this class when loading and copies it into the
        /// record header byte when saving.
        /// </summary>
        public override Enumerations.FileLogRecordType RecordType
        {
            get { return Enumerations.FileLogRecordType.Av9000; }
        }

        /// <summary>
        /// GetRecordBodyBytes dispatches on this value, so a new instance, still at the default 0,
        /// cannot be saved until a load sets it.
        /// </summary>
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

        internal override void LoadFromBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            try
            {
                // Clearing first means a failed load does not leave diagnostic data from an
                // earlier record behind.
                _diagFile.Clear();

                // BitConverter reads in the machine's byte order; a buffer shorter than 2 bytes
                // throws here and is wrapped below.
                BodyVersion = BitConverter.ToUInt16(data, 0);

                switch (BodyVersion)
                {
                    case 1:
                        LoadFromBytesVersion1(data);
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("AV9000 file body version '{0}' not supported.",
                            BodyVersion));
                }
            }
            catch (Exception ex)
            {
                // The unsupported-version message reaches the caller unchanged; other errors, such
                // as a short buffer or a diagnostic load failure, are wrapped with the original as
                // inner exception.
                if (ex is InvalidOperationException)
                {
                    throw;
                }
                throw new InvalidOperationException("Error loading file log body.", ex);
            }
        }

        internal override byte[] GetRecordBodyBytes()
        {
            try
            {
                switch (BodyVersion)
                {
                    case 1:
                        return GetRecordBodyBytesVersion1();

                    default:
                        throw new InvalidOperationException(string.Format("AV9000 file body version '{0}' not supported.",
                            BodyVersion));
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                {
                    throw;
                }
                throw new InvalidOperationException("Error getting file log body data.", ex);
            }
        }

        private void LoadFromBytesVersion1(byte[] bodyData)
        {
            // Longer buffers are accepted and their extra bytes ignored.
            if (bodyData.Length < Version1BodySize)
            {
                throw new ArgumentException("File log body record size incorrect.", "bodyData");
            }

            _diagFile.Clear();

            FirmwareVersion = BitConverter.ToSingle(bodyData, 2);
            // Six raw bytes become twelve uppercase hex digits, e.g. 12 34 56 78 9A BC gives
            // "123456789ABC", the form GetRecordBodyBytesVersion1 parses back.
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

            var diagData = new byte[Version1DiagSize];
            // The block is copied out so LoadStream sees a stream of exactly 2048 bytes rather
            // than the whole body.
            Buffer.BlockCopy(bodyData, 52, diagData, 0, Version1DiagSize);
            using (Stream stream = new MemoryStream(diagData))
            {
                _diagFile.LoadStream(stream);
            }
        }

        private byte[] GetRecordBodyBytesVersion1()
        {
            // A serial that is not twelve characters cannot fill the six serial bytes; a non-hex
            // pair makes byte.Parse throw, which GetRecordBodyBytes wraps.
            if (SerialNumber.Length != 12)
            {
                throw new InvalidOperationException("Invalid SerialNumber.");
            }

            var data = new byte[Version1BodySize];

            // Written as a literal 1; this method is only reached when BodyVersion is 1.
            Array.Copy(BitConverter.GetBytes((ushort)1), 0, data, 0, 2);
            Array.Copy(BitConverter.GetBytes(FirmwareVersion), 0, data, 2, 4);
            for (var i = 0; i < 6; i++)
            {
                // Example: for "123456789ABC", i = 2 takes Substring(4, 2) = "56" and stores 0x56
                // at data[8].
                data[6 + i] = byte.Parse(SerialNumber.Substring(i * 2, 2), NumberStyles.HexNumber);
            }

            Array.Copy(BitConverter.GetBytes(CompensatedLevel), 0, data, 12, 4);
            Array.Copy(BitConverter.GetBytes(RawVelocity), 0, data, 16, 4);
            Array.Copy(BitConverter.GetBytes(RawTemperature), 0, data, 20, 4);
            Array.Copy(BitConverter.GetBytes(RawGain), 0, data, 24, 4);

            Array.Copy(BitConverter.GetBytes(MeasurementFlag), 0, data, 28, 4);
            Array.Copy(BitConverter.GetBytes(RawLevel), 0, data, 32, 4);
            Array.Copy(BitConverter.GetBytes(BestScale), 0, data, 36, 2);
            Array.Copy(BitConverter.GetBytes(Bins), 0, data, 38, 2);
            Array.Copy(BitConverter.GetBytes(Level), 0, data, 40, 4);
            Array.Copy(BitConverter.GetBytes(Velocity), 0, data, 44, 4);
            Array.Copy(BitConverter.GetBytes(Flow), 0, data, 48, 4);

            byte[] diagData = _diagFile.GetBytes();
            // A null result leaves the diagnostic region zero; a shorter block leaves trailing
            // zeros, and one longer than the 2052 bytes after offset 52 makes Array.Copy throw.
            if (diagData != null)
            {
                Array.Copy(diagData, 0, data, 52, diagData.Length);
            }

            return data;
        }

        #endregion · RecordBodyBase ·

        #region · IXmlSerializable ·

        public XmlSchema GetSchema()
        {
            return (null);
        }

        public void ReadXml(XmlReader reader)
        {
            // A fixed culture keeps '.' as the decimal separator on any machine, matching
            // WriteXml.
            CultureInfo ci = CultureInfo.GetCultureInfo("en-US");

            // ReadElementString consumes elements strictly in the order WriteXml writes them, so a
            // missing or reordered element throws.
            reader.MoveToContent();

            BodyVersion = ushort.Parse(reader.ReadElementString("BodyVersion"), ci);
            FirmwareVersion = float.Parse(reader.ReadElementString("FirmwareVersion"), ci);
            SerialNumber = reader.ReadElementString("SerialNumber");
            CompensatedLevel = float.Parse(reader.ReadElementString("CompensatedLevel"), ci);
            RawVelocity = float.Parse(reader.ReadElementString("RawVelocity"), ci);
            RawTemperature = float.Parse(reader.ReadElementString("RawTemperature"), ci);
            RawGain = float.Parse(reader.ReadElementString("RawGain"), ci);
            MeasurementFlag = uint.Parse(reader.ReadElementString("MeasurementFlag"), ci);
            RawLevel = float.Parse(reader.ReadElementString("RawLevel"), ci);
            BestScale = ushort.Parse(reader.ReadElementString("BestScale"), ci);
            Bins = ushort.Parse(reader.ReadElementString("Bins"), ci);
            Level = float.Parse(reader.ReadElementString("Level"), ci);
            Velocity = float.Parse(reader.ReadElementString("Velocity"), ci);
            Flow = float.Parse(reader.ReadElementString("Flow"), ci);

            // The diagnostic file is read from the reader's position just after Flow and replaces
            // the existing instance instead of being cleared and refilled.
            var serializer = new XmlSerializer(typeof (AV9000DiagnosticFile));
            _diagFile = (AV9000DiagnosticFile) serializer.Deserialize(reader);
        }

        public void WriteXml(XmlWriter writer)
        {
            CultureInfo ci = CultureInfo.GetCultureInfo("en-US");

            // Element order here is the contract ReadXml depends on; adding a field means
            // inserting it at the same point in both methods.
            writer.WriteElementString("BodyVersion", BodyVersion.ToString(ci));
            writer.WriteElementString("FirmwareVersion", FirmwareVersion.ToString(ci));
            writer.WriteElementString("SerialNumber", SerialNumber);
            writer.WriteElementString("CompensatedLevel", CompensatedLevel.ToString(ci));
            writer.WriteElementString("RawVelocity", RawVelocity.ToString(ci));
            writer.WriteElementString("RawTemperature", RawTemperature.ToString(ci));
            writer.WriteElementString("RawGain", RawGain.ToString(ci));
            writer.WriteElementString("MeasurementFlag", MeasurementFlag.ToString(ci));
            writer.WriteElementString("RawLevel", RawLevel.ToString(ci));
            writer.WriteElementString("BestScale", BestScale.ToString(ci));
            writer.WriteElementString("Bins", Bins.ToString(ci));
            writer.WriteElementString("Level", Level.ToString(ci));
            writer.WriteElementString("Velocity", Velocity.ToString(ci));
            writer.WriteElementString("Flow", Flow.ToString(ci));

            // The diagnostic file is written as a nested element after Flow, where ReadXml expects
            // it.
            var serializer = new XmlSerializer(typeof (AV9000DiagnosticFile));
            serializer.Serialize(writer, _diagFile);
        }

        #endregion · IXmlSerializable ·
    }
}
