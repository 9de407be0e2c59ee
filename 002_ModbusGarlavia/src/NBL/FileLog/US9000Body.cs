/*
 * Holds one US9000 log record body (sensor identity, temperature, filtered distance, level,
 * velocity, flow, zero-level distance and a list of distance sub-measurements) and converts it to
 * and from two fixed-size binary layouts and an XML form. LoadBody reads the format version from
 * the first two body bytes and passes control to LoadBody_V1 or LoadBody_V2. GetBytes uses
 * BodyFormatVersion to pick the matching writer. Sub-measurements are stored as 16-bit counts
 * whose step depends on SenixModelNumber, so the model must be set before they are converted. For
 * InPipe sensors the V2 layout stores distances 5.25 larger than the held values, and the
 * SensorType setter shifts the held distances whenever the type changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Modbus.Garlavia.NBL.FileLog
{
	public class US9000Body : TFileBody, IUS9000Body, IXmlSerializable
	{
		/// <summary>
		/// Version 1 body size is 30 bytes of fixed fields plus room for 50 two-byte
		/// sub-measurements.
		/// </summary>
		private const int BODYSIZE_V1 = 130;

		/// <summary>
		/// Version 2 body size is 31 bytes of fixed fields (one extra byte for the sensor type),
		/// then 50 two-byte sub-measurements and one unused trailing byte.
		/// </summary>
		private const int BODYSIZE_V2 = 132;

		/// <summary>
		/// Amount by which a stored V2 distance exceeds the held distance for an InPipe sensor; the
		/// SensorType setter shifts by the same amount.
		/// </summary>
		public const float InPipeOffset = 5.25f;

		private ushort _bodyFormatVersion;

		private US9000SenixModelNumberType _senixModelNumber;

		private US9000SensorType _sensorType;

		private byte _firmwareVersion;

		private bool _echoLoss;

		private float _temperature;

		private float _distanceFiltered;

		private float _level;

		private float _velocity;

		private float _flow;

		private float _zeroLevelDistance;

		private readonly List<float> _distanceSubMeasurements;

		public ushort BodyFormatVersion
		{
			get
			{
				return this._bodyFormatVersion;
			}
			set
			{
				this._bodyFormatVersion = value;
			}
		}

		public US9000SenixModelNumberType SenixModelNumber
		{
			get
			{
				return this._senixModelNumber;
			}
			set
			{
				this._senixModelNumber = value;
			}
		}

		public US9000SensorType SensorType
		{
			get
			{
				return this._sensorType;
			}
			set
			{
				// Setting the current type again returns here, so the distances are not shifted
				// twice.
				if (this._sensorType == value)
				{
					return;
				}
				// Switching to InPipe subtracts 5.25 from DistanceFiltered, ZeroLevelDistance and
				// every sub-measurement, and switching to any other value adds 5.25. For example,
				// a DistanceFiltered of 10.0 becomes 4.75 after a change to InPipe. Zero
				// sub-measurements and echo-loss distances are shifted as well.
				this._sensorType = value;
				float shift;
				if (this._sensorType == US9000SensorType.InPipe)
				{
					shift = -InPipeOffset;
				}
				else
				{
					shift = InPipeOffset;
				}
				this.DistanceFiltered += shift;
				this.ZeroLevelDistance += shift;
				for (int i = 0; i < this._distanceSubMeasurements.Count; i++)
				{
					this._distanceSubMeasurements[i] += shift;
				}
			}
		}

		public byte FirmwareVersion
		{
			get
			{
				return this._firmwareVersion;
			}
			set
			{
				this._firmwareVersion = value;
			}
		}

		public bool EchoLoss
		{
			get
			{
				return this._echoLoss;
			}
			set
			{
				this._echoLoss = value;
			}
		}

		public float Temperature
		{
			get
			{
				return this._temperature;
			}
			set
			{
				this._temperature = value;
			}
		}

		public float DistanceFiltered
		{
			get
			{
				return this._distanceFiltered;
			}
			set
			{
				this._distanceFiltered = value;
			}
		}

		public float Level
		{
			get
			{
				return this._level;
			}
			set
			{
				this._level = value;
			}
		}

		public float Velocity
		{
			get
			{
				return this._velocity;
			}
			set
			{
				this._velocity = value;
			}
		}

		public float Flow
		{
			get
			{
				return this._flow;
			}
			set
			{
				this._flow = value;
			}
		}

		public float ZeroLevelDistance
		{
			get
			{
				return this._zeroLevelDistance;
			}
			set
			{
				this._zeroLevelDistance = value;
			}
		}

		/// <summary>
		/// Returns a read-only view over the live list, so callers see later loads but cannot add
		/// or remove entries.
		/// </summary>
		public IList<float> DistanceSubMeasurements
		{
			get
			{
				return this._distanceSubMeasurements.AsReadOnly();
			}
		}

		/// <summary>
		/// XmlSerializer needs this parameterless constructor. The list must exist before Clear
		/// runs.
		/// </summary>
		public US9000Body()
		{
			this._distanceSubMeasurements = new List<float>();
			this.Clear();
		}

		public US9000Body(DateTime timeStamp, TFileLog.eRecordType recordType, TNBLDataSource.eDataSourceID dataSource)
		{
			// Only US9000 records may use this body; any other record type throws
			// ArgumentException.
			if (recordType != TFileLog.eRecordType.US9000)
			{
				throw new ArgumentException("ARecord type parameter must be US9000.");
			}
			this.m_TimeStamp = timeStamp;
			this.m_RecordType = recordType;
			this.m_DataSource = dataSource;
			this._distanceSubMeasurements = new List<float>();
			this.Clear();
		}

		/// <summary>
		/// Resets the measurement fields but leaves the header fields and EchoLoss as they are.
		/// BodyFormatVersion becomes 0, so GetBytes returns null until a version is set.
		/// </summary>
		public void Clear()
		{
			this._bodyFormatVersion = 0;
			this._senixModelNumber = US9000SenixModelNumberType.Invalid;
			// The field is written directly so that the SensorType setter's offset shift does not
			// run.
			this._sensorType = US9000SensorType.Downlooking;
			this._firmwareVersion = 0;
			this._temperature = 0f;
			this._zeroLevelDistance = 0f;
			this._distanceFiltered = 0f;
			this._level = 0f;
			this._velocity = 0f;
			this._flow = 0f;
			this._distanceSubMeasurements.Clear();
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(base.ToString());
			stringBuilder.AppendFormat("\r\nBodyFormatVersion: {0}", this.BodyFormatVersion);
			stringBuilder.AppendFormat("\r\nSenixModelNumber: {0}", this.SenixModelNumber);
			stringBuilder.AppendFormat("\r\nSensorType: {0}", this.SensorType);
			stringBuilder.AppendFormat("\r\nFirmwareVersion: {0}", this.FirmwareVersion);
			stringBuilder.AppendFormat("\r\nTemperature: {0}", this.Temperature);
			stringBuilder.AppendFormat("\r\nDistanceFiltered: {0}", this.DistanceFiltered);
			stringBuilder.AppendFormat("\r\nLevel: {0}", this.Level);
			stringBuilder.AppendFormat("\r\nVelocity: {0}", this.Velocity);
			stringBuilder.AppendFormat("\r\nFlow: {0}", this.Flow);
			stringBuilder.AppendFormat("\r\nZeroLevelDistance: {0}", this.ZeroLevelDistance);
			stringBuilder.AppendFormat("\r\nNumber of distance sub-measurements: {0}", this.DistanceSubMeasurements.Count);
			for (int i = 0; i < this.DistanceSubMeasurements.Count; i++)
			{
				stringBuilder.AppendFormat("\r\n\tRecord #{0} = {1}", i + 1, this.DistanceSubMeasurements[i]);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Divides the distance by the model's step and truncates toward zero. Example: 1.0 with
		/// step 0.003384 gives 295.5, which is stored as 295 and reads back as 0.99828. Models not
		/// listed here, Invalid among them, give 0.
		/// </summary>
		private static ushort DistanceToScaledValue(float distance, US9000SenixModelNumberType senixModel)
		{
			switch (senixModel)
			{
			case US9000SenixModelNumberType.TSPC_30S1:
			case US9000SenixModelNumberType.LVL_100:
			case US9000SenixModelNumberType.TSPC_30S2:
				return (ushort)(distance / 0.003384f);
			case US9000SenixModelNumberType.TSPC_15S:
			case US9000SenixModelNumberType.LVL_300:
				return (ushort)(distance / 0.006768f);
			case US9000SenixModelNumberType.TSPC_21S:
			case US9000SenixModelNumberType.LVL_500:
				return (ushort)(distance / 0.013536f);
			default:
				return 0;
			}
		}

		/// <summary>
		/// Does the reverse of DistanceToScaledValue by multiplying the count by the same step.
		/// Models not listed give 0 for every count. With the finest step, the largest count,
		/// 65535, reaches about 221.77.
		/// </summary>
		private static float ScaledValueToDistance(ushort scaledValue, US9000SenixModelNumberType senixModel)
		{
			switch (senixModel)
			{
			case US9000SenixModelNumberType.TSPC_30S1:
			case US9000SenixModelNumberType.LVL_100:
			case US9000SenixModelNumberType.TSPC_30S2:
				return (float)scaledValue * 0.003384f;
			case US9000SenixModelNumberType.TSPC_15S:
			case US9000SenixModelNumberType.LVL_300:
				return (float)scaledValue * 0.006768f;
			case US9000SenixModelNumberType.TSPC_21S:
			case US9000SenixModelNumberType.LVL_500:
				return (float)scaledValue * 0.013536f;
			default:
				return 0f;
			}
		}

		public override bool LoadBody(byte[] bytes, bool includesAts)
		{
			// When an ATS header is present, the base class parses it first, and a failure there
			// ends the load.
			if (includesAts && !base.LoadBody(bytes, true))
			{
				return false;
			}
			byte bodyStart = 0;
			if (includesAts)
			{
				bodyStart = ATS_HEADER_SIZE;
			}
			try
			{
				// The property is set even when the version is unknown or the load fails later.
				this.BodyFormatVersion = Utility.MakeWord(bytes[(int)bodyStart], bytes[bodyStart + 1]);
				switch (this.BodyFormatVersion)
				{
				case 1:
					return this.LoadBody_V1(bytes, includesAts);
				case 2:
					return this.LoadBody_V2(bytes, includesAts);
				}
			}
			catch
			{
				return false;
			}
			// Reached for any version other than 1 or 2. An index past the end of a short array is
			// caught above and also gives false.
			return false;
		}

		public override byte[] GetBytes()
		{
			try
			{
				// BodyFormatVersion must be 1 or 2, otherwise the result is null. An exception,
				// such as more sub-measurements than the fixed buffer holds, also gives null.
				switch (this.BodyFormatVersion)
				{
				case 1:
					return this.GetBytes_V1();
				case 2:
					return this.GetBytes_V2();
				}
			}
			catch
			{
				return null;
			}
			return null;
		}

		private byte[] GetBytes_V1()
		{
			// Layout: version at byte 0, model at 2, firmware at 4, then the six floats
			// temperature, filtered distance, level, velocity, flow and zero-level distance at 5,
			// 9, 13, 17, 21 and 25. The count is at 29 and sub-measurements start at 30. Unused
			// slots stay zero, and neither sensor type nor echo loss is stored.
			byte[] bytes = new byte[BODYSIZE_V1];
			Buffer.BlockCopy(BitConverter.GetBytes(this.BodyFormatVersion), 0, bytes, 0, 2);
			Buffer.BlockCopy(BitConverter.GetBytes((ushort)this.SenixModelNumber), 0, bytes, 2, 2);
			// Only the first byte of the two-byte short is copied, which is the low byte on
			// little-endian machines.
			Buffer.BlockCopy(BitConverter.GetBytes((short)this.FirmwareVersion), 0, bytes, 4, 1);
			Buffer.BlockCopy(BitConverter.GetBytes(this.Temperature), 0, bytes, 5, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.DistanceFiltered), 0, bytes, 9, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.Level), 0, bytes, 13, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.Velocity), 0, bytes, 17, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.Flow), 0, bytes, 21, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.ZeroLevelDistance), 0, bytes, 25, 4);
			// The count is truncated to a byte. More than 50 entries run past the 130-byte buffer,
			// and BlockCopy then throws.
			byte count = (byte)this._distanceSubMeasurements.Count;
			Buffer.BlockCopy(BitConverter.GetBytes((short)count), 0, bytes, 29, 1);
			int pos = 30;
			for (byte i = 0; i < count; i += 1)
			{
				Buffer.BlockCopy(BitConverter.GetBytes(US9000Body.DistanceToScaledValue(this._distanceSubMeasurements[(int)i], this.SenixModelNumber)), 0, bytes, pos, 2);
				pos += 2;
			}
			return bytes;
		}

		private bool LoadBody_V1(byte[] bytes, bool includesATS)
		{
			int bodyStart = 0;
			if (includesATS)
			{
				bodyStart += ATS_HEADER_SIZE;
			}
			// The array must be exactly the header plus 130 bytes; any other length is rejected
			// before any field changes.
			if (bytes.Length != BODYSIZE_V1 + bodyStart)
			{
				return false;
			}
			try
			{
				if (BitConverter.ToUInt16(bytes, bodyStart) != 1)
				{
					return false;
				}
				// V1 carries no sensor type, so SensorType keeps its previous value and no offset
				// is removed.
				this.SenixModelNumber = (US9000SenixModelNumberType)BitConverter.ToUInt16(bytes, 2 + bodyStart);
				this.FirmwareVersion = bytes[4 + bodyStart];
				this.Temperature = BitConverter.ToSingle(bytes, 5 + bodyStart);
				// V1 has no echo-loss marker, so every V1 load sets EchoLoss to false.
				this.EchoLoss = false;
				this.DistanceFiltered = BitConverter.ToSingle(bytes, 9 + bodyStart);
				this.Level = BitConverter.ToSingle(bytes, 13 + bodyStart);
				this.Velocity = BitConverter.ToSingle(bytes, 17 + bodyStart);
				this.Flow = BitConverter.ToSingle(bytes, 21 + bodyStart);
				this.ZeroLevelDistance = BitConverter.ToSingle(bytes, 25 + bodyStart);
				this._distanceSubMeasurements.Clear();
				byte count = bytes[29 + bodyStart];
				int pos = 30 + bodyStart;
				for (byte i = 0; i < count; i += 1)
				{
					// Each count is scaled with the model read above. An exception partway leaves
					// the earlier fields already changed.
					float item = US9000Body.ScaledValueToDistance(BitConverter.ToUInt16(bytes, pos), this.SenixModelNumber);
					this._distanceSubMeasurements.Add(item);
					pos += 2;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		private byte[] GetBytes_V2()
		{
			byte[] bytes = new byte[BODYSIZE_V2];
			// This is the inverse of LoadBody_V2. For InPipe, 94.75 is written as 100.0. An echo
			// loss distance and an empty (0) sub-measurement are written without the offset.
			float appliedOffset = (this.SensorType == US9000SensorType.InPipe) ? InPipeOffset : 0f;
			Buffer.BlockCopy(BitConverter.GetBytes(this.BodyFormatVersion), 0, bytes, 0, 2);
			Buffer.BlockCopy(BitConverter.GetBytes((ushort)this.SenixModelNumber), 0, bytes, 2, 2);
			// The fields are the same as in V1 with the sensor type inserted at byte 4, so each
			// later field moves by one byte: firmware at 5, floats from 6 to 29, count at 30 and
			// sub-measurements from 31.
			Buffer.BlockCopy(BitConverter.GetBytes((short)this.SensorType), 0, bytes, 4, 1);
			Buffer.BlockCopy(BitConverter.GetBytes((short)this.FirmwareVersion), 0, bytes, 5, 1);
			Buffer.BlockCopy(BitConverter.GetBytes(this.Temperature), 0, bytes, 6, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.DistanceFiltered + (this.EchoLoss ? 0f : appliedOffset)), 0, bytes, 10, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.Level), 0, bytes, 14, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.Velocity), 0, bytes, 18, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.Flow), 0, bytes, 22, 4);
			Buffer.BlockCopy(BitConverter.GetBytes(this.ZeroLevelDistance + appliedOffset), 0, bytes, 26, 4);
			byte count = (byte)this._distanceSubMeasurements.Count;
			Buffer.BlockCopy(BitConverter.GetBytes((short)count), 0, bytes, 30, 1);
			int pos = 31;
			for (byte i = 0; i < count; i += 1)
			{
				float distance = this._distanceSubMeasurements[(int)i];
				Buffer.BlockCopy(BitConverter.GetBytes(US9000Body.DistanceToScaledValue(distance == 0f ? 0f : distance + appliedOffset, this.SenixModelNumber)), 0, bytes, pos, 2);
				pos += 2;
			}
			return bytes;
		}

		private bool LoadBody_V2(byte[] bytes, bool includesATS)
		{
			int bodyStart = 0;
			if (includesATS)
			{
				bodyStart += ATS_HEADER_SIZE;
			}
			if (bytes.Length != BODYSIZE_V2 + bodyStart)
			{
				return false;
			}
			try
			{
				if (BitConverter.ToUInt16(bytes, bodyStart) != 2)
				{
					return false;
				}
				this.SenixModelNumber = (US9000SenixModelNumberType)BitConverter.ToUInt16(bytes, 2 + bodyStart);
				this.SensorType = (US9000SensorType)bytes[4 + bodyStart];
				// The sensor type is read first because it fixes the offset used for every
				// distance below. The setter's shift of the old values has no lasting effect
				// because they are all overwritten or cleared.
				float appliedOffset = (this.SensorType == US9000SensorType.InPipe) ? InPipeOffset : 0f;
				this.FirmwareVersion = bytes[5 + bodyStart];
				this.Temperature = BitConverter.ToSingle(bytes, 6 + bodyStart);
				this.DistanceFiltered = BitConverter.ToSingle(bytes, 10 + bodyStart);
				// A stored filtered distance below 0.01 marks echo loss and is kept without the
				// offset. Example for InPipe: 0.005 stays 0.005 with EchoLoss true, while 30.25
				// becomes 25.0.
				this.EchoLoss = (this.DistanceFiltered < 0.01f);
				if (!this.EchoLoss)
				{
					this.DistanceFiltered -= appliedOffset;
				}
				this.Level = BitConverter.ToSingle(bytes, 14 + bodyStart);
				this.Velocity = BitConverter.ToSingle(bytes, 18 + bodyStart);
				this.Flow = BitConverter.ToSingle(bytes, 22 + bodyStart);
				// Unlike the filtered distance, ZeroLevelDistance always has the offset removed.
				this.ZeroLevelDistance = BitConverter.ToSingle(bytes, 26 + bodyStart) - appliedOffset;
				this._distanceSubMeasurements.Clear();
				byte count = bytes[30 + bodyStart];
				int pos = 31 + bodyStart;
				for (byte i = 0; i < count; i += 1)
				{
					ushort scaledValue = BitConverter.ToUInt16(bytes, pos);
					// A zero count marks an empty slot and stays 0. Example with TSPC_30S1 and
					// InPipe: a count of 3000 gives 10.152, which is held as 4.902.
					if (scaledValue == 0)
					{
						this._distanceSubMeasurements.Add(0f);
					}
					else
					{
						float distance = US9000Body.ScaledValueToDistance(scaledValue, this.SenixModelNumber);
						this._distanceSubMeasurements.Add(distance - appliedOffset);
					}
					pos += 2;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// No schema is supplied; the XML shape is defined only by ReadXml and WriteXml.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// A fixed en-US culture keeps the decimal points and timestamp format the same on any
			// machine, so output from WriteXml reads back here.
			CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
			reader.MoveToContent();
			// This is checked before ReadStartElement moves past the element. An empty US9000Body
			// element returns with every field unchanged, and the element must be named
			// US9000Body.
			bool isEmptyElement = reader.IsEmptyElement;
			reader.ReadStartElement("US9000Body");
			if (isEmptyElement)
			{
				return;
			}
			// ReadElementString reads elements strictly in order, so this sequence must match
			// WriteXml exactly. The timestamp keeps whole seconds only.
			this.m_TimeStamp = DateTime.ParseExact(reader.ReadElementString("Timestamp"), "MM-dd-yyyy HH:mm:ss", culture);
			this.m_RecordType = (TFileLog.eRecordType)int.Parse(reader.ReadElementString("RecordType"), culture);
			this.m_DataSource = (TNBLDataSource.eDataSourceID)int.Parse(reader.ReadElementString("DataSource"), culture);
			this.BodyFormatVersion = ushort.Parse(reader.ReadElementString("BodyFormatVersion"), culture);
			// The sensor type is set before the distances, which are read as they are kept.
			this.SenixModelNumber = (US9000SenixModelNumberType)int.Parse(reader.ReadElementString("SenixModelNumber"), culture);
			this.SensorType = (US9000SensorType)int.Parse(reader.ReadElementString("SensorType"), culture);
			this.FirmwareVersion = byte.Parse(reader.ReadElementString("FirmwareVersion"), culture);
			this.EchoLoss = bool.Parse(reader.ReadElementString("EchoLoss"));
			this.Temperature = float.Parse(reader.ReadElementString("Temperature"), culture);
			this.DistanceFiltered = float.Parse(reader.ReadElementString("DistanceFiltered"), culture);
			this.ZeroLevelDistance = float.Parse(reader.ReadElementString("ZeroLevelDistance"), culture);
			this.Level = float.Parse(reader.ReadElementString("Level"), culture);
			this.Velocity = float.Parse(reader.ReadElementString("Velocity"), culture);
			this.Flow = float.Parse(reader.ReadElementString("Flow"), culture);
			// The values are space-separated and already corrected, so no offset is applied here.
			string text = reader.ReadElementString("DistanceSubMeasurements");
			this._distanceSubMeasurements.Clear();
			char[] separator = new char[]
			{
				' '
			};
			// Repeated spaces are skipped, and an empty element gives an empty list.
			foreach (string s in text.Split(separator, StringSplitOptions.RemoveEmptyEntries))
			{
				this._distanceSubMeasurements.Add(Convert.ToSingle(s, culture));
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Writes only the child elements; the serializer writes the enclosing element, whose name
		/// ReadXml requires to be US9000Body.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
			writer.WriteElementString("Timestamp", this.Timestamp.ToString("MM-dd-yyyy HH:mm:ss", culture));
			writer.WriteElementString("RecordType", ((int)this.RecordType).ToString(culture));
			writer.WriteElementString("DataSource", ((int)this.DataSource).ToString(culture));
			writer.WriteElementString("BodyFormatVersion", this.BodyFormatVersion.ToString(culture));
			writer.WriteElementString("SenixModelNumber", ((int)this.SenixModelNumber).ToString(culture));
			writer.WriteElementString("SensorType", ((int)this.SensorType).ToString(culture));
			writer.WriteElementString("FirmwareVersion", this.FirmwareVersion.ToString(culture));
			// bool.ToString gives True or False, which bool.Parse in ReadXml accepts.
			writer.WriteElementString("EchoLoss", this.EchoLoss.ToString());
			writer.WriteElementString("Temperature", this.Temperature.ToString(culture));
			// Distances are written as held, so for InPipe sensors they already have the offset
			// removed.
			writer.WriteElementString("DistanceFiltered", this.DistanceFiltered.ToString(culture));
			writer.WriteElementString("ZeroLevelDistance", this.ZeroLevelDistance.ToString(culture));
			writer.WriteElementString("Level", this.Level.ToString(culture));
			writer.WriteElementString("Velocity", this.Velocity.ToString(culture));
			writer.WriteElementString("Flow", this.Flow.ToString(culture));
			StringBuilder stringBuilder = new StringBuilder();
			// Values are joined with single spaces to match the split in ReadXml.
			for (int i = 0; i < this._distanceSubMeasurements.Count; i++)
			{
				if (i > 0)
				{
					stringBuilder.Append(" ");
				}
				stringBuilder.AppendFormat(culture, "{0:G}", new object[]
				{
					this._distanceSubMeasurements[i]
				});
			}
			writer.WriteElementString("DistanceSubMeasurements", stringBuilder.ToString());
		}
	}
}
