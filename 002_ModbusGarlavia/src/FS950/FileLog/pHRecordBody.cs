using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.FileLog
{
    /// <summary>
    /// pH measurement data from a file log record
    /// </summary>
    public class pHRecordBody : RecordBodyBase, IpHRecordBody, IXmlSerializable
    {
        /// <summary>
        /// Version 1 body is 126 bytes: 2 version, 4 firmware, 6 serial, the fixed fields up to
        /// offset 50, a flag byte, a 4-byte calibration time at 51, a count at 56, sixteen 4-byte
        /// sub measurements from 57 to 120, the average at 121 and a closing byte at 125.
        /// </summary>
        private const int Version1BodySize = 126;               // pH version 1 record body size
        /// <summary>
        /// Holds 16, the number of sub measurement slots in a version 1 body; the same constant is
        /// also used as the byte offset of the temperature field, which happens to be 16 as well.
        /// </summary>
        private const int Version1SubMeasurementCount = 16;     // pH version 1 data

        #region RecordBase implementation

        /// <summary>
        /// Gets the record type enumeration value.
        /// </summary>
        public override FileLogRecordType RecordType
        {
            get { return FileLogRecordType.pH; }
        }

        /// <summary>
        /// Version of the body record format.
        /// </summary>
        public override ushort BodyVersion { get; protected set; }

        /// <summary>
        /// Gets the application firmware version.
        /// </summary>
        public float ApplicationFirmwareVersion { get; private set; }

        /// <summary>
        /// Gets the electrode serial number (HEX) as a string.
        /// </summary>
        public string SerialNumber { get; private set; }        // pH

        /// <summary>
        /// Measured pH value.
        /// </summary>
        public float MeasuredpHValue { get; private set; }      // pH

        /// <summary>
        /// Measured sensor temperature.
        /// </summary>
        public float MeasuredTemperature { get; private set; }  // pH

        /// <summary>
        /// Measured voltage.
        /// </summary>
        public float MeasuredpHVoltage { get; private set; }    // pH

        /// <summary>
        /// Gets the size of the filter setting.
        /// </summary>
        public ushort FilterSize { get; private set; }          // pH

        /// <summary>
        /// Gets the electrode slope.
        /// </summary>
        public float pHSlope { get; private set; }              // pH

        /// <summary>
        /// Gets the last calibrated electrode offset.
        /// </summary>
        public float pHOffset { get; private set; }             // pH

        /// <summary>
        /// Gets the actual electrode resistance in kOhms.
        /// </summary>
        public float ActElectrodeResistance { get; private set; }    // pH

        /// <summary>
        /// Gets the last calibration electrode resistance in kOhms.
        /// </summary>
        public float StdElectrodeResistance { get; private set; }    // pH

        /// <summary>
        /// Gets the raw sensor ADC counts.
        /// </summary>
        public uint RawSensorAdcCounts { get; private set; }    // pH

        /// <summary>
        /// Gets the raw temperature ADC counts.
        /// </summary>
        public uint RawTemperatureAdcCounts { get; private set; }    // pH

        /// <summary>
        /// Gets the measurement type.
        /// </summary>
        public pHMeasurementType MeasurementType { get; private set; }   // pH

        /// <summary>
        /// Gets the buffer type.
        /// </summary>
        public pHBufferType BufferType { get; private set; }    // pH

        /// <summary>
        /// Gets the electrode state type.
        /// </summary>
        public pHElectrodeStateType ElectrodeState { get; private set; }    // pH

        /// <summary>
        /// Gets the AC frequency type.
        /// </summary>
        public pHAcFrequencyType AcFrequency { get; private set; } // pH

        /// <summary>
        /// Gets the impedance status type.
        /// </summary>
        public pHImpedanceStatusType ImpedanceStatus { get; private set; }   // pH

        /// <summary>
        /// Gets the date/time the electrode was last calibrated on.
        /// </summary>
        public DateTime LastCalibrationDate { get; private set; }    // pH

        /// <summary>
        /// Measured pH Sub Measurements array.
        /// </summary>
        public IList<float> PHSubMeasurements
        {
            // Returned as a read-only view over the live list, so callers see later loads but
            // cannot add or remove values.
            get { return _pHSubMeasurements.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the Averaged pH Value.
        /// </summary>
        public float AveragedpHValue { get; private set; }

        /// <summary>
        /// Helper method to pull record specific data from the record data.
        /// </summary>
        /// <param name="data">Record body byte array data.</param>
        /// <exception cref="System.InvalidOperationException">Error loading file log body data</exception>
        internal override void LoadFromBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            try
            {
                // Cleared before parsing so a reused instance does not append new sub measurements
                // after old ones.
                _pHSubMeasurements.Clear();

                // The first two bytes select the layout; only version 1 is parsed, any other value
                // throws before any other field is touched.
                BodyVersion = BitConverter.ToUInt16(data, 0);       // Record body version

                if (BodyVersion == 1)                               // pH version 1 record?
                {
                    LoadFromBytesVersion1(data);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("pH file body version '{0}' not supported.", BodyVersion));
                }

            }
            catch (Exception ex)
            {
                // Version and size errors already carry a specific message and are rethrown as
                // they are; anything else, such as an offset past the end of the array, is wrapped
                // with the original as inner exception.
                if (ex is InvalidOperationException)
                    throw;

                throw new InvalidOperationException("Error loading file log body.", ex);
            }
        }

        /// <summary>
        /// Gets the record body as a byte array.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">Error getting file log body data</exception>
        internal override byte[] GetRecordBodyBytes()
        {
            try
            {
                if (BodyVersion == 1)
                {
                    return GetRecordBodyBytesVersion1();
                }
                throw new InvalidOperationException(string.Format("pH file body version '{0}' not supported.", BodyVersion));
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                    throw;
                
                throw new InvalidOperationException("Error getting file log body data.", ex);
            }
        }
        #endregion

        #region Private helpers

        /// <summary>
        /// Helper method to build a the body record data for pH version 1.
        /// </summary>
        /// <param name="bodyData">Record body byte array data.</param>
        /// <exception cref="System.ArgumentException"></exception>
        private void LoadFromBytesVersion1(byte[] bodyData)
        {
            // Only a short body is rejected; a longer one is accepted and bytes past 125 are
            // ignored.
            if (bodyData.Length < Version1BodySize)
            {
                throw new ArgumentException("pH body record size incorrect.", "bodyData");
            }

            ApplicationFirmwareVersion = BitConverter.ToSingle(bodyData, 2);
            // The six serial bytes become twelve upper-case hex digits with the dashes removed,
            // e.g. bytes 0A 1B 2C 3D 4E 5F give "0A1B2C3D4E5F".
            SerialNumber = BitConverter.ToString(bodyData, 6, 6).Replace("-", string.Empty);
            MeasuredpHValue = BitConverter.ToSingle(bodyData, 12);
            MeasuredTemperature = BitConverter.ToSingle(bodyData, Version1SubMeasurementCount);
            MeasuredpHVoltage = BitConverter.ToSingle(bodyData, 20);
            FilterSize = BitConverter.ToUInt16(bodyData, 24);
            pHSlope = BitConverter.ToSingle(bodyData, 26);
            pHOffset = BitConverter.ToSingle(bodyData, 30);
            ActElectrodeResistance = BitConverter.ToSingle(bodyData, 34);
            StdElectrodeResistance = BitConverter.ToSingle(bodyData, 38);
            RawSensorAdcCounts = BitConverter.ToUInt32(bodyData, 42);
            RawTemperatureAdcCounts = BitConverter.ToUInt32(bodyData, 46);

            // One byte packs five single-bit settings: bit 0 measurement type, bit 1 buffer, bit 2
            // electrode state, bit 3 AC frequency, bit 4 impedance status; bits 5 to 7 are not
            // read.
            byte flags = bodyData[50];
            MeasurementType = (pHMeasurementType)(flags & 0x01);
            BufferType = (pHBufferType)((flags >> 1) & 0x01);
            ElectrodeState = (pHElectrodeStateType)((flags >> 2) & 0x01);
            AcFrequency = (pHAcFrequencyType)((flags >> 3) & 0x01);
            ImpedanceStatus = (pHImpedanceStatusType)((flags >> 4) & 0x01);

            // Offset 55 lies between the calibration time and the count and is neither read here
            // nor set on write.
            LastCalibrationDate = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(bodyData, 51));

            // The count comes from the data and is not checked against the 16 slots; a count above
            // 16 reads past offset 121 into the average and beyond, and past the array end throws,
            // which is then wrapped.
            byte measureCount = bodyData[56];
            for (int i = 0; i < measureCount; ++i)
            {
                float val = BitConverter.ToSingle(bodyData, 57 + (i * 4));
                _pHSubMeasurements.Add(val);
            }
            AveragedpHValue = BitConverter.ToSingle(bodyData, 121);
        }

        /// <summary>
        /// Helper function to build the pH Version 1 Body Data.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">Invalid SerialNumber.</exception>
        private byte[] GetRecordBodyBytesVersion1()
        {
            // The serial is written back as six bytes parsed from pairs of hex digits, so it must
            // be exactly 12 characters; a null serial throws before this message is reached.
            if (SerialNumber.Length != 12)
            {
                throw new InvalidOperationException("Invalid SerialNumber.");
            }

            byte[] bytes = new byte[Version1BodySize];

            // The version written is always 1, whatever BodyVersion holds, since only the version
            // 1 path calls this method.
            Array.Copy(BitConverter.GetBytes((ushort)1), 0, bytes, 0, 2);
            Array.Copy(BitConverter.GetBytes(ApplicationFirmwareVersion), 0, bytes, 2, 4);
            for (int i = 0; i < 6; ++i)
            {
                bytes[6 + i] = byte.Parse(SerialNumber.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            Array.Copy(BitConverter.GetBytes(MeasuredpHValue), 0, bytes, 12, 4);
            Array.Copy(BitConverter.GetBytes(MeasuredTemperature), 0, bytes, Version1SubMeasurementCount, 4);
            Array.Copy(BitConverter.GetBytes(MeasuredpHVoltage), 0, bytes, 20, 4);
            Array.Copy(BitConverter.GetBytes(FilterSize), 0, bytes, 24, 2);
            Array.Copy(BitConverter.GetBytes(pHSlope), 0, bytes, 26, 4);
            Array.Copy(BitConverter.GetBytes(pHOffset), 0, bytes, 30, 4);
            Array.Copy(BitConverter.GetBytes(ActElectrodeResistance), 0, bytes, 34, 4);
            Array.Copy(BitConverter.GetBytes(StdElectrodeResistance), 0, bytes, 38, 4);
            Array.Copy(BitConverter.GetBytes(RawSensorAdcCounts), 0, bytes, 42, 4);
            Array.Copy(BitConverter.GetBytes(RawTemperatureAdcCounts), 0, bytes, 46, 4);

            byte flags = 0;
            // Each setting is masked to one bit before shifting, so enum values above 1 lose their
            // upper bits instead of spilling into the neighbouring flag.
            flags = (byte)(flags | (byte)MeasurementType & 0x01);
            flags = (byte)(flags | ((byte)BufferType & 0x01) << 1);
            flags = (byte)(flags | ((byte)ElectrodeState & 0x01) << 2);
            flags = (byte)(flags | ((byte)AcFrequency & 0x01) << 3);
            flags = (byte)(flags | ((byte)ImpedanceStatus & 0x01) << 4);
            bytes[50] = flags;

            Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(LastCalibrationDate)), 0, bytes, 51, 4);

            // The stored count is the real list length, while unused slots up to 16 are filled
            // with zero so the body keeps its fixed size; more than 16 values are counted but not
            // written.
            byte measurementCount = (byte)_pHSubMeasurements.Count;
            bytes[56] = measurementCount;
            for (int i = 0; i < Version1SubMeasurementCount; ++i)
            {
                float val = 0f;
                if (i < measurementCount)
                {
                    val = _pHSubMeasurements[i];
                }
                Buffer.BlockCopy(BitConverter.GetBytes(val), 0, bytes, 57 + (i * 4), 4);
            }
            Array.Copy(BitConverter.GetBytes(AveragedpHValue), 0, bytes, 121, 4);
            // The last byte is always written as 0xFF; the reader never checks it.
            bytes[125] = 0xFF;
            return bytes;
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Returns an empty schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Overriden to read the record data from an XML formatted stream.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // A fixed culture keeps decimal points and date formats the same on every machine, so
            // values written on one system parse on another.
            CultureInfo cultureInfo = CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent();
            bool empty = reader.IsEmptyElement;

            // An empty element leaves every field at its default and adds no sub measurements.
            reader.ReadStartElement("pHRecordBody");
            if (empty)
            {
                return;
            }
            // Elements are read by name in a fixed order that must match WriteXml; a missing or
            // reordered element makes ReadElementString throw.
            SerialNumber = reader.ReadElementString("SerialNumber");
            BodyVersion = UInt16.Parse(reader.ReadElementString("BodyVersion"), cultureInfo);
            MeasuredpHValue = Single.Parse(reader.ReadElementString("MeasuredpHValue"), cultureInfo);
            MeasuredTemperature = Single.Parse(reader.ReadElementString("MeasuredTemperature"), cultureInfo);
            MeasuredpHVoltage = Single.Parse(reader.ReadElementString("MeasuredpHVoltage"), cultureInfo);
            ApplicationFirmwareVersion = Single.Parse(reader.ReadElementString("ApplicationFirmwareVersion"), cultureInfo);
            // FilterSize is parsed as a byte, so a stored value above 255 fails here even though
            // the property and the binary field are 16 bits.
            FilterSize = byte.Parse(reader.ReadElementString("FilterSize"), cultureInfo);
            pHSlope = Single.Parse(reader.ReadElementString("pHSlope"), cultureInfo);
            pHOffset = Single.Parse(reader.ReadElementString("pHOffset"), cultureInfo);
            ActElectrodeResistance = Single.Parse(reader.ReadElementString("ActElectrodeResistance"), cultureInfo);
            StdElectrodeResistance = Single.Parse(reader.ReadElementString("StdElectrodeResistance"), cultureInfo);
            RawSensorAdcCounts = UInt32.Parse(reader.ReadElementString("RawSensorAdcCounts"), cultureInfo);
            RawTemperatureAdcCounts = UInt32.Parse(reader.ReadElementString("RawTemperatureAdcCounts"), cultureInfo);
            MeasurementType = (pHMeasurementType)(byte)int.Parse(reader.ReadElementString("MeasurementType"), cultureInfo);
            BufferType = (pHBufferType)(byte)int.Parse(reader.ReadElementString("BufferType"), cultureInfo);
            ElectrodeState = (pHElectrodeStateType)(byte)int.Parse(reader.ReadElementString("ElectrodeState"), cultureInfo);
            AcFrequency = (pHAcFrequencyType)(byte)int.Parse(reader.ReadElementString("AcFrequency"), cultureInfo);
            ImpedanceStatus = (pHImpedanceStatusType)(byte)int.Parse(reader.ReadElementString("ImpedanceStatus"), cultureInfo);

            // Dates use the same fixed pattern as WriteXml; the pattern has no time zone, so the
            // kind of the date is not kept.
            LastCalibrationDate = DateTime.ParseExact(reader.ReadElementString("LastCalibrationDate"), "MM-dd-yyyy HH:mm:ss", cultureInfo);
            AveragedpHValue = Single.Parse(reader.ReadElementString("AveragedpHValue"), cultureInfo);

            // Sub measurements are one space-separated list; blank entries are skipped, so an
            // empty element gives an empty list. The list is not cleared first, so reading twice
            // into one instance appends.
            string s = reader.ReadElementString("pHSubMeasurements");
            foreach (string v in s.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries))
            {
                _pHSubMeasurements.Add(Convert.ToSingle(v, cultureInfo));
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Overriden to write this record as an XML formatted stream.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            CultureInfo cultureInfo = CultureInfo.GetCultureInfo("en-US");

            writer.WriteElementString("SerialNumber", SerialNumber);
            writer.WriteElementString("BodyVersion", BodyVersion.ToString(cultureInfo));
            writer.WriteElementString("MeasuredpHValue", MeasuredpHValue.ToString(cultureInfo));
            writer.WriteElementString("MeasuredTemperature", MeasuredTemperature.ToString(cultureInfo));
            writer.WriteElementString("MeasuredpHVoltage", MeasuredpHVoltage.ToString(cultureInfo));
            writer.WriteElementString("ApplicationFirmwareVersion", ApplicationFirmwareVersion.ToString(cultureInfo));
            writer.WriteElementString("FilterSize", FilterSize.ToString(cultureInfo));
            writer.WriteElementString("pHSlope", pHSlope.ToString(cultureInfo));
            writer.WriteElementString("pHOffset", pHOffset.ToString(cultureInfo));
            writer.WriteElementString("ActElectrodeResistance", ActElectrodeResistance.ToString(cultureInfo));
            writer.WriteElementString("StdElectrodeResistance", StdElectrodeResistance.ToString(cultureInfo));
            writer.WriteElementString("RawSensorAdcCounts", RawSensorAdcCounts.ToString(cultureInfo));
            writer.WriteElementString("RawTemperatureAdcCounts", RawTemperatureAdcCounts.ToString(cultureInfo));
            writer.WriteElementString("MeasurementType", ((byte)MeasurementType).ToString(cultureInfo));
            writer.WriteElementString("BufferType", ((byte)BufferType).ToString(cultureInfo));
            writer.WriteElementString("ElectrodeState", ((byte)ElectrodeState).ToString(cultureInfo));
            writer.WriteElementString("AcFrequency", ((byte)AcFrequency).ToString(cultureInfo));
            writer.WriteElementString("ImpedanceStatus", ((byte)ImpedanceStatus).ToString(cultureInfo));
            writer.WriteElementString("LastCalibrationDate", LastCalibrationDate.ToString("MM-dd-yyyy HH:mm:ss", cultureInfo));
            writer.WriteElementString("AveragedpHValue", AveragedpHValue.ToString(cultureInfo));

            StringBuilder buildString = new StringBuilder();
            for (int i = 0; i < _pHSubMeasurements.Count; ++i)
            {
                if (i > 0)
                    buildString.Append(" ");
                // The general "G" format is used so each float reads back through the same culture
                // in ReadXml.
                buildString.AppendFormat(cultureInfo, "{0:G}", _pHSubMeasurements[i]);
            }
            writer.WriteElementString("pHSubMeasurements", buildString.ToString());
        }
        #endregion

        private readonly List<float> _pHSubMeasurements = new List<float>();

        public pHRecordBody()
        {
        }
    }
}
