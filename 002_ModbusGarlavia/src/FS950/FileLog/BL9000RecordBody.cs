/*
 * Converts a BL9000 file-log record body between a versioned 58-byte binary layout and XML.
 * LoadFromBytes reads the leading ushort version and, for version 1, decodes fixed offsets into
 * the properties. GetRecordBodyBytes writes them back into a zero-filled buffer of the same size.
 * ReadXml and WriteXml exchange the values as child elements in a fixed order that differs from
 * the binary order, starting with SerialNumber.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.FileLog
{
    public class BL9000RecordBody : RecordBodyBase, IBl9000RecordBody, IXmlSerializable
    {
        /// <summary>
        /// Version 1 offsets are: version 0–1, InstrumentID 2, firmware 3 and serial 6–11. Then
        /// SensorType 12–13, LevelADCCount 18–21, gain 22–29 and offset 30–37. Then
        /// UncalibratedLevel 38–41, TankPressureADCCount 42–45, calibration seconds 46–49, Level
        /// 50–53 and Flow 54–57, ending at 58.
        /// </summary>
        private const int Version1BodySize = 58;

        public override FileLogRecordType RecordType
        {
            get { return FileLogRecordType.Bl9000; }
        }

        public override ushort BodyVersion { get; protected set; }

        public byte ApplicationFirmwareVersion { get; private set; }
        public byte InstrumentID { get; private set; }
        public string SerialNumber { get; private set; }
        public float Level { get; private set; }
        public float Flow { get; private set; }
        public ushort LowPressure { get; private set; }
        public ushort PluggedBubbler { get; private set; }
        public ushort SensorType { get; private set; }
        public float BubblerVelocity { get; private set; }
        public ushort BubblerUseVelocity { get; private set; }
        public uint LevelADCCount { get; private set; }
        public double BubblerLevelGain { get; private set; }
        public double BubblerLevelOffset { get; private set; }
        public float UncalibratedLevel { get; private set; }
        public uint TankPressureADCCount { get; private set; }
        public DateTime LastCalibrationTime { get; private set; }

        /// <summary>
        /// InstrumentIDInvalidOperationException passes through unchanged. Any other exception,
        /// including the short-buffer ArgumentException, is wrapped with the original as inner
        /// exception.
        /// </summary>
        internal override void LoadFromBytes(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            try
            {
                BodyVersion = BitConverter.ToUInt16(data, 0);

                switch (BodyVersion)
                {
                    case 1:
                        LoadFromBytesVersion1(data);
                        break;
                    default:
                        throw new InvalidOperationException(string.Format("Bl9000 file body version '{0}' not supported.", BodyVersion));
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                    throw;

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
                        throw new InvalidOperationException(string.Format("Bl9000 file body version '{0}' not supported.", BodyVersion));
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
            // Only a minimum length is enforced, so bytes beyond 58 are ignored. Bytes 4–5 and
            // 14–17 are not read into any property.
            if (bodyData.Length < Version1BodySize)
                throw new ArgumentException("Bl9000 body record size incorrect.", "bodyData");

            InstrumentID = bodyData[2];
            ApplicationFirmwareVersion = bodyData[3];
            // Six raw bytes become 12 uppercase hex digits once the dashes from
            // BitConverter.ToString are removed. For example, bytes 01 AB give "01AB".
            SerialNumber = BitConverter.ToString(bodyData, 6, 6).Replace("-", string.Empty);
            SensorType = BitConverter.ToUInt16(bodyData, 12);
            LevelADCCount = BitConverter.ToUInt32(bodyData, 18);
            BubblerLevelGain = BitConverter.ToDouble(bodyData, 22);
            BubblerLevelOffset = BitConverter.ToDouble(bodyData, 30);
            UncalibratedLevel = BitConverter.ToSingle(bodyData, 38);
            TankPressureADCCount = BitConverter.ToUInt32(bodyData, 42);
            // The calibration time is stored as an unsigned 32-bit seconds count that Y2KTime
            // converts to a DateTime. The write path converts it back with SecondsFromTime.
            LastCalibrationTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(bodyData, 46));
            Level = BitConverter.ToSingle(bodyData, 50);
            Flow = BitConverter.ToSingle(bodyData, 54);
        }

        private byte[] GetRecordBodyBytesVersion1()
        {
            // Exactly 12 characters are needed for the six hex pairs parsed below. A null serial
            // throws NullReferenceException, which GetRecordBodyBytes wraps.
            if (SerialNumber.Length != 12)
                throw new InvalidOperationException("Invalid SerialNumber.");

            // Starts zero-filled, so bytes that no field writes, such as 4–5 and 14–17, go out as
            // zero.
            byte[] data = new byte[Version1BodySize];

            Array.Copy(BitConverter.GetBytes((ushort)1), 0, data, 0, 2);
            // GetBytes yields two bytes, but only the first is copied into the single-byte slot.
            // On a little-endian machine that is the low byte, which holds the whole byte value.
            Array.Copy(BitConverter.GetBytes((short)InstrumentID), 0, data, 2, 1);
            Array.Copy(BitConverter.GetBytes((short)ApplicationFirmwareVersion), 0, data, 3, 1);
            for (int i = 0; i < 6; i++)
            {
                // Characters 2i and 2i+1 are parsed as one hex byte into offset 6+i. A non-hex
                // pair throws FormatException.
                data[6 + i] = byte.Parse(SerialNumber.Substring((i * 2), 2), NumberStyles.HexNumber);
            }
            Array.Copy(BitConverter.GetBytes(SensorType), 0, data, 12, 1);
            Array.Copy(BitConverter.GetBytes(LevelADCCount), 0, data, 18, 4);
            Array.Copy(BitConverter.GetBytes(BubblerLevelGain), 0, data, 22, 8);
            Array.Copy(BitConverter.GetBytes(BubblerLevelOffset), 0, data, 30, 8);
            Array.Copy(BitConverter.GetBytes(UncalibratedLevel), 0, data, 38, 4);
            Array.Copy(BitConverter.GetBytes(TankPressureADCCount), 0, data, 42, 4);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(LastCalibrationTime)), 0, data, 46, 4);
            Array.Copy(BitConverter.GetBytes(Level), 0, data, 50, 4);
            Array.Copy(BitConverter.GetBytes(Flow), 0, data, 54, 4);

            return data;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the BL9000RecordBody wrapper, then the child elements strictly in WriteXml's
        /// order, because ReadElementString consumes the next element by name. An empty wrapper
        /// returns with all properties unchanged. Numbers use en-US culture so decimals parse alike
        /// on any machine. Every failure, including a missing or out-of-order element, is rethrown
        /// as InvalidOperationException with the original inside.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            try
            {
                CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
                reader.MoveToContent();

                bool isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement("BL9000RecordBody");
                if (isEmpty) return;

                SerialNumber = reader.ReadElementString("SerialNumber");
                BodyVersion = ushort.Parse(reader.ReadElementString("BodyVersion"), culture);
                ApplicationFirmwareVersion = byte.Parse(reader.ReadElementString("ApplicationFirmwareVersion"), culture);
                InstrumentID = byte.Parse(reader.ReadElementString("InstrumentID"), culture);
                Level = float.Parse(reader.ReadElementString("Level"), culture);
                SensorType = ushort.Parse(reader.ReadElementString("SensorType"), culture);
                LevelADCCount = uint.Parse(reader.ReadElementString("LevelADCCount"), culture);
                BubblerLevelGain = float.Parse(reader.ReadElementString("BubblerLevelGain"), culture);
                BubblerLevelOffset = float.Parse(reader.ReadElementString("BubblerLevelOffset"), culture);
                UncalibratedLevel = float.Parse(reader.ReadElementString("UncalibratedLevel"), culture);
                TankPressureADCCount = uint.Parse(reader.ReadElementString("TankPressureADCCount"), culture);
                // The text must match MM-dd-yyyy HH:mm:ss exactly, the pattern WriteXml uses, so
                // fractional seconds are not carried.
                LastCalibrationTime = DateTime.ParseExact(reader.ReadElementString("LastCalibrationTime"), "MM-dd-yyyy HH:mm:ss", culture);
                Flow = float.Parse(reader.ReadElementString("Flow"), culture);
                reader.ReadEndElement();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error reading file log body XML.", ex);
            }
        }

        /// <summary>
        /// Writes only the child elements; the enclosing element comes from the caller. Element
        /// order and formats must stay in step with ReadXml.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");

            writer.WriteElementString("SerialNumber", SerialNumber);
            writer.WriteElementString("BodyVersion", BodyVersion.ToString(culture));
            writer.WriteElementString("ApplicationFirmwareVersion", ApplicationFirmwareVersion.ToString(culture));
            writer.WriteElementString("InstrumentID", InstrumentID.ToString(culture));
            writer.WriteElementString("Level", Level.ToString(culture));
            writer.WriteElementString("SensorType", SensorType.ToString(culture));
            writer.WriteElementString("LevelADCCount", LevelADCCount.ToString(culture));
            writer.WriteElementString("BubblerLevelGain", BubblerLevelGain.ToString(culture));
            writer.WriteElementString("BubblerLevelOffset", BubblerLevelOffset.ToString(culture));
            writer.WriteElementString("UncalibratedLevel", UncalibratedLevel.ToString(culture));
            writer.WriteElementString("TankPressureADCCount", TankPressureADCCount.ToString(culture));
            writer.WriteElementString("LastCalibrationTime", LastCalibrationTime.ToString("MM-dd-yyyy HH:mm:ss", culture));
            writer.WriteElementString("Flow", Flow.ToString(culture));
        }
    }
}
