using System;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
	/// <summary>
	/// Represents a FLO-TOTE 3 file log record.
	/// </summary>
	public class FloTote3RecordBody : RecordBodyBase, IFloTote3RecordBody, IXmlSerializable
	{
		/// <summary>
		/// Version 1 body length: the last field, Flow, occupies offsets 48 to 51.
		/// </summary>
		private const int Version1BodySize = 52;

		/// <summary>
		/// Gets the file log record type.
		/// </summary>
		public override FileLogRecordType RecordType { get { return FileLogRecordType.FloTote; } }

		/// <summary>
		/// Gets or sets the record body version associated with this instance.
		/// </summary>
		public override UInt16 BodyVersion { get; protected set; }

		/// <summary>
		/// Gets the FLO-TOTE firmware version.
		/// </summary>
		public Single FirmwareVersion { get; private set; }

		/// <summary>
		/// Gets the FLO-TOTE serial number.
		/// </summary>
		public String SerialNumber { get; private set; }

		/// <summary>
		/// Gets the FLO-TOTE hardware version.
		/// </summary>
		public UInt16 HardwareVersion { get; private set; }

		/// <summary>
		/// Gets the FLO-TOTE calibration time.
		/// </summary>
		public DateTime CalibrationTime { get; private set; }

		/// <summary>
		/// Gets the FLO-TOTE point velocity.
		/// </summary>
		public Single PointVelocity { get; private set; }

		/// <summary>
		/// Gets the raw water level.
		/// </summary>
		public Single RawLevel { get; private set; }

		/// <summary>
		/// Gets the conductivity.
		/// </summary>
		public Single Conductivity { get; private set; }

		/// <summary>
		/// Gets the temperature.
		/// </summary>
		public Single Temperature { get; private set; }

		/// <summary>
		/// Gets the level.
		/// </summary>
		public Single Level { get; private set; }

		/// <summary>
		/// Gets the velocity.
		/// </summary>
		public Single Velocity { get; private set; }

		/// <summary>
		/// Gets the flow.
		/// </summary>
		public Single Flow { get; private set; }

		/// <summary>
		/// Loads settings from the specified data.
		/// </summary>
		internal override void LoadFromBytes(byte[] data)
		{
			// Binary loading is not supported for this record type; every call throws.
			throw new NotImplementedException("FLO-TOTE 3 not supported.");
		}

		/// <summary>
		/// Gets right record body bytes.
		/// </summary>
		internal override byte[] GetRecordBodyBytes()
		{
			// Binary output is not supported for this record type; every call throws.
			throw new NotImplementedException("FLO-TOTE 3 not supported.");
		}

		/// <summary>
		/// Loads version 1 from the specified data.
		/// Assumes bodyData array contains the complete FileLog body data.
		/// </summary>
		private void LoadFromBytesVersion1(byte[] bodyData)
		{			
			// A body longer than 52 bytes is accepted, and the extra bytes are ignored.
			if (bodyData.Length < Version1BodySize)
				throw new ArgumentException("File log body record size incorrect.", "bodyData");

			// Offsets 0 and 1 hold the body version, so FirmwareVersion starts at offset 2.
			FirmwareVersion = BitConverter.ToSingle(bodyData, 2);
			var serNum = new System.Text.StringBuilder("");
			// The serial number is a 12-byte field at offsets 6 to 17. It ends at the first zero
			// byte, and each byte becomes one character.
			for (int i = 0; i < 12; i++)
			{
				if (bodyData[i + 6] == 0)
					break;
				serNum.Append(Convert.ToChar(bodyData[i + 6]));
			}
			SerialNumber = serNum.ToString();
			// The hardware version is 2 bytes, so the calibration seconds start right after it at
			// offset 20.
			HardwareVersion = BitConverter.ToUInt16(bodyData, 18);
			CalibrationTime = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(bodyData, 20));
			PointVelocity = BitConverter.ToSingle(bodyData, 24);
			RawLevel = BitConverter.ToSingle(bodyData, 28);
			Conductivity = BitConverter.ToSingle(bodyData, 32);
			Temperature = BitConverter.ToSingle(bodyData, 36);
			Level = BitConverter.ToSingle(bodyData, 40);
			Velocity = BitConverter.ToSingle(bodyData, 44);
			Flow = BitConverter.ToSingle(bodyData, 48);
		}

		/// <summary>
		/// Gets the record body bytes for version 1.
		/// </summary>
		private byte[] GetRecordBodyBytesVersion1()
		{
			// The serial number must be exactly 12 characters to fill the whole field.
			if (SerialNumber.Length != 12)
				throw new InvalidOperationException("Invalid SerialNumber.");

			var data = new Byte[Version1BodySize];
			// Version 1 is always written at offset 0, whatever BodyVersion holds.
			Array.Copy(BitConverter.GetBytes((UInt16)1), 0, data, 0, 2);
			Array.Copy(BitConverter.GetBytes(FirmwareVersion), 0, data, 2, 4);
			var serNumChars = SerialNumber.ToCharArray();
			for (int i = 0; i < 12; i++)
			{
				if (i < serNumChars.Length)
					data[i + 6] = Convert.ToByte(serNumChars[i]);
				else
					data[i + 6] = 0;
			}
			Array.Copy(BitConverter.GetBytes(HardwareVersion), 0, data, 18, 2);
			Array.Copy(BitConverter.GetBytes(Y2KTime.SecondsFromTime(CalibrationTime)), 0, data, 20, 4);
			Array.Copy(BitConverter.GetBytes(PointVelocity), 0, data, 24, 4);
			Array.Copy(BitConverter.GetBytes(RawLevel), 0, data, 28, 4);
			Array.Copy(BitConverter.GetBytes(Conductivity), 0, data, 32, 4);
			Array.Copy(BitConverter.GetBytes(Temperature), 0, data, 36, 4);
			Array.Copy(BitConverter.GetBytes(Level), 0, data, 40, 4);
			Array.Copy(BitConverter.GetBytes(Velocity), 0, data, 44, 4);
			Array.Copy(BitConverter.GetBytes(Flow), 0, data, 48, 4);
		
			return data;
		}

		/// <summary>
		/// This method is reserved and should not be used.
		/// </summary>
		public XmlSchema GetSchema()
		{
			// XML is not supported for this record type; the three IXmlSerializable members all
			// throw.
			throw new NotImplementedException();
		}

		/// <summary>
		/// Reads the XML.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Write the XML.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			throw new NotImplementedException();
		}
	}
}
