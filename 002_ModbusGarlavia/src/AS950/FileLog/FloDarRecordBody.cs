using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
	/// <summary>
	/// Represents a FLO-DAR file log record.
	/// </summary>
	public class FloDarRecordBody : RecordBodyBase, IFloDarRecordBody, IXmlSerializable
	{
		/// <summary>
		/// Holds the FFT values in record order; the first two entries double as the low and high
		/// FFT indexes.
		/// </summary>
		private readonly List<UInt16> _fftData = new List<UInt16>();
		
		/// <summary>
		/// Version 1 body length in bytes: the fixed fields fill offsets 0 to 71, and the FFT block
		/// starts at offset 72.
		/// </summary>
		private const int Version1BodySize = 2124;
		/// <summary>
		/// Number of 16-bit FFT values a version 1 body carries, including the low and high indexes
		/// at the front.
		/// </summary>
		private const int Version1FftDataCount = 1026;
		
		/// <summary>
		/// Gets the file log record type.
		/// </summary>
		public override FileLogRecordType RecordType { get { return FileLogRecordType.FloDar; } }

		/// <summary>
		/// Gets or sets the record body version associated with this instance.
		/// </summary>
		public override UInt16 BodyVersion { get; protected set; }

		/// <summary>
		/// Gets the FLO-DAR boot firmware version.
		/// </summary>
		public Single BootFirmwareVersion { get; private set; }

		/// <summary>
		/// Gets the FLO-DAR application firmware version.
		/// </summary>
		public Single ApplicationFirmwareVersion { get; private set; }

		/// <summary>
		/// Gets the FLO-DAR serial number.
		/// </summary>
		public String SerialNumber { get; private set; }

		/// <summary>
		/// Gets the FLO-DAR calibration time.
		/// </summary>
		public DateTime CalibrationTime { get; private set; }

		/// <summary>
		/// Gets the FLO-DAR surface velocity.
		/// </summary>
		public Single SurfaceVelocity { get; private set; }

		/// <summary>
		/// Gets the distance.
		/// </summary>
		public Single Distance { get; private set; }

		/// <summary>
		/// Gets the minimum distance.
		/// </summary>
		public Single MinimumDistance { get; private set; }

		/// <summary>
		/// Gets the maximum distance.
		/// </summary>
		public Single MaximumDistance { get; private set; }

		/// <summary>
		/// Gets the number of distance readings.
		/// </summary>
		public UInt16 NumberOfDistanceReadings { get; private set; }

		/// <summary>
		/// Gets the temperature.
		/// </summary>
		public Single Temperature { get; private set; }

		/// <summary>
		/// Gets the surcharge level.
		/// </summary>
		public Single SurchargeLevel { get; private set; }

		/// <summary>
		/// Gets the PMR value.
		/// </summary>
		public Single Pmr { get; private set; }

		/// <summary>
		/// Gets the NOS value.
		/// </summary>
		public Single Nos { get; private set; }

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
		/// Gets the FFT data (1026 UInt16's).
		/// The first two values are the FFT low and high indexes.
		/// </summary>
		public IList<UInt16> FftData
		{
			get
			{
				// Returns a read-only view over the internal list, so callers can read the FFT
				// data but not change it.
				return _fftData.AsReadOnly();
			}
		}

		/// <summary>
		/// Gets the FFT low index.
		/// </summary>
		public UInt16 FFTLowIndex
		{
			get
			{
				// Only the index pair present, or less, counts as no FFT data, so both index
				// getters report 0 in that case.
				if (_fftData.Count <= 2)
					return 0;
				return _fftData[0];
			}
		}

		/// <summary>
		/// Gets the FFT high index.
		/// </summary>
		public UInt16 FFTHighIndex
		{
			get
			{
				if (_fftData.Count <= 2)
					return 0;
				return _fftData[1];
			}
		}

		/// <summary>
		/// Loads settings from the specified data.
		/// </summary>
		internal override void LoadFromBytes(byte[] data)
		{
			// Binary loading is not supported for this record type; every call throws.
			throw new NotImplementedException("FLO-DAR not supported.");
		}

		/// <summary>
		/// Gets right record body bytes.
		/// </summary>
		internal override byte[] GetRecordBodyBytes()
		{
			// Binary output is not supported for this record type; every call throws.
			throw new NotImplementedException("FLO-DAR not supported.");
		}

		/// <summary>
		/// Loads version 1 from the specified data.
		/// Assumes bodyData array contains the complete FileLog body data.
		/// </summary>
		private void LoadFromBytesVersion1(byte[] bodyData)
		{			
			// A body longer than the version 1 size is accepted, and any bytes past the known
			// fields are ignored.
			if (bodyData.Length < Version1BodySize)
				throw new ArgumentException("File log body record size incorrect.", "bodyData");

			// Offsets 0 and 1 hold the body version, so the fields start at offset 2. Multi-byte
			// values use BitConverter and therefore the machine's byte order.
			BootFirmwareVersion = BitConverter.ToSingle(bodyData, 2);
			ApplicationFirmwareVersion = BitConverter.ToSingle(bodyData, 6);
			var serNum = new System.Text.StringBuilder("");
			// The serial number is a 12-byte field at offsets 10 to 21. It ends at the first zero
			// byte, and each byte maps directly to one character.
			for (int i = 0; i < 12; i++)
			{
				if (bodyData[i + 10] == 0)
					break;
				serNum.Append(Convert.ToChar(bodyData[i + 10]));
			}
			SerialNumber = serNum.ToString();
			// The calibration time is stored as a 32-bit seconds count and converted to a DateTime
			// by Y2KTime.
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
			var fftData = new UInt16[Version1FftDataCount];
			Buffer.BlockCopy(bodyData, 72, fftData, 0, Version1FftDataCount * 2);
			_fftData.AddRange(fftData);
		}

		/// <summary>
		/// Gets the record body bytes for version 1.
		/// </summary>
		private byte[] GetRecordBodyBytesVersion1()
		{
			// The serial number must be exactly 12 characters, so every one of its bytes is filled
			// from the string.
			if (SerialNumber.Length != 12)
				throw new InvalidOperationException("Invalid SerialNumber.");
			// Writing requires exactly the version 1 number of FFT values.
			if (_fftData.Count != Version1FftDataCount)
				throw new InvalidOperationException("Invalid FFT data.");

			var data = new Byte[Version1BodySize];
			// Version 1 is always written at offset 0, whatever BodyVersion holds.
			Array.Copy((BitConverter.GetBytes((UInt16)1)), 0, data, 0, 2);
			Array.Copy((BitConverter.GetBytes(BootFirmwareVersion)), 0, data, 2, 4);
			Array.Copy((BitConverter.GetBytes(ApplicationFirmwareVersion)), 0, data, 6, 4);
			var serNumChars = SerialNumber.ToCharArray();
			for (int i = 0; i < 12; i++)
			{
				if (i < serNumChars.Length)
					data[i + 10] = Convert.ToByte(serNumChars[i]);
				else
					data[i + 10] = 0;
			}
			Array.Copy((BitConverter.GetBytes(Y2KTime.SecondsFromTime(CalibrationTime))), 0, data, 22, 4);
			Array.Copy((BitConverter.GetBytes(SurfaceVelocity)), 0, data, 26, 4);
			Array.Copy((BitConverter.GetBytes(Distance)), 0, data, 30, 4);
			Array.Copy((BitConverter.GetBytes(MinimumDistance)), 0, data, 34, 4);
			Array.Copy((BitConverter.GetBytes(MaximumDistance)), 0, data, 38, 4);
			Array.Copy((BitConverter.GetBytes(NumberOfDistanceReadings)), 0, data, 42, 2);
			Array.Copy((BitConverter.GetBytes(Temperature)), 0, data, 44, 4);
			Array.Copy((BitConverter.GetBytes(SurchargeLevel)), 0, data, 48, 4);
			Array.Copy((BitConverter.GetBytes(Pmr)), 0, data, 52, 4);
			Array.Copy((BitConverter.GetBytes(Nos)), 0, data, 56, 4);
			Array.Copy((BitConverter.GetBytes(Level)), 0, data, 60, 4);
			Array.Copy((BitConverter.GetBytes(Velocity)), 0, data, 64, 4);
			Array.Copy((BitConverter.GetBytes(Flow)), 0, data, 68, 4);
			Buffer.BlockCopy(_fftData.ToArray(), 0, data, 72, Version1FftDataCount * 2);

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
