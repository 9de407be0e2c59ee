/*
 * Holds the body of a US9000 file log record and converts it between a fixed binary layout and
 * XML. LoadFromBytes reads the version from the first two bytes and hands version 2 to a parser
 * that fills the properties and scales up to 50 raw ushort distances into floats, by a factor
 * chosen from the model number. GetRecordBodyBytes reverses this into a 134-byte array. ReadXml
 * and WriteXml exchange the same values as named elements in a fixed order under en-US culture,
 * with the sub-measurements as one space-separated list. Both the binary and the XML paths fill
 * and read the shared _distanceSubMeasurements list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// Properties have private setters (BodyVersion protected), so outside derived types values
    /// come only from LoadFromBytes or ReadXml.
    /// </summary>
    public class Us9000RecordBody : RecordBodyBase, IUs9000RecordBody, IXmlSerializable
    {
        #region Public Methods And Operators
        /// <summary>
        /// Version 2 layout is version 0-1, model 2-3, sensor type 4, firmware 5, six floats at
        /// 6-29, count 30, fifty ushorts at 31-130, echo loss 131, spikes 132, expansion 133: 134
        /// bytes in all.
        /// </summary>
        private const int Version2BodySize = 134;
        /// <summary>
        /// The block always has 50 slots; the count byte says how many are used, and unused slots
        /// are written as zero.
        /// </summary>
        private const int Version2RawDistanceMeasurementCount = 50;

        /// <summary>
        /// LoadFromBytes clears this list before filling it, while ReadXml appends to whatever it
        /// already holds.
        /// </summary>
        private readonly List<float> _distanceSubMeasurements = new List<float>();

        /// <summary>
        /// Gets the type of the record.
        /// </summary>
        public override FileLogRecordType RecordType
        {
            get
            {
                return FileLogRecordType.Us9000;
            }
        }

        /// <summary>
        /// Gets the body version.
        /// </summary>
        public override ushort BodyVersion
        {
            get;
            protected set;
        }

        /// <summary>
        /// ArgumentNullException is thrown before the try and so is not wrapped; inside,
        /// InvalidOperationException passes through unchanged and any other exception is wrapped in
        /// one.
        /// </summary>
        internal override void LoadFromBytes(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            try
            {
                // Cleared first so a reload starts empty; on an unsupported version the list stays
                // empty.
                _distanceSubMeasurements.Clear();
                // BitConverter reads in the platform's byte order, and throws if data has fewer
                // than 2 bytes, which the catch then wraps.
                BodyVersion = BitConverter.ToUInt16(data, 0);

                switch (BodyVersion)
                {
                    case 2:
                        LoadFromBytesVersion2(data);
                        break;

                    default:
                        throw new InvalidOperationException(string.Format("US9000 file body version '{0}' not supported.", BodyVersion));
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
        /// A body never loaded still has BodyVersion 0 and so reaches the unsupported-version
        /// exception.
        /// </summary>
        internal override byte[] GetRecordBodyBytes()
        {
            try
            {
                switch (BodyVersion)
                {
                    case 2:
                        return GetRecordBodyBytesVersion2();

                    default:
                        throw new InvalidOperationException(string.Format("US9000 file body version '{0}' not supported.", BodyVersion));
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

        private void LoadFromBytesVersion2(byte[] bodyData)
        {
            // Only a minimum length is checked; bytes past offset 133 are ignored.
            if (bodyData.Length < Version2BodySize)
            {
                throw new ArgumentException("File log body record size incorrect.", "bodyData");
            }

            // Version like header already read
            SenixModelNumber = (SenixModelNumberType)BitConverter.ToUInt16(bodyData, 2);
            SensorType = (Us9000SensorType)bodyData[4];
            FirmwareVersion = bodyData[5];
            Temperature = BitConverter.ToSingle(bodyData, 6);
            DistanceFiltered = BitConverter.ToSingle(bodyData, 10);
            Level = BitConverter.ToSingle(bodyData, 14);
            Velocity = BitConverter.ToSingle(bodyData, 18);
            Flow = BitConverter.ToSingle(bodyData, 22);
            ZeroLevelDistance = BitConverter.ToSingle(bodyData, 26);
            // A count above 50 indexes past rawDistances and throws, and LoadFromBytes wraps that
            // in InvalidOperationException.
            var count = bodyData[30];

            ushort[] rawDistances = new ushort[Version2RawDistanceMeasurementCount];
            // Copies 100 bytes, the whole 50-slot block starting at offset 31, in platform byte
            // order.
            Buffer.BlockCopy(bodyData, 31, rawDistances, 0, Version2RawDistanceMeasurementCount * 2);
            for (int i = 0; i < count; i++)
            {
                // The factor doubles per model group: raw 1000 becomes 3.384 for LVL_100, 6.768
                // for LVL_300 and 13.536 for LVL_500. An unlisted model throws only when count is
                // above zero, since the switch runs inside the loop.
                switch (SenixModelNumber)
                {
                    case SenixModelNumberType.TSPC_30S1:
                    case SenixModelNumberType.LVL_100:
                    case SenixModelNumberType.TSPC_30S2:
                        _distanceSubMeasurements.Add((rawDistances[i] * .003384f));
                        break;
                    case SenixModelNumberType.TSPC_15S:
                    case SenixModelNumberType.LVL_300:
                        _distanceSubMeasurements.Add((rawDistances[i] * .006768f));
                        break;
                    case SenixModelNumberType.TSPC_21S:
                    case SenixModelNumberType.LVL_500:
                        _distanceSubMeasurements.Add((rawDistances[i] * .013536f));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            }

            // These two counters follow directly after the 50-slot block.
            NumberOfEchoLoss = bodyData[131];
            NumberOfSpikes = bodyData[132];
            // 133 is expansion
        }

      
        
        private byte[] GetRecordBodyBytesVersion2()
        {
            // The new array starts zeroed, so unused distance slots stay 0.
            byte[] data = new byte[Version2BodySize];
            // The version written is always 2, matching the only layout this method builds.
            Array.Copy(BitConverter.GetBytes((UInt16)2), 0, data, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)SenixModelNumber), 0, data, 2, 2);
            data[4] = (byte)SensorType;
            data[5] = FirmwareVersion;
            Array.Copy(BitConverter.GetBytes(Temperature), 0, data, 6, 4);
            Array.Copy(BitConverter.GetBytes(DistanceFiltered), 0, data, 10, 4);
            Array.Copy(BitConverter.GetBytes(Level), 0, data, 14, 4);
            Array.Copy(BitConverter.GetBytes(Velocity), 0, data, 18, 4);
            Array.Copy(BitConverter.GetBytes(Flow), 0, data, 22, 4);
            Array.Copy(BitConverter.GetBytes(ZeroLevelDistance), 0, data, 26, 4);

            var rawDist = DistanceSubMeasurements;

            var count = rawDist.Count;
            // The count byte takes the list size truncated to 8 bits, while the loop below encodes
            // at most 50 entries.
            data[30] = (byte)count;
            for (int i = 0; i < Version2RawDistanceMeasurementCount; i++)
            {
                UInt16 val = 0;

                if (i < count)
                {
                    // Each multiplier is the inverse of the load factor, e.g. 295.50827 ≈
                    // 1/0.003384, so 3.384 maps back to about 1000. The cast truncates, so a
                    // product just under a whole number drops one count. An unlisted model leaves
                    // val at 0.
                    switch (SenixModelNumber)
                    {
                        case SenixModelNumberType.TSPC_30S1:
                        case SenixModelNumberType.LVL_100:
                        case SenixModelNumberType.TSPC_30S2:
                            val = (UInt16)(rawDist[i] * 295.50827F);
                            break;
                        case SenixModelNumberType.TSPC_15S:
                        case SenixModelNumberType.LVL_300:
                            val = (UInt16)(rawDist[i] * 147.75414F);
                            break;
                        case SenixModelNumberType.TSPC_21S:
                        case SenixModelNumberType.LVL_500:
                            val = (UInt16)(rawDist[i] * 73.87707F);
                            break;
                        default:
                            break;
                    }
                }
                // Slot i goes at offset 31 + 2i, so i = 49 fills bytes 129-130.
                Array.Copy(BitConverter.GetBytes(val), 0, data, 31 + (2 * i), 2);
            }

            data[131] = NumberOfEchoLoss;
            data[132] = NumberOfSpikes;

            // The expansion byte is written as 0xFF and ignored by the loader.
            data[133] = 0xFF;

            return data;
        }
        #endregion

        #region Implementation of IUs9000RecordBody

        /// <summary>
        /// Gets the senix model number.  Broad grouping of sensors
        /// </summary>
        public SenixModelNumberType SenixModelNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the sensor type.
        /// </summary>
        public Us9000SensorType SensorType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        public byte FirmwareVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the temperature in Celsius
        /// </summary>
        public float Temperature
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the distance filtered.
        /// </summary>
        public float DistanceFiltered
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the level.  Level is the distance from the bottom of the pipe to the top of the liquid surface.
        /// </summary>
        public float Level
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the velocity, in feet per second.
        /// </summary>
        public float Velocity
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the flow in millions of gallons.
        /// </summary>
        public float Flow
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the experimentally determined dry distance that creates zero level when using the standard one-point calibration procedure.
        /// </summary>
        public float ZeroLevelDistance
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the list of individual distance measurements taken to make up the FilteredMeasurement.
        /// </summary>
        public IList<float> DistanceSubMeasurements
        {
            // The read-only wrapper blocks callers from editing the list but still shows later
            // changes made by this class.
            get { return _distanceSubMeasurements.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the number of sub measurements which did not find the echo and backoff to the distance from last cycle.
        /// </summary>
        public byte NumberOfEchoLoss
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the number of sub measurements which where considered to be spikes.
        /// </summary>
        public byte NumberOfSpikes
        {
            get;
            private set;
        }

        #endregion

        #region Implementation of IXmlSerializable

        /// <summary>
        /// This method is reserved and should not be used.
        /// </summary>
        public XmlSchema GetSchema()
        {
            // Returning null is what the IXmlSerializable contract asks for.
            return null;
        }

        /// <summary>
        ///   Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader" /> stream from which the object is deserialized.</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // A fixed en-US culture keeps '.' as the decimal separator whatever the thread culture
            // is, so text written by WriteXml parses back the same way.
            var culture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            // Each ReadElementString expects the named element at the current position, so the
            // elements must come in the order read here.
            reader.MoveToContent();

            // Parsed as int and narrowed to ushort before the enum cast, matching the ushort value
            // WriteXml emits.
            SenixModelNumber = (SenixModelNumberType)(ushort)int.Parse(reader.ReadElementString("SenixModelNumber"), culture);
            SensorType = (Us9000SensorType)int.Parse(reader.ReadElementString("SensorType"), culture);

           
            // BodyVersion is taken from the XML as is and decides which layout GetRecordBodyBytes
            // accepts later.
            BodyVersion = ushort.Parse(reader.ReadElementString("BodyVersion"), culture);
            FirmwareVersion = byte.Parse(reader.ReadElementString("FirmwareVersion"), culture);
            NumberOfEchoLoss = byte.Parse(reader.ReadElementString("NumberOfEchoLoss"), culture);
            Temperature = float.Parse(reader.ReadElementString("Temperature"), culture);
            DistanceFiltered = float.Parse(reader.ReadElementString("DistanceFiltered"), culture);
            ZeroLevelDistance = float.Parse(reader.ReadElementString("ZeroLevelDistance"), culture);
            Level = float.Parse(reader.ReadElementString("Level"), culture);
            Velocity = float.Parse(reader.ReadElementString("Velocity"), culture);
            Flow = float.Parse(reader.ReadElementString("Flow"), culture);

            NumberOfSpikes = byte.Parse(reader.ReadElementString("NumberOfSpikes"), culture);

            // Splits on single spaces and drops empty entries, so an empty element adds nothing to
            // the list.
            var subStrings = reader.ReadElementString("DistanceSubMeasurements").Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var subString in subStrings)
            {
                _distanceSubMeasurements.Add(Convert.ToSingle(subString, culture));
            }
        }

        /// <summary>
        ///  Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> stream to which the object is serialized.</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Uses the same culture and element order that ReadXml expects.
            var culture = System.Globalization.CultureInfo.GetCultureInfo("en-US");

            // The model is written as its ushort value, so ReadXml can parse it back through int.
            writer.WriteElementString("SenixModelNumber", ((ushort)SenixModelNumber).ToString(culture));
            writer.WriteElementString("SensorType", ((int)SensorType).ToString(culture));
            writer.WriteElementString("BodyVersion", BodyVersion.ToString(culture));
            writer.WriteElementString("FirmwareVersion", FirmwareVersion.ToString(culture));
            writer.WriteElementString("NumberOfEchoLoss", NumberOfEchoLoss.ToString(culture));
            writer.WriteElementString("Temperature", Temperature.ToString(culture));
            writer.WriteElementString("DistanceFiltered", DistanceFiltered.ToString(culture));
            writer.WriteElementString("ZeroLevelDistance", ZeroLevelDistance.ToString(culture));
            writer.WriteElementString("Level", Level.ToString(culture));
            writer.WriteElementString("Velocity", Velocity.ToString(culture));
            writer.WriteElementString("Flow", Flow.ToString(culture));
            writer.WriteElementString("NumberOfSpikes", NumberOfSpikes.ToString(culture));

            var subMeasurements = new System.Text.StringBuilder();

            // Values are joined by single spaces, e.g. [1.5, 2.25] gives "1.5 2.25", the format
            // ReadXml splits.
            for (int i = 0; i < _distanceSubMeasurements.Count; i++)
            {
                if (i > 0)
                {
                    subMeasurements.Append(" ");
                }

                subMeasurements.AppendFormat(culture, "{0:G}", _distanceSubMeasurements[i]);
            }

            writer.WriteElementString("DistanceSubMeasurements", subMeasurements.ToString());
        }

        #endregion
    }
}
