/*
 * Converts a pH file log record body between a fixed 126-byte binary layout and XML, and exposes
 * the decoded fields as read-only properties. LoadFromBytes reads the version word in the first
 * two bytes and hands the array to LoadFromBytesVersion1, which decodes each field at a fixed
 * offset. GetRecordBodyBytes checks BodyVersion and calls GetRecordBodyBytesVersion1, which writes
 * the same offsets back. WriteXml and ReadXml round-trip the same properties as named elements in
 * one fixed order, using en-US formatting. Both the byte path and the XML path fill the same
 * properties and the shared sub-measurement list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
	/// <summary>
	/// Represents a pH file log record.
	/// </summary>
	public class pHRecordBody : RecordBodyBase, IpHRecordBody, IXmlSerializable
	{
		/// <summary>
		/// Filled by LoadFromBytesVersion1 or ReadXml and exposed through PHSubMeasurements; the
		/// byte layout has room for at most Version1SubMeasurementCount entries.
		/// </summary>
		private readonly List<Single> _pHSubMeasurements = new List<Single>();
		
		/// <summary>
		/// Byte offsets 0 to 125: the last field ends at 124, and byte 125 is a trailing marker
		/// written on output.
		/// </summary>
		private const int Version1BodySize = 126;
		/// <summary>
		/// Sixteen 4-byte slots starting at offset 57 occupy bytes 57 to 120, so the averaged value
		/// begins at 121.
		/// </summary>
		private const int Version1SubMeasurementCount = 16;

		/// <summary>
		/// Gets the file log record type.
		/// </summary>
		public override FileLogRecordType RecordType { get { return FileLogRecordType.pH; } }

		/// <summary>
		/// Gets or sets the record body version associated with this instance.
		/// </summary>
		public override UInt16 BodyVersion { get; protected set; }

		/// <summary>
		/// Gets the pH application firmware version.
		/// </summary>
		public Single ApplicationFirmwareVersion { get; private set; }

		/// <summary>
		/// Gets the pH serial number.
		/// </summary>
		public String SerialNumber { get; private set; }

		/// <summary>
		/// Gets the measured pH value.
		/// </summary>
		public Single MeasuredpHValue { get; private set; }

		/// <summary>
		/// Gets the measured temperature.
		/// </summary>
		public Single MeasuredTemperature { get; private set; }

		/// <summary>
		/// Gets the measured pH voltage.
		/// </summary>
		public Single MeasuredpHVoltage { get; private set; }

		/// <summary>
		/// Gets the filter size.
		/// </summary>
		public UInt16 FilterSize { get; private set; }

		/// <summary>
		/// Gets the pH slope.
		/// </summary>
		public Single pHSlope { get; private set; }

		/// <summary>
		/// Gets the pH offset.
		/// </summary>
		public Single pHOffset { get; private set; }

		/// <summary>
		/// Gets the electrode resistance.
		/// </summary>
		public Single ActElectrodeResistance { get; private set; }

		/// <summary>
		/// Gets the standard electrode resistance.
		/// </summary>
		public Single StdElectrodeResistance { get; private set; }

		/// <summary>
		/// Gets the raw sensor ADC counts.
		/// </summary>
		public UInt32 RawSensorAdcCounts { get; private set; }

		/// <summary>
		/// Gets the raw temperature ADC counts.
		/// </summary>
		public UInt32 RawTemperatureAdcCounts { get; private set; }

		/// <summary>
		/// Gets the last pH measurement type.
		/// </summary>
		public pHMeasurementType MeasurementType { get; private set; }

		/// <summary>
		/// Gets the buffer type.
		/// </summary>
		public pHBufferType BufferType { get; private set; }

		/// <summary>
		/// Gets the electrode state.
		/// </summary>
		public pHElectrodeStateType ElectrodeState { get; private set; }

		/// <summary>
		/// Gets the AC frequency.
		/// </summary>
		public pHAcFrequencyType AcFrequency { get; private set; }

		/// <summary>
		/// Gets the impedance status.
		/// </summary>
		public pHImpedanceStatusType ImpedanceStatus { get; private set; }

		/// <summary>
		/// Gets the last pH calibration date.
		/// </summary>
		public DateTime LastCalibrationDate { get; private set; }

		/// <summary>
		/// Gets the pH sub-measurements.
		/// </summary>
		public IList<Single> PHSubMeasurements
		{
			get
			{
				// ReadOnlyCollection is a view over the list, so callers cannot modify it but do
				// see later loads.
				return _pHSubMeasurements.AsReadOnly();
			}
		}

		/// <summary>
		/// Gets the averaged pH value.
		/// </summary>
		public Single AveragedpHValue { get; private set; }

		/// <summary>
		/// Loads settings from the specified data.
		/// </summary>
		internal override void LoadFromBytes(byte[] data)
		{
			// Thrown before the try block, so this exception is not wrapped into
			// InvalidOperationException.
			if (data == null) throw new ArgumentNullException("data");
			try
			{
				// Clears values from an earlier load so the version-1 loop does not append to
				// them.
				_pHSubMeasurements.Clear();
				// An array shorter than two bytes throws here, and the catch below wraps that
				// exception.
				BodyVersion = BitConverter.ToUInt16(data, 0);
				switch (BodyVersion)
				{
					case 1:
						LoadFromBytesVersion1(data);
						break;
					default:
						throw new InvalidOperationException(String.Format("pH file body version '{0}' not supported.", BodyVersion));
				}
			}
			catch (Exception ex)
			{
				// InvalidOperationException, including the unsupported-version error, passes
				// through unchanged; anything else, such as the ArgumentException from the size
				// check, is wrapped with the original as its inner exception.
				if (ex is InvalidOperationException)
					throw;
				throw new InvalidOperationException("Error loading file log body.", ex);
			}
		}

		/// <summary>
		/// Gets right record body bytes.
		/// </summary>
		internal override byte[] GetRecordBodyBytes()
		{
			try
			{
				// A new instance has BodyVersion 0, so it cannot produce bytes until a load has
				// set the version to 1.
				switch (BodyVersion)
				{
					case 1:
						return GetRecordBodyBytesVersion1();
				}
				throw new InvalidOperationException(String.Format("pH file body version '{0}' not supported.", BodyVersion));
			}
			catch (Exception ex)
			{
				// Wraps other failures, such as FormatException from a non-hex SerialNumber, into
				// InvalidOperationException.
				if (ex is InvalidOperationException)
					throw;
				throw new InvalidOperationException("Error getting file log body data.", ex);
			}
		}

		/// <summary>
		/// Loads version 1 from the specified data.
		/// Assumes bodyData array contains the complete FileLog body data.
		/// </summary>
		private void LoadFromBytesVersion1(byte[] bodyData)
		{			
			// Longer arrays are accepted, and bytes past offset 125 are ignored.
			if (bodyData.Length < Version1BodySize)
				throw new ArgumentException("pH body record size incorrect.", "bodyData");

			// Body version is 2 bytes.
			ApplicationFirmwareVersion = BitConverter.ToSingle(bodyData, 2);
			// Six raw bytes become twelve uppercase hex digits; for example, bytes 01 AB 00 FF 10
			// 2C give "01AB00FF102C". GetRecordBodyBytesVersion1 parses these pairs back into
			// bytes.
			SerialNumber = BitConverter.ToString(bodyData, 6, 6).Replace("-", String.Empty);
			MeasuredpHValue = BitConverter.ToSingle(bodyData, 12);
			MeasuredTemperature = BitConverter.ToSingle(bodyData, 16);
			MeasuredpHVoltage = BitConverter.ToSingle(bodyData, 20);
			FilterSize = BitConverter.ToUInt16(bodyData, 24);
			pHSlope = BitConverter.ToSingle(bodyData, 26);
			pHOffset = BitConverter.ToSingle(bodyData, 30);
			ActElectrodeResistance = BitConverter.ToSingle(bodyData, 34);
			StdElectrodeResistance = BitConverter.ToSingle(bodyData, 38);
			RawSensorAdcCounts = BitConverter.ToUInt32(bodyData, 42);
			RawTemperatureAdcCounts = BitConverter.ToUInt32(bodyData, 46);
			// Bits 0 to 4 each hold one two-valued setting. For example, 0x05 sets bits 0 and 2,
			// giving MeasurementType 1, BufferType 0, ElectrodeState 1, AcFrequency 0 and
			// ImpedanceStatus 0.
			var statusByte = bodyData[50];
			MeasurementType = (pHMeasurementType)(byte)((statusByte >> 0) & 1);
			BufferType = (pHBufferType)(byte)((statusByte >> 1) & 1);
			ElectrodeState = (pHElectrodeStateType)(byte)((statusByte >> 2) & 1);
			AcFrequency = (pHAcFrequencyType)(byte)((statusByte >> 3) & 1);
			ImpedanceStatus = (pHImpedanceStatusType)(byte)((statusByte >> 4) & 1);
			// Reads offsets 51 to 54. Byte 55 is not read here and is left as zero on write.
			LastCalibrationDate = Y2KTime.TimeFromSeconds(BitConverter.ToUInt32(bodyData, 51));
			// A count byte at offset 56 says how many of the sixteen float slots that follow hold
			// data.
			var subMeasurementCount = (int)bodyData[56];
			for (int i = 0; i < subMeasurementCount; i++)
			{
				// Slot i starts at 57 + 4i; for example, i = 2 reads bytes 65 to 68.
				var subMeasurement = BitConverter.ToSingle(bodyData, 57 + (i * 4));
				_pHSubMeasurements.Add(subMeasurement);
			}
			// Read from its fixed offset whatever the sub-measurement count is.
			AveragedpHValue = BitConverter.ToSingle(bodyData, 121);
		}

		/// <summary>
		/// Gets the record body bytes for version 1.
		/// </summary>
		private byte[] GetRecordBodyBytesVersion1()
		{
			// Exactly twelve characters are needed, because each pair of characters becomes one of
			// the six serial bytes.
			if (SerialNumber.Length != 12)
				throw new InvalidOperationException("Invalid SerialNumber.");

			var data = new Byte[Version1BodySize];
			// The version word is always written as 1, because this method only produces the
			// version-1 layout.
			Array.Copy((BitConverter.GetBytes((UInt16)1)), 0, data, 0, 2);
			Array.Copy((BitConverter.GetBytes(ApplicationFirmwareVersion)), 0, data, 2, 4);
			// Pair i fills byte 6 + i; for example, "AB" at i = 1 becomes 0xAB at offset 7. Any
			// character outside 0-9 and A-F throws FormatException.
			for (int i = 0; i < 6; i++)
				data[i + 6] = Byte.Parse(SerialNumber.Substring(i * 2, 2), NumberStyles.HexNumber);
			Array.Copy((BitConverter.GetBytes(MeasuredpHValue)), 0, data, 12, 4);
			Array.Copy((BitConverter.GetBytes(MeasuredTemperature)), 0, data, 16, 4);
			Array.Copy((BitConverter.GetBytes(MeasuredpHVoltage)), 0, data, 20, 4);
			Array.Copy((BitConverter.GetBytes(FilterSize)), 0, data, 24, 2);
			Array.Copy((BitConverter.GetBytes(pHSlope)), 0, data, 26, 4);
			Array.Copy((BitConverter.GetBytes(pHOffset)), 0, data, 30, 4);
			Array.Copy((BitConverter.GetBytes(ActElectrodeResistance)), 0, data, 34, 4);
			Array.Copy((BitConverter.GetBytes(StdElectrodeResistance)), 0, data, 38, 4);
			Array.Copy((BitConverter.GetBytes(RawSensorAdcCounts)), 0, data, 42, 4);
			Array.Copy((BitConverter.GetBytes(RawTemperatureAdcCounts)), 0, data, 46, 4);
			// Packs the five settings into bits 0 to 4, the reverse of the decode. Only the lowest
			// bit of each value is kept.
			byte statusByte = 0x00;
			statusByte |= (byte)((byte)MeasurementType & 1);
			statusByte |= (byte)(((byte)BufferType & 1) << 1);
			statusByte |= (byte)(((byte)ElectrodeState & 1) << 2);
			statusByte |= (byte)(((byte)AcFrequency & 1) << 3);
			statusByte |= (byte)(((byte)ImpedanceStatus & 1) << 4);
			data[50] = statusByte;
			// Byte 55 is never assigned, so it stays zero in the new array.
			Array.Copy((BitConverter.GetBytes(Y2KTime.SecondsFromTime(LastCalibrationDate))), 0, data, 51, 4);
			// Records how many slots are real. For example, with 3 entries, data[56] = 3 and slots
			// 3 to 15 are written as 0.
			byte subMeasurementCount = (byte)_pHSubMeasurements.Count;
			data[56] = subMeasurementCount;
			// All sixteen slots are always written, so the layout keeps its fixed size whatever
			// the count is.
			for (int i = 0; i < Version1SubMeasurementCount; i++)
			{
				Single subMeasurement = 0;
				if (i < subMeasurementCount)
					subMeasurement = _pHSubMeasurements[i];
				Buffer.BlockCopy((BitConverter.GetBytes(subMeasurement)), 0, data, 57 + (i * 4), 4);
			}
			Array.Copy((BitConverter.GetBytes(AveragedpHValue)), 0, data, 121, 4);
			// Fills the last byte of the 126-byte body with a fixed 0xFF.
			data[125] = 0xff;

			return data;
		}

		/// <summary>
		/// This method is reserved and should not be used.
		/// </summary>
		public XmlSchema GetSchema()
		{
			// Returning null is the usual behaviour for IXmlSerializable.GetSchema.
			return null;
		}

		/// <summary>
		/// Reads the XML.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			// A fixed culture makes numbers parse with '.' as the decimal separator whatever the
			// thread culture is, matching WriteXml.
			var culture = CultureInfo.GetCultureInfo("en-US");
			reader.MoveToContent();
			// ReadElementString reads elements in sequence, so this order must match WriteXml
			// exactly or the read fails on an unexpected element name.
			SerialNumber = reader.ReadElementString("SerialNumber");
			BodyVersion = UInt16.Parse(reader.ReadElementString("BodyVersion"), culture);
			MeasuredpHValue = Single.Parse(reader.ReadElementString("MeasuredpHValue"), culture);
			MeasuredTemperature = Single.Parse(reader.ReadElementString("MeasuredTemperature"), culture);
			MeasuredpHVoltage = Single.Parse(reader.ReadElementString("MeasuredpHVoltage"), culture);
			ApplicationFirmwareVersion = Single.Parse(reader.ReadElementString("ApplicationFirmwareVersion"), culture);
			FilterSize = Byte.Parse(reader.ReadElementString("FilterSize"), culture);
			pHSlope = Single.Parse(reader.ReadElementString("pHSlope"), culture);
			pHOffset = Single.Parse(reader.ReadElementString("pHOffset"), culture);
			ActElectrodeResistance = Single.Parse(reader.ReadElementString("ActElectrodeResistance"), culture);
			StdElectrodeResistance = Single.Parse(reader.ReadElementString("StdElectrodeResistance"), culture);
			RawSensorAdcCounts = UInt32.Parse(reader.ReadElementString("RawSensorAdcCounts"), culture);
			RawTemperatureAdcCounts = UInt32.Parse(reader.ReadElementString("RawTemperatureAdcCounts"), culture);
			MeasurementType = (pHMeasurementType)(byte)Int32.Parse(reader.ReadElementString("MeasurementType"), culture);
			BufferType = (pHBufferType)(byte)Int32.Parse(reader.ReadElementString("BufferType"), culture);
			ElectrodeState = (pHElectrodeStateType)(byte)Int32.Parse(reader.ReadElementString("ElectrodeState"), culture);
			AcFrequency = (pHAcFrequencyType)(byte)Int32.Parse(reader.ReadElementString("AcFrequency"), culture);
			ImpedanceStatus = (pHImpedanceStatusType)(byte)Int32.Parse(reader.ReadElementString("ImpedanceStatus"), culture);
			LastCalibrationDate = DateTime.ParseExact(reader.ReadElementString("LastCalibrationDate"), "MM-dd-yyyy HH:mm:ss", culture);
			AveragedpHValue = Single.Parse(reader.ReadElementString("AveragedpHValue"), culture);
			// The list is not cleared here, so parsed values are added after any entries it
			// already holds. RemoveEmptyEntries makes an empty element give no values.
			var values = reader.ReadElementString("pHSubMeasurements").Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var value in values)
				_pHSubMeasurements.Add(Convert.ToSingle(value, culture));
		}

		/// <summary>
		/// Write the XML.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			// Uses the same culture as ReadXml, so a value written here parses back identically on
			// any machine.
			var culture = CultureInfo.GetCultureInfo("en-US");
			writer.WriteElementString("SerialNumber", SerialNumber);
			writer.WriteElementString("BodyVersion", BodyVersion.ToString(culture));
			writer.WriteElementString("MeasuredpHValue", MeasuredpHValue.ToString(culture));
			writer.WriteElementString("MeasuredTemperature", MeasuredTemperature.ToString(culture));
			writer.WriteElementString("MeasuredpHVoltage", MeasuredpHVoltage.ToString(culture));
			writer.WriteElementString("ApplicationFirmwareVersion", ApplicationFirmwareVersion.ToString(culture));
			writer.WriteElementString("FilterSize", FilterSize.ToString(culture));
			writer.WriteElementString("pHSlope", pHSlope.ToString(culture));
			writer.WriteElementString("pHOffset", pHOffset.ToString(culture));
			writer.WriteElementString("ActElectrodeResistance", ActElectrodeResistance.ToString(culture));
			writer.WriteElementString("StdElectrodeResistance", StdElectrodeResistance.ToString(culture));
			writer.WriteElementString("RawSensorAdcCounts", RawSensorAdcCounts.ToString(culture));
			writer.WriteElementString("RawTemperatureAdcCounts", RawTemperatureAdcCounts.ToString(culture));
			writer.WriteElementString("MeasurementType", ((int)(byte)MeasurementType).ToString(culture));
			writer.WriteElementString("BufferType", ((int)(byte)BufferType).ToString(culture));
			writer.WriteElementString("ElectrodeState", ((int)(byte)ElectrodeState).ToString(culture));
			writer.WriteElementString("AcFrequency", ((int)(byte)AcFrequency).ToString(culture));
			writer.WriteElementString("ImpedanceStatus", ((int)(byte)ImpedanceStatus).ToString(culture));
			// This format keeps only whole seconds, so any fraction of a second is lost on a round
			// trip.
			writer.WriteElementString("LastCalibrationDate", LastCalibrationDate.ToString("MM-dd-yyyy HH:mm:ss", culture));
			writer.WriteElementString("AveragedpHValue", AveragedpHValue.ToString(culture));
			var values = new System.Text.StringBuilder();
			for (int i = 0; i < _pHSubMeasurements.Count; i++)
			{
				// Values are separated by single spaces, which is the separator ReadXml splits on.
				if (i > 0) values.Append(" ");
				values.AppendFormat(culture, "{0:G}", _pHSubMeasurements[i]);
			}
			writer.WriteElementString("pHSubMeasurements", values.ToString());
		}
	}
}
