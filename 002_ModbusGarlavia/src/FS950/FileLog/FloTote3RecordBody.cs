using System;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Modbus.Garlavia.FS950.FileLog
{
    /// <summary>
    /// The FLO-TOTE 3 file log record body
    /// </summary>
    public class FloTote3RecordBody : RecordBodyBase, IFloTote3RecordBody, IXmlSerializable
    {
        /// <summary>
        /// The Version 1 body size is 52 bytes
        /// </summary>
        private const int Version1BodySize = 52;

        /// <summary>
        /// Gets the Flo TOTE 3 record type.
        /// </summary>
        /// <value>
        /// The <see cref="FileLogRecordType"/>.
        /// </value>
        public override Enumerations.FileLogRecordType RecordType
        {
            get { return Enumerations.FileLogRecordType.FloTote; }
        }

        /// <summary>
        /// Gets the format version of the record body.
        /// </summary>
        /// <value>
        /// The version number.
        /// </value>
        public override ushort BodyVersion { get; protected set; }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <value>
        /// The version number.
        /// </value>
        public float FirmwareVersion { get; private set; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Gets the hardware version.
        /// </summary>
        /// <value>
        /// The version number.
        /// </value>
        public ushort HardwareVersion { get; private set; }

        /// <summary>
        /// Gets the calibration time.
        /// </summary>
        /// <value>
        /// The date/time.
        /// </value>
        public DateTime CalibrationTime { get; private set; }

        /// <summary>
        /// Gets the point velocity.
        /// </summary>
        /// <value>
        /// The velocity in ft/sec.
        /// </value>
        public float PointVelocity { get; private set; }

        /// <summary>
        /// Gets the raw level.
        /// </summary>
        /// <value>
        /// The level in ft.
        /// </value>
        public float RawLevel { get; private set; }

        /// <summary>
        /// Gets the conductivity.
        /// </summary>
        /// <value>
        /// The conductivity as a floating point.
        /// </value>
        public float Conductivity { get; private set; }

        /// <summary>
        /// Gets the temperature.
        /// </summary>
        /// <value>
        /// The temperature in °C.
        /// </value>
        public float Temperature { get; private set; }

        /// <summary>
        /// Gets the level.
        /// </summary>
        /// <value>
        /// The level in ft.
        /// </value>
        public float Level { get; private set; }

        /// <summary>
        /// Gets the velocity.
        /// </summary>
        /// <value>
        /// The velocity in ft/sec.
        /// </value>
        public float Velocity { get; private set; }

        /// <summary>
        /// Gets the flow.
        /// </summary>
        /// <value>
        /// The flow in the current flow units
        /// </value>
        public float Flow { get; private set; }

        /// <summary>
        /// Loads the file log record body from its byte representation.
        /// </summary>
        /// <param name="data">The raw data.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="data"/> is <see langword="null" />.</exception>
        /// <exception cref="System.InvalidOperationException">
        /// Error loading log record.  Body version not supported or is not valid.
        /// </exception>
        internal override void LoadFromBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            try
            {
                // As in the FLO-DAR body, the first two bytes choose the layout. Any
                // non-InvalidOperationException failure, including a short array, is wrapped
                // below.
                BodyVersion = BitConverter.ToUInt16(data, 0);
                switch (BodyVersion)
                {
                    case 1:
                        LoadFromBytesVersion1(data);
                        break;
                    
                    default:
                        throw new InvalidOperationException(string.Format("FLO-TOTE 3 file body version '{0}' not supported.", BodyVersion));
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                {
                    throw;
                }

                throw new InvalidOperationException("Error loading file log body.", ex);
            }
        }

        /// <summary>
        /// Gets the byte array data for the record body.
        /// </summary>
        /// <returns>Byte array representation of record body</returns>
        internal override byte[] GetRecordBodyBytes()
        {
            try
            {
                switch (BodyVersion)
                {
                    case 1:
                        return GetRecordBodyBytesVersion1();
                    
                    default:
                        throw new InvalidOperationException(string.Format("FLO-TOTE 3 file body version '{0}' not supported.", BodyVersion));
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

        /// <summary>
        /// Loads the file log record body from its byte representation.
        /// </summary>
        /// <param name="bodyData">The raw data.</param>
        private void LoadFromBytesVersion1(byte[] bodyData)
        {
            // Longer arrays are accepted, and bytes past offset 51 are ignored.
            if (bodyData.Length < Version1BodySize)
            {
                throw new ArgumentException("File log body record size incorrect.", "bodyData");
            }

            FirmwareVersion = BitConverter.ToSingle(bodyData, 2);

            // The serial number is a fixed 12-byte field at offsets 6 to 17, ending at the first
            // zero byte or after all 12 bytes.
            var sn = new StringBuilder();
            for (var i = 0; i < 12; i++)
            {
                if (bodyData[6 + i] == (byte)0)
                {
                    break;
                }

                sn.Append(Convert.ToChar(bodyData[6 + i]));
            }

            SerialNumber = sn.ToString();

            HardwareVersion = BitConverter.ToUInt16(bodyData, 18);

            // The seconds value is unsigned 32-bit and is converted through Y2KTime. Writing
            // converts it back the same way at offset 20.
            CalibrationTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(bodyData, 20));
            
            PointVelocity = BitConverter.ToSingle(bodyData, 24);

            RawLevel = BitConverter.ToSingle(bodyData, 28);
            Conductivity = BitConverter.ToSingle(bodyData, 32);
            Temperature = BitConverter.ToSingle(bodyData, 36);
            Level = BitConverter.ToSingle(bodyData, 40);
            Velocity = BitConverter.ToSingle(bodyData, 44);
            // Flow at offset 48 ends at byte 51, which is why the body is 52 bytes.
            Flow = BitConverter.ToSingle(bodyData, 48);
        }

        /// <summary>
        /// Gets the byte array data for the record body.
        /// </summary>
        /// <returns>Byte array representation of record body</returns>
        private byte[] GetRecordBodyBytesVersion1()
        {
            // Unlike the FLO-DAR body, this body does not require a 12-character serial. Shorter
            // serials are zero-padded.
            var dataBytes = new byte[Version1BodySize];
            // The cast to ushort makes GetBytes return exactly the two version bytes.
            Array.Copy(BitConverter.GetBytes((ushort)1), 0, dataBytes, 0, 2);
            Array.Copy(BitConverter.GetBytes(FirmwareVersion), 0, dataBytes, 2, 4);

            // A null SerialNumber throws NullReferenceException here, and the caller wraps it as
            // InvalidOperationException.
            var sn = SerialNumber.ToCharArray();
            for (var i = 0; i < 12; i++)
            {
                if (i < sn.Length)
                {
                    // Characters past the 12th are dropped silently, and characters above 255 make
                    // Convert.ToByte throw.
                    dataBytes[6 + i] = Convert.ToByte(sn[i]);
                }
                else
                {
                    dataBytes[6 + i] = (byte)0;
                }
            }

            Array.Copy(BitConverter.GetBytes(HardwareVersion), 0, dataBytes, 18, 2);
            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(CalibrationTime)), 0, dataBytes, 20, 4);
            Array.Copy(BitConverter.GetBytes(PointVelocity), 0, dataBytes, 24, 4);
            Array.Copy(BitConverter.GetBytes(RawLevel), 0, dataBytes, 28, 4);
            Array.Copy(BitConverter.GetBytes(Conductivity), 0, dataBytes, 32, 4);
            Array.Copy(BitConverter.GetBytes(Temperature), 0, dataBytes, 36, 4);
            Array.Copy(BitConverter.GetBytes(Level), 0, dataBytes, 40, 4);
            Array.Copy(BitConverter.GetBytes(Velocity), 0, dataBytes, 44, 4);
            Array.Copy(BitConverter.GetBytes(Flow), 0, dataBytes, 48, 4);

            return dataBytes;
        }

        /// <summary>
        /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you should return null (Nothing in Visual Basic) from this method, and instead, if specifying a custom schema is required, apply the <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute"/> to the class.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema"/> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/> method.
        /// </returns>
        public XmlSchema GetSchema()
        {
            return null;
        }
        
        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader)
        {
            var ci = CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent(); // Namespace might get drop
            var isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement("FloTote3RecordBody"); // Move to the next element
            if (isEmptyElement)
            {
                return;
            }

            // The XML element names differ from the property names, for example BodyFormatVersion
            // and CalibrationDate. These names must match WriteXml exactly, and the elements must
            // keep this order.
            BodyVersion = ushort.Parse(reader.ReadElementString("BodyFormatVersion"), ci);
            FirmwareVersion = float.Parse(reader.ReadElementString("FirmwareVersion"), ci);
            SerialNumber = reader.ReadElementString("SerialNumber");
            HardwareVersion = ushort.Parse(reader.ReadElementString("HardwareVersion"), ci);
            // Fractional seconds and DateTime kind are not kept through the XML form.
            CalibrationTime = DateTime.ParseExact(reader.ReadElementString("CalibrationDate"), "MM-dd-yyyy HH:mm:ss", ci);
            PointVelocity = float.Parse(reader.ReadElementString("PointVelocity"), ci);
            RawLevel = float.Parse(reader.ReadElementString("RawLevel"), ci);
            Conductivity = float.Parse(reader.ReadElementString("Conductivity"), ci);
            Temperature = float.Parse(reader.ReadElementString("Temperature"), ci);
            Level = float.Parse(reader.ReadElementString("Level"), ci);
            Velocity = float.Parse(reader.ReadElementString("Velocity"), ci);
            Flow = float.Parse(reader.ReadElementString("Flow"), ci);

            reader.ReadEndElement(); // Move next
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        public void WriteXml(XmlWriter writer)
        {
            var ci = CultureInfo.GetCultureInfo("en-US");

            writer.WriteElementString("BodyFormatVersion", BodyVersion.ToString(ci));
            writer.WriteElementString("FirmwareVersion", FirmwareVersion.ToString(ci));
            writer.WriteElementString("SerialNumber", SerialNumber);
            writer.WriteElementString("HardwareVersion", HardwareVersion.ToString(ci));
            writer.WriteElementString("CalibrationDate", CalibrationTime.ToString("MM-dd-yyyy HH:mm:ss", ci));
            writer.WriteElementString("PointVelocity", PointVelocity.ToString(ci));
            writer.WriteElementString("RawLevel", RawLevel.ToString(ci));
            writer.WriteElementString("Conductivity", Conductivity.ToString(ci));
            writer.WriteElementString("Temperature", Temperature.ToString(ci));
            writer.WriteElementString("Level", Level.ToString(ci));
            writer.WriteElementString("Velocity", Velocity.ToString(ci));
            writer.WriteElementString("Flow", Flow.ToString(ci));
        }
    }
}
