/*
 * Converts a US9000 measurement record body between a fixed 134-byte version 2 binary layout and
 * an XML element form, and exposes the decoded values as properties. LoadFromBytes reads the
 * leading version word and passes the buffer to the version 2 parser. GetRecordBodyBytes rebuilds
 * the same layout from the current property values. Distance sub-measurements are stored as 16-bit
 * raw counts and scaled to floats by a factor chosen from the model number; saving multiplies by
 * the reciprocal. ReadXml and WriteXml use en-US formatting and a fixed element order, and both
 * byte paths report unexpected failures as InvalidOperationException.
 */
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
    /// US9000 measurement from a file log record
    /// </summary>
    public class Us9000RecordBody : RecordBodyBase, IUs9000RecordBody, IXmlSerializable
    {
        /// <summary>
        /// Byte total of a version 2 body: 2 version + 2 model + 1 sensor + 1 firmware + six 4-byte
        /// floats (24) + 1 count + 50 two-byte distances (100) + 2 event counters + 1 trailing byte
        /// = 134.
        /// </summary>
        private const int Version2BodySize = 134;
        /// <summary>
        /// Number of 16-bit distance slots in a version 2 body; the slot area is always written in
        /// full, whatever the count byte says.
        /// </summary>
        private const int Version2RawDistanceMeasurementCount = 50;

        #region RecordBase implementation

        /// <summary>
        /// Gets the record type enumeration value.
        /// </summary>
        public override FileLogRecordType RecordType
        {
            get { return FileLogRecordType.Us9000; }
        }

        /// <summary>
        /// Version of the body record format.
        /// </summary>
        public override ushort BodyVersion { get; protected set; }

        /// <summary>
        /// Gets measurement Senix (M)odel (N)umber.
        /// </summary>
        public SenixModelNumberType SenixModelNumber { get; private set; }  // US9000

        /// <summary>
        /// Gets or sets the sensor type.
        /// </summary>
        public Us9000SensorType SensorType { get; set; }  

        /// <summary>
        /// Gets measurement firmware version.
        /// </summary>
        public byte FirmwareVersion { get; private set; }   // US9000

        /// <summary>
        /// Gets measurement temperature.
        /// </summary>
        public float Temperature { get; private set; }      // US9000

        /// <summary>
        /// Gets measured distance filtered value.
        /// </summary>
        public float DistanceFiltered { get; private set; }     // US9000

        /// <summary>
        /// Gets measured level.
        /// </summary>
        public float Level { get; private set; }            // US9000

        /// <summary>
        /// Gets measured velocity.
        /// </summary>
        public float Velocity { get; private set; }         // US9000

        /// <summary>
        /// Gets measured flow.
        /// </summary>
        public float Flow { get; private set; }             // US9000

        /// <summary>
        /// Gets measured zero level distance.
        /// </summary>
        public float ZeroLevelDistance { get; private set; }    // US9000

        /// <summary>
        /// Gets the distance sub measurement values.
        /// </summary>
        public IList<float> DistanceSubMeasurements
        {
            // Callers get a read-only wrapper over the internal list, so they cannot add or remove
            // values; the wrapper still shows later loads into that list.
            get { return _distanceSubMeasurements.AsReadOnly(); }
        }

        /// <summary>
        /// Number of echo loss events.
        /// </summary>
        public byte NumberOfEchoLoss { get; private set; }

        /// <summary>
        /// Number of spike events.
        /// </summary>
        public byte NumberOfSpikes { get; private set; }

        /// <summary>
        /// Gets if the measurement did not have valid echo (loss of echo).
        /// </summary>
        public bool EchoLoss { get; private set; }

        /// <summary>
        /// Helper method to pull record specific data from the record data.
        /// </summary>
        /// <param name="data">Record body byte array data.</param>
        /// <exception cref="System.InvalidOperationException">Error loading file log body data</exception>
        internal override void LoadFromBytes(byte[] data)
        {
            // Checked outside the try block, so this ArgumentNullException reaches the caller
            // unwrapped.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            try
            {
                // Without clearing, loading a second buffer into the same instance would append to
                // the previous sub-measurements.
                _distanceSubMeasurements.Clear();

                // BitConverter reads in the machine's byte order; a buffer shorter than 2 bytes
                // throws here and is wrapped by the catch below.
                BodyVersion = BitConverter.ToUInt16(data, 0);          // Record body version

                // Version 2 is the only layout this class can parse; any other version is
                // rejected.
                if (BodyVersion == 2)          // US9000 version 2 record?
                {
                    LoadFromBytesVersion2(data);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("US9000 file body version '{0}' not supported.", BodyVersion));
                }

            }
            catch (Exception ex)
            {
                // InvalidOperationException, including the unsupported-version one above, passes
                // through unchanged; everything else becomes the inner exception.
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
                // Uses whatever BodyVersion the last LoadFromBytes or ReadXml set; a new instance
                // still has 0 and is rejected.
                if (BodyVersion == 2)
                {
                    return GetRecordBodyBytesVersion2();
                }
                throw new InvalidOperationException(string.Format("US9000 file body version '{0}' not supported.", BodyVersion));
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
        /// Helper method to build a US9000 version 2 record body data.
        /// </summary>
        /// <param name="bodyData"></param>
        private void LoadFromBytesVersion2(byte[] bodyData)
        {
            // Only a minimum length is enforced: longer buffers are accepted and their extra bytes
            // ignored.
            if (bodyData.Length < Version2BodySize)   // reject record if smaller than expected
            {
                throw new ArgumentException("File log body record size incorrect.", "bodyData");
            }

            SenixModelNumber = (SenixModelNumberType)BitConverter.ToUInt16(bodyData, 2);
            SensorType = (Us9000SensorType)bodyData[4];
            FirmwareVersion = bodyData[5];
            Temperature = BitConverter.ToSingle(bodyData, 6);
            DistanceFiltered = BitConverter.ToSingle(bodyData, 10);
            // EchoLoss is derived here rather than stored in the binary body: a filtered distance
            // of 0.0, or any negative value, gives true.
            EchoLoss = DistanceFiltered < 0.01f;
            Level = BitConverter.ToSingle(bodyData, 14);
            Velocity = BitConverter.ToSingle(bodyData, 18);
            Flow = BitConverter.ToSingle(bodyData, 22);
            ZeroLevelDistance = BitConverter.ToSingle(bodyData, 26);

            // Only this many leading slots are converted; the remaining raw slots are ignored.
            byte measurementCount = bodyData[30];
            ushort[] distanceMeasurements = new ushort[Version2RawDistanceMeasurementCount];       // 50, 16-bits each (no headers)
            // Copies bytes 31 to 130 into the ushort array in the machine's byte order, two bytes
            // per slot.
            Buffer.BlockCopy(bodyData, 31, distanceMeasurements, 0, 100);       // 50 x 2
            // The model is checked only inside the loop, so a record with a count of 0 and an
            // unlisted model still loads; with a count above 0, an unlisted model throws
            // ArgumentOutOfRangeException, which is then wrapped.
            for (int i = 0; i < measurementCount; ++i)
            {
                switch (SenixModelNumber)
                {
                    case SenixModelNumberType.LVL_100:
                    case SenixModelNumberType.TSPC_30S1:
                    case SenixModelNumberType.TSPC_30S2:
                        // Example: a raw count of 1000 becomes 3.384.
                        _distanceSubMeasurements.Add(distanceMeasurements[i] * 0.003384f);
                        break;

                    case SenixModelNumberType.TSPC_15S:
                    case SenixModelNumberType.LVL_300:
                        // Twice the factor of the group above, so a raw count of 1000 becomes
                        // 6.768.
                        _distanceSubMeasurements.Add(distanceMeasurements[i] * 0.006768f);
                        break;

                    case SenixModelNumberType.TSPC_21S:
                    case SenixModelNumberType.LVL_500:
                        // Twice the factor again, so a raw count of 1000 becomes 13.536.
                        _distanceSubMeasurements.Add(distanceMeasurements[i] * 0.013536f);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Event counters sit right after the 100 distance bytes. Byte 133 is not read.
            NumberOfEchoLoss = bodyData[131];
            NumberOfSpikes = bodyData[132];
        }

        /// <summary>
        /// Helper function to build the US9000 Version 2 Body Data.
        /// </summary>
        /// <returns></returns>
        private byte[] GetRecordBodyBytesVersion2()
        {
            // A new array starts zero-filled, so every byte not set below stays 0.
            byte[] bytes = new byte[Version2BodySize];

            // The version word is always written as 2, matching the only layout built here.
            Array.Copy(BitConverter.GetBytes((ushort)2), 0, bytes, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)SenixModelNumber), 0, bytes, 2, 2);
            bytes[4] = (byte)SensorType;
            bytes[5] = FirmwareVersion;
            Array.Copy(BitConverter.GetBytes(Temperature), 0, bytes, 6, 4);
            Array.Copy(BitConverter.GetBytes(DistanceFiltered), 0, bytes, 10, 4);
            Array.Copy(BitConverter.GetBytes(Level), 0, bytes, 14, 4);
            Array.Copy(BitConverter.GetBytes(Velocity), 0, bytes, 18, 4);
            Array.Copy(BitConverter.GetBytes(Flow), 0, bytes, 22, 4);
            Array.Copy(BitConverter.GetBytes(ZeroLevelDistance), 0, bytes, 26, 4);


            var distanceSubMeasurements = DistanceSubMeasurements;

            int measurementCount = distanceSubMeasurements.Count;
            // Stores the list count as a single byte at offset 30, which LoadFromBytesVersion2
            // reads back.
            bytes[30] = (byte)measurementCount;
            // All 50 slots are written; slots at or beyond the count keep the value 0.
            for (int i = 0; i < Version2RawDistanceMeasurementCount; ++i)
            {
                ushort val = 0;
                if (i < measurementCount)
                {

                    // Each multiplier is the reciprocal of the matching load factor, e.g. 1 /
                    // 0.003384 ≈ 295.508. The cast drops the fraction, so a product landing just
                    // under an integer comes back one count lower. An unlisted model has no
                    // default branch here and writes 0 instead of throwing.
                    switch (SenixModelNumber)
                    {
                        case SenixModelNumberType.LVL_100:
                        case SenixModelNumberType.TSPC_30S1:
                        case SenixModelNumberType.TSPC_30S2:
                            val = (ushort)(distanceSubMeasurements[i] * 295.50827f);
                            break;

                        case SenixModelNumberType.TSPC_15S:
                        case SenixModelNumberType.LVL_300:
                            val = (ushort)(distanceSubMeasurements[i] * 147.75414f);
                            break;

                        case SenixModelNumberType.TSPC_21S:
                        case SenixModelNumberType.LVL_500:
                            val = (ushort)(distanceSubMeasurements[i] * 73.87707f);
                            break;
                    }
                }
                // Slot i goes to offset 31 + 2i; e.g. slot 49 fills bytes 129 and 130.
                Array.Copy(BitConverter.GetBytes(val), 0, bytes, 31 + (2 * i), 2);
            }

            bytes[131] = NumberOfEchoLoss;
            bytes[132] = NumberOfSpikes;

            // Final byte of the body is set to 0xFF; loading never reads it.
            bytes[133] = 0xFF;
            return bytes;
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Returns an empty schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            // IXmlSerializable expects null here when no schema is provided.
            return null;
        }

        /// <summary>
        /// Overriden to read the record data from an XML formatted stream.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // A fixed culture keeps '.' as the decimal separator whatever the thread culture is,
            // so text written by WriteXml parses back the same way.
            CultureInfo cultureInfo = CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent();
            // Must be read before ReadStartElement, because after that the reader sits on the next
            // node. An empty element has no end tag, so the early return skips ReadEndElement.
            bool empty = reader.IsEmptyElement;

            reader.ReadStartElement("Us9000RecordBody");
            if (empty)
            {
                return;
            }
            // ReadElementString expects the elements in exactly this order, which is the order
            // WriteXml writes them.
            SenixModelNumber = (SenixModelNumberType)(ushort)int.Parse(reader.ReadElementString("SenixModelNumber"), cultureInfo);
            SensorType = (Us9000SensorType)int.Parse(reader.ReadElementString("SensorType"), cultureInfo);
            BodyVersion = UInt16.Parse(reader.ReadElementString("BodyVersion"), cultureInfo);
            FirmwareVersion = byte.Parse(reader.ReadElementString("FirmwareVersion"), cultureInfo);
            // bool.Parse accepts the "True"/"False" text that bool.ToString writes. EchoLoss is
            // taken from the XML, not recomputed from DistanceFiltered.
            EchoLoss = bool.Parse(reader.ReadElementString("EchoLoss"));
            NumberOfEchoLoss = byte.Parse(reader.ReadElementString("NumberOfEchoLoss"), cultureInfo);
            Temperature = Single.Parse(reader.ReadElementString("Temperature"), cultureInfo);
            DistanceFiltered = Single.Parse(reader.ReadElementString("DistanceFiltered"), cultureInfo);
            ZeroLevelDistance = Single.Parse(reader.ReadElementString("ZeroLevelDistance"), cultureInfo);
            Level = Single.Parse(reader.ReadElementString("Level"), cultureInfo);
            Velocity = Single.Parse(reader.ReadElementString("Velocity"), cultureInfo);
            Flow = Single.Parse(reader.ReadElementString("Flow"), cultureInfo);
            NumberOfSpikes = byte.Parse(reader.ReadElementString("NumberOfSpikes"), cultureInfo);

            // Values are space-separated; an empty element gives no entries. Parsed values are
            // appended to whatever the list already holds.
            string s = reader.ReadElementString("DistanceSubMeasurements");
            foreach (string v in s.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries))
            {
                _distanceSubMeasurements.Add(Convert.ToSingle(v, cultureInfo));
            }
            // Consumes the closing tag of the wrapping element opened by ReadStartElement.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Overriden to write this record as an XML formatted stream.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // Writes only the child elements; the wrapping Us9000RecordBody element is written by
            // the serializer that calls this method.
            CultureInfo cultureInfo = CultureInfo.GetCultureInfo("en-US");

            writer.WriteElementString("SenixModelNumber", ((ushort)SenixModelNumber).ToString(cultureInfo));
            writer.WriteElementString("SensorType", ((int)SensorType).ToString(cultureInfo));
            writer.WriteElementString("BodyVersion", BodyVersion.ToString(cultureInfo));
            writer.WriteElementString("FirmwareVersion", FirmwareVersion.ToString(cultureInfo));
            // bool.ToString does not depend on culture, so no culture argument is needed.
            writer.WriteElementString("EchoLoss", EchoLoss.ToString());
            writer.WriteElementString("NumberOfEchoLoss", NumberOfEchoLoss.ToString(cultureInfo));
            writer.WriteElementString("Temperature", Temperature.ToString(cultureInfo));
            writer.WriteElementString("DistanceFiltered", DistanceFiltered.ToString(cultureInfo));
            writer.WriteElementString("ZeroLevelDistance", ZeroLevelDistance.ToString(cultureInfo));
            writer.WriteElementString("Level", Level.ToString(cultureInfo));
            writer.WriteElementString("Velocity", Velocity.ToString(cultureInfo));
            writer.WriteElementString("Flow", Flow.ToString(cultureInfo));
            writer.WriteElementString("NumberOfSpikes", NumberOfSpikes.ToString(cultureInfo));
            
            StringBuilder buildString = new StringBuilder();
            for (int i = 0; i < _distanceSubMeasurements.Count; ++i)
            {
                if(i > 0)
                    buildString.Append(" ");
                // The single-space separator matches the Split in ReadXml.
                buildString.AppendFormat(cultureInfo, "{0:G}", _distanceSubMeasurements[i]);
            }
            writer.WriteElementString("DistanceSubMeasurements", buildString.ToString());
        }
        #endregion

        /// <summary>
        /// Backing list filled by LoadFromBytes or ReadXml, read by both writers, and exposed
        /// through DistanceSubMeasurements.
        /// </summary>
        private readonly List<float> _distanceSubMeasurements = new List<float>();
    }
}
