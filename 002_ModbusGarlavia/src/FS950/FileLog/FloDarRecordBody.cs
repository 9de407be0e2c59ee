using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Modbus.Garlavia.FS950.FileLog
{
    /// <summary>
    /// The FLO-DAR file log record body
    /// </summary>
    public class FloDarRecordBody : RecordBodyBase, IFloDarRecordBody, IRecordBodyBase, IXmlSerializable
    {
        /// <summary>
        /// The Version 1 body size is 2124 bytes
        /// </summary>
        private const int Version1BodySize = 2124;

        /// <summary>
        /// The version 1 FFT data count is 1026.
        /// </summary>
        private const int Version1FftDataCount = 1026;

        /// <summary>
        /// Gets the FLO-DAR record type.
        /// </summary>
        /// <value>
        /// The <see cref="FileLogRecordType"/>.
        /// </value>
        public override Enumerations.FileLogRecordType RecordType
        {
            get { return Enumerations.FileLogRecordType.FloDar; }
        }

        /// <summary>
        /// Gets the format version of the record body.
        /// </summary>
        /// <value>
        /// The version number.
        /// </value>
        public override ushort BodyVersion { get; protected set; }

        /// <summary>
        /// Gets the Boot firmware version.
        /// </summary>
        /// <value>
        /// The version number.
        /// </value>
        public float BootFirmwareVersion { get; private set; }

        /// <summary>
        /// Gets the application firmware version.
        /// </summary>
        /// <value>
        /// The version number.
        /// </value>
        public float ApplicationFirmwareVersion { get; private set; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Gets the calibration time.
        /// </summary>
        /// <value>
        /// The date/time.
        /// </value>
        public DateTime CalibrationTime { get; private set; }

        /// <summary>
        /// Gets the surface velocity.
        /// </summary>
        /// <value>
        /// The velocity in ft/sec.
        /// </value>
        public float SurfaceVelocity { get; private set; }

        /// <summary>
        /// Gets or sets the distance measured.
        /// </summary>
        /// <value>
        /// The distance in ft.
        /// </value>
        public float Distance { get; set; }

        /// <summary>
        /// Gets or sets the minimum distance measured.
        /// </summary>
        /// <value>
        /// The distance in ft.
        /// </value>
        public float MinimumDistance { get; set; }

        /// <summary>
        /// Gets or sets the maximum distance measured.
        /// </summary>
        /// <value>
        /// The distance in ft.
        /// </value>
        public float MaximumDistance { get; set; }

        /// <summary>
        /// Gets the number of distance readings measured.
        /// </summary>
        /// <value>
        /// The number of readings.
        /// </value>
        public ushort NumberOfDistanceReadings { get; private set; }

        /// <summary>
        /// Gets the temperature.
        /// </summary>
        /// <value>
        /// The temperature in °C.
        /// </value>
        public float Temperature { get; private set; }

        /// <summary>
        /// Gets the surcharge level.
        /// </summary>
        /// <value>
        /// The level in ft.
        /// </value>
        public float SurchargeLevel { get; private set; }

        /// <summary>
        /// Gets the PMR.
        /// </summary>
        /// <value>
        /// The PMR value in %.
        /// </value>
        public float Pmr { get; private set; }

        /// <summary>
        /// Gets the NOS.
        /// </summary>
        /// <value>
        /// The NOS value in %.
        /// </value>
        public float Nos { get; private set; }

        /// <summary>
        /// Gets the level.
        /// </summary>
        /// <value>
        /// The level in ft.
        /// </value>
        public float Level { get; private set; }

        /// <summary>
        /// Gets or sets the velocity.
        /// </summary>
        /// <value>
        /// The velocity in ft/sec.
        /// </value>
        public float Velocity { get; set; }

        /// <summary>
        /// Gets the flow.
        /// </summary>
        /// <value>
        /// The flow in the current flow units
        /// </value>
        public float Flow { get; private set; }

        /// <summary>
        /// Holds the 1026 FFT Data words from the record.
        /// </summary>
        // ReSharper disable FieldCanBeMadeReadOnly.Local
        private readonly List<ushort> _fftData = new List<ushort>();
        // ReSharper restore FieldCanBeMadeReadOnly.Local

        /// <summary>
        /// Gets the array of FFT Data
        /// </summary>
        /// <value>
        /// The fft data.
        /// </value>
        public IList<ushort> FftData
        {
            get { return _fftData.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the FFT low index.
        /// </summary>
        /// <value>
        /// The 16 bit FFT low index.
        /// </value>
        public ushort FFTLowIndex
        {
            get
            {
                // With two words or fewer there is no spectrum behind the indices, so 0 is
                // returned. This also covers an empty list before any load.
                if (_fftData.Count <= 2)
                {
                    return 0;
                }

                // The first two FFT words are the low and high indices, so the spectrum proper is
                // the remaining 1024 words.
                return _fftData[0];
            }
        }

        /// <summary>
        /// Gets the FFT high index.
        /// </summary>
        /// <value>
        /// The 16 bit FFT high index.
        /// </value>
        public ushort FFTHighIndex
        {
            get
            {
                if (_fftData.Count <= 2)
                {
                    return 0;
                }

                return _fftData[1];
            }
        }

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
                // Clearing first means a reload never appends a second set of 1026 words to those
                // from an earlier load or ReadXml call.
                _fftData.Clear();

                // The first two bytes of every body hold the format version, so they are read
                // before any layout is chosen. A null array is rejected above, while an array
                // shorter than two bytes throws ArgumentException here and is wrapped below.
                BodyVersion = BitConverter.ToUInt16(data, 0);
                switch (BodyVersion)
                {
                    case 1:
                        LoadFromBytesVersion1(data);
                        break;

                    default:
                        throw new InvalidOperationException(string.Format("FLO-DAR file body version '{0}' not supported.", BodyVersion));
                }
            }
            catch (Exception ex)
            {
                // InvalidOperationException, including the unsupported-version error, passes
                // through unchanged. Any other failure, such as the short-body ArgumentException,
                // is wrapped so callers only ever see InvalidOperationException.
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
                        throw new InvalidOperationException(string.Format("FLO-DAR file body version '{0}' not supported.", BodyVersion));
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
            // Longer arrays are accepted, and bytes past offset 2123 are ignored.
            if (bodyData.Length < Version1BodySize)
            {
                throw new ArgumentException("File log body record size incorrect.", "bodyData");
            }

            BootFirmwareVersion = BitConverter.ToSingle(bodyData, 2);
            ApplicationFirmwareVersion = BitConverter.ToSingle(bodyData, 6);

            // The serial number is a fixed 12-byte field at offsets 10 to 21. It stops at the
            // first zero byte, so a full 12-character serial has no terminator.
            var sn = new StringBuilder();
            for (var i = 0; i < 12; i++)
            {
                if (bodyData[10 + i] == (byte)0)
                {
                    break;
                }

                sn.Append(Convert.ToChar(bodyData[10 + i]));
            }

            SerialNumber = sn.ToString();

            // The calibration time is stored as an unsigned 32-bit count of seconds and is
            // converted by Y2KTime.
            CalibrationTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(bodyData, 22));

            SurfaceVelocity = BitConverter.ToSingle(bodyData, 26);

            Distance = BitConverter.ToSingle(bodyData, 30);
            MinimumDistance = BitConverter.ToSingle(bodyData, 34);
            MaximumDistance = BitConverter.ToSingle(bodyData, 38);

            NumberOfDistanceReadings = BitConverter.ToUInt16(bodyData, 42);

            Temperature = BitConverter.ToSingle(bodyData, 44);
            SurchargeLevel = BitConverter.ToSingle(bodyData, 48);
            Pmr = BitConverter.ToSingle(bodyData, 52);
            Nos = BitConverter.ToSingle(bodyData, 56);
            Level = BitConverter.ToSingle(bodyData, 60);
            Velocity = BitConverter.ToSingle(bodyData, 64);
            Flow = BitConverter.ToSingle(bodyData, 68);

            // The 1026 words fill offsets 72 to 2123, which is 72 + 1026 * 2 = 2124, the full body
            // size.
            var i1 = 0;
            var i2 = 72;
            while (i1++ < Version1FftDataCount)
            {
                _fftData.Add(BitConverter.ToUInt16(bodyData, i2));
                i2 += 2;
            }
        }

        /// <summary>
        /// Gets the byte array data for the record body.
        /// </summary>
        /// <returns>Byte array representation of record body</returns>
        private byte[] GetRecordBodyBytesVersion1()
        {
            // Writing requires exactly 12 characters, although loading produces shorter serials
            // when a zero byte ends the field. A record loaded with a short serial therefore
            // cannot be written back.
            if (SerialNumber.Length != 12)
            {
                throw new InvalidOperationException("Invalid SerialNumber.");
            }

            // The count must be exactly 1026, or the block copy below would leave the tail of the
            // body zeroed or would overrun it.
            if (_fftData.Count != Version1FftDataCount)
            {
                throw new InvalidOperationException("Invalid FFT data.");
            }

            var dataBytes = new byte[Version1BodySize];
            // GetBytes(1) gives four bytes for an int, and only the low two are copied. On a
            // little-endian machine these hold the version value 1.
            Array.Copy(BitConverter.GetBytes(1), 0, dataBytes, 0, 2);
            Array.Copy(BitConverter.GetBytes(BootFirmwareVersion), 0, dataBytes, 2, 4);
            Array.Copy(BitConverter.GetBytes(ApplicationFirmwareVersion), 0, dataBytes, 6, 4);

            var sn = SerialNumber.ToCharArray();
            for (var i = 0; i < 12; i++)
            {
                if (i < sn.Length)
                {
                    // Convert.ToByte throws OverflowException for characters above 255. That
                    // exception is wrapped as InvalidOperationException by the caller.
                    dataBytes[10 + i] = Convert.ToByte(sn[i]);
                }
                else
                {
                    dataBytes[10 + i] = (byte)0;
                }
            }

            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(CalibrationTime)), 0, dataBytes, 22, 4);
            Array.Copy(BitConverter.GetBytes(SurfaceVelocity), 0, dataBytes, 26, 4);

            Array.Copy(BitConverter.GetBytes(Distance), 0, dataBytes, 30, 4);
            Array.Copy(BitConverter.GetBytes(MinimumDistance), 0, dataBytes, 34, 4);
            Array.Copy(BitConverter.GetBytes(MaximumDistance), 0, dataBytes, 38, 4);

            Array.Copy(BitConverter.GetBytes(NumberOfDistanceReadings), 0, dataBytes, 42, 2);

            Array.Copy(BitConverter.GetBytes(Temperature), 0, dataBytes, 44, 4);
            Array.Copy(BitConverter.GetBytes(SurchargeLevel), 0, dataBytes, 48, 4);
            Array.Copy(BitConverter.GetBytes(Pmr), 0, dataBytes, 52, 4);
            Array.Copy(BitConverter.GetBytes(Nos), 0, dataBytes, 56, 4);
            Array.Copy(BitConverter.GetBytes(Level), 0, dataBytes, 60, 4);
            Array.Copy(BitConverter.GetBytes(Velocity), 0, dataBytes, 64, 4);
            Array.Copy(BitConverter.GetBytes(Flow), 0, dataBytes, 68, 4);

            // BlockCopy copies the raw ushort bytes in machine byte order, which matches how
            // BitConverter.ToUInt16 reads them back.
            Buffer.BlockCopy(_fftData.ToArray(), 0, dataBytes, 72, 1026 * 2);

            return dataBytes;
        }

        /// <summary>
        /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you should return null (Nothing in Visual Basic) from this method, and instead, if specifying a custom schema is required, apply the <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute"/> to the class.
        /// "GetSchema method returns null reference (Nothing in Visual Basic) if return type is IXmlSerializable"
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema"/> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/> method.
        /// </returns>
        public XmlSchema GetSchema()
        {
            return null; // This is required.
        }
        
        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader)
        {
            // A fixed en-US culture keeps decimal points and date formats the same whatever the
            // thread culture, so the files stay readable across machines.
            var ci = CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent(); // Namespace might get drop
            var isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement("FloDarRecordBody"); // Move to the next element
            if (isEmptyElement)
            {
                return;
            }

            // Elements must appear in exactly this order, because ReadElementString throws on any
            // other name.
            BodyVersion = ushort.Parse(reader.ReadElementString("BodyVersion"), ci);
            BootFirmwareVersion = float.Parse(reader.ReadElementString("BootFirmwareVersion"), ci);
            ApplicationFirmwareVersion = float.Parse(reader.ReadElementString("ApplicationFirmwareVersion"), ci);
            SerialNumber = reader.ReadElementString("SerialNumber");
            // The format carries no fractional seconds and no time kind, so both are lost on a
            // round trip through XML.
            CalibrationTime = DateTime.ParseExact(reader.ReadElementString("CalibrationTime"), "MM-dd-yyyy HH:mm:ss", ci);
            SurfaceVelocity = float.Parse(reader.ReadElementString("SurfaceVelocity"), ci);
            Distance = float.Parse(reader.ReadElementString("Distance"), ci);
            MinimumDistance = float.Parse(reader.ReadElementString("MinimumDistance"), ci);
            MaximumDistance = float.Parse(reader.ReadElementString("MaximumDistance"), ci);
            NumberOfDistanceReadings = ushort.Parse(reader.ReadElementString("NumberOfDistanceReadings"), ci);
            Temperature = float.Parse(reader.ReadElementString("Temperature"), ci);
            SurchargeLevel = float.Parse(reader.ReadElementString("SurchargeLevel"), ci);
            Pmr = float.Parse(reader.ReadElementString("PMR"), ci);
            Nos = float.Parse(reader.ReadElementString("NOS"), ci);
            Level = float.Parse(reader.ReadElementString("Level"), ci);
            Velocity = float.Parse(reader.ReadElementString("Velocity"), ci);
            Flow = float.Parse(reader.ReadElementString("Flow"), ci);
            // FFT words are written as space-separated hexadecimal, for example 1026 becomes
            // "402". The count is not checked here, so a writer will later reject any list that is
            // not exactly 1026 words long.
            var recordBytes = reader.ReadElementString("FFTRecords").Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var b in recordBytes)
            {
                _fftData.Add(Convert.ToUInt16(b, 16));
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        public void WriteXml(XmlWriter writer)
        {
            var ci = CultureInfo.GetCultureInfo("en-US");

            writer.WriteElementString("BodyVersion", BodyVersion.ToString(ci));
            writer.WriteElementString("BootFirmwareVersion", BootFirmwareVersion.ToString(ci));
            writer.WriteElementString("ApplicationFirmwareVersion", ApplicationFirmwareVersion.ToString(ci));
            // A null serial number leads to an empty element being written.
            writer.WriteElementString("SerialNumber", SerialNumber);
            writer.WriteElementString("CalibrationTime", CalibrationTime.ToString("MM-dd-yyyy HH:mm:ss", ci));
            writer.WriteElementString("SurfaceVelocity", SurfaceVelocity.ToString(ci));
            writer.WriteElementString("Distance", Distance.ToString(ci));
            writer.WriteElementString("MinimumDistance", MinimumDistance.ToString(ci));
            writer.WriteElementString("MaximumDistance", MaximumDistance.ToString(ci));
            writer.WriteElementString("NumberOfDistanceReadings", NumberOfDistanceReadings.ToString(ci));
            writer.WriteElementString("Temperature", Temperature.ToString(ci));
            writer.WriteElementString("SurchargeLevel", SurchargeLevel.ToString(ci));
            writer.WriteElementString("PMR", Pmr.ToString(ci));
            writer.WriteElementString("NOS", Nos.ToString(ci));
            writer.WriteElementString("Level", Level.ToString(ci));
            writer.WriteElementString("Velocity", Velocity.ToString(ci));
            writer.WriteElementString("Flow", Flow.ToString(ci));

            var records = new StringBuilder();
            // Words are written with no zero padding, for example 15 becomes "F". A single space
            // separates each word, which matches the split in ReadXml.
            for (var i = 0; i < FftData.Count; i++)
            {
                if (i > 0)
                {
                    records.Append(" ");
                }

                records.AppendFormat(ci, "{0:X}", FftData[i]);
            }

            writer.WriteElementString("FFTRecords", records.ToString());
        }
    }
}
