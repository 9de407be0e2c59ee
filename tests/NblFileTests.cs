/*
 * Builds byte images of the logger's files by hand, writing ModbusChecksum CRCs where each reader
 * checks them, and loads them through the library's readers: event, sample, file and alarm logs,
 * the modem capture file and the modem information file. The instrument descriptor
 * (NBLCustomSlaveID) and the program template are handled the other way round: the library saves
 * them at each supported version, loads them back, compares them field by field and saves them
 * again, and the two saves must match byte for byte. The template also makes a round trip through
 * XML. Each reader is also given damaged, short or unknown-version input, to check that it refuses
 * the file or skips the bad records while keeping the good ones. CSV exports are captured through
 * Csv and compared as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Garlavia.Melmedor.PrimaryDevice;
using Modbus;
using Modbus.Garlavia.NBL;
using Modbus.Garlavia.NBL.AlarmLog;
using Modbus.Garlavia.NBL.EventLog;
using Modbus.Garlavia.NBL.FileLog;
using Modbus.Garlavia.NBL.ModemDiagnostics;
using Modbus.Garlavia.NBL.RPTemplate;
using Modbus.Garlavia.NBL.SampleLog;
using Xunit;

namespace Tests
{
	/// <summary>The logger's files: descriptor, program template, logs and modem information.</summary>
	public class NblFileTests
	{
		/// <summary>
		/// Every timestamp these builders write counts whole seconds from this instant.
		/// </summary>
		private static readonly DateTime Y2K = new DateTime(2000, 1, 1);

		// The log formats have no writer in the library; these build them from the layouts the
		// readers document.

		/// <summary>Event and sample log header: format, 1, serial words, device and manufacturer
		/// IDs, and a CRC over bytes 2 to 11.</summary>
		private static byte[] LogHeader(byte format)
		{
			// Bytes 2 to 7 hold the six serial bytes, 38 and 6 are the IDs as little-endian words,
			// and bytes 12 and 13 stay zero until the CRC is written into them.
			var header = new byte[] { format, 1, 0x34, 0x12, 0x78, 0x56, 0xBC, 0x9A, 38, 0, 6, 0, 0, 0 };
			// Offset 2 and count 10 cover bytes 2 to 11, so the two format bytes and the CRC slot
			// lie outside the checksum.
			var crc = ModbusChecksum.CalculateCrc(header, 2, 10);
			header[12] = (byte)crc;
			header[13] = (byte)(crc >> 8);
			return header;
		}

		/// <summary>A record: 0xAAAA, its size, the payload and a CRC over everything before it.</summary>
		private static byte[] Record(params byte[][] fields)
		{
			var payload = fields.SelectMany(f => f).ToArray();
			var record = new byte[payload.Length + 5];
			record[0] = record[1] = 0xAA;
			// The size byte counts the whole record, marker and CRC included, which is the payload
			// plus 5 bytes, so a record must stay under 256 bytes for this byte to hold its
			// length.
			record[2] = (byte)record.Length;
			payload.CopyTo(record, 3);
			// The CRC covers the marker, the size byte and the payload, and it is stored low byte
			// first in the last two bytes.
			var crc = ModbusChecksum.CalculateCrc(record, (uint)record.Length - 2);
			record[record.Length - 2] = (byte)crc;
			record[record.Length - 1] = (byte)(crc >> 8);
			return record;
		}

		private static byte[] Seconds(DateTime time)
		{
			// Whole seconds since Y2K, as the four bytes of a uint from BitConverter; any fraction
			// of a second is dropped.
			return BitConverter.GetBytes((uint)(time - Y2K).TotalSeconds);
		}

		private static byte[] Text(string text)
		{
			// A single length byte followed by the ASCII bytes, with no terminator.
			return new[] { (byte)text.Length }.Concat(Encoding.ASCII.GetBytes(text)).ToArray();
		}

		private static byte[] Join(params byte[][] parts)
		{
			return parts.SelectMany(p => p).ToArray();
		}

		private static string Csv(Action<Stream> export)
		{
			var stream = new MemoryStream();
			// The export writes into the memory stream, and its bytes are decoded as UTF-8 so they
			// can be compared with the expected text.
			export(stream);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		[Fact]
		public void CustomSlaveIDSavesAndLoadsEachVersion()
		{
			// Each descriptor version from 1 to 6 is saved and checked against
			// GetInstrumentDescriptorSize, then loaded, then saved again from the loaded copy.
			for (byte version = 1; version <= 6; version++)
			{
				var id = new NBLCustomSlaveID { FunctionCode = 100, AppFirmwareVersion = 1.23f, ModemType = eModemType.MultiTech_GPRS, TransactionField = 77 };
				id.SerialNumber = "0A1B2C3D4E5F";
				id.SiteID = "SITE";
				id.ServerVerificationCode = "ABC123";
				id.SetSensorType(2, TNBLSensorTypes.eSensorTypeID.FloDar);
				var saved = new MemoryStream();
				Assert.True(id.SaveToStream(saved, version));
				Assert.Equal(id.GetInstrumentDescriptorSize(version), saved.Length);

				var loaded = new NBLCustomSlaveID();
				saved.Position = 0;
				Assert.True(loaded.LoadFromStream(saved), "version " + version);
				// The loaded object starts empty, so the version can only come from the stream
				// itself.
				Assert.Equal(version, loaded.ResponseFormatVersion);
				Assert.Equal("0A1B2C3D4E5F", loaded.SerialNumber);
				Assert.Equal("SITE", loaded.SiteID);
				Assert.Equal("ABC123", loaded.ServerVerificationCode);
				Assert.Equal(77u, loaded.TransactionField);
				Assert.Equal(TNBLSensorTypes.eSensorTypeID.FloDar, loaded.GetSensorType(2));
				Assert.Equal(eModemType.MultiTech_GPRS, loaded.ModemType);
				var again = new MemoryStream();
				Assert.True(loaded.SaveToStream(again, version));
				Assert.Equal(saved.ToArray(), again.ToArray());
			}
		}

		[Fact]
		public void CustomSlaveIDRefusesBadCrcShortStreamAndUnknownVersion()
		{
			var saved = new MemoryStream();
			Assert.True(new NBLCustomSlaveID().SaveToStream(saved, 6));
			var bytes = saved.ToArray();
			var id = new NBLCustomSlaveID();

			// Flipping one bit of byte 20 breaks the CRC. The bit is flipped back before the next
			// case, so that case checks only the missing last byte.
			bytes[20] ^= 1;
			Assert.False(id.LoadFromStream(new MemoryStream(bytes)));
			bytes[20] ^= 1;
			Assert.False(id.LoadFromStream(new MemoryStream(bytes, 0, bytes.Length - 1)));
			bytes[3] = 7;
			Assert.False(id.LoadFromStream(new MemoryStream(bytes)));
			// Saving as version 7 is refused, one past the range the loop above covers.
			Assert.False(id.SaveToStream(new MemoryStream(), 7));
		}

		private static TProgramTemplate Template()
		{
			// The template sets a few fields in each section (site data, flow settings, channel
			// alarms, log channels and system alarms), so the round trips below touch every
			// section.
			var template = new TProgramTemplate { SiteID = "CREEK 4", Location = "Bridge", ModbusAddress = 7, GPSLatitude = 40.5f };
			var flow = template.FlowSettings[0];
			flow.PrimaryDeviceID = PrimaryDeviceType.WeirVNotch;
			// Argument 0 of the V-notch weir is 60, given in DegreesAnglePhase, and Flow later
			// checks it through the flow it yields.
			flow.SetArgument(0, new TFlowSettings.TPrimaryDeviceArgument { Argument = 60, MeasurementUnit = TNBLUnits.eNBLUnitID.DegreesAnglePhase });
			flow.FlowUnit = TNBLUnits.eNBLUnitID.GallonsPerMinute;
			template.ChannelAlarms[2].MeasurementSource = eLogChannel.Channel_5;
			template.ChannelAlarms[2].TriggerType = TChannelAlarmSettings.eTriggerType.High;
			template.ChannelAlarms[2].AddAlarmAction(TAlarmLogRec.eAlarmAction.SendEmailLogger);
			// Channel alarm 3 carries the Invalid trigger type, which both the binary load and the
			// XML reload must keep.
			template.ChannelAlarms[3].TriggerType = TChannelAlarmSettings.eTriggerType.Invalid;
			template.LogChannels[5].SensorType = TNBLSensorTypes.eSensorTypeID.FloDar;
			template.LogChannels[5].DataSource = TNBLDataSource.eDataSourceID.Port1;
			template.LogChannels[5].ParameterType = TNBLDataParamTypes.eDataParamID.Level;
			template.LogChannels[5].Unit = TNBLUnits.eNBLUnitID.Inches;
			template.SystemAlarms.AddAlarmAction(TAlarmLogRec.eAlarmAction.TriggerSample);
			var headFlow = template.FlowSettings[1];
			headFlow.PrimaryDeviceID = PrimaryDeviceType.HeadFlow;
			headFlow.MaxLevel = 24;
			// Head-flow table cell (0, 10) is set to 50, and the maximum level to 24; both are
			// checked after loading.
			headFlow.SetTableValue(0, 10, 50);
			return template;
		}

		/// <summary>Flow at 6 inches from the flow settings, through 003's primary devices.</summary>
		private static double Flow(TFlowSettings settings)
		{
			var device = PrimaryDeviceCreator.CreatePrimaryDevice(settings.PrimaryDeviceID);
			// Initialize takes five arguments, so the settings' ArgumentCount must be at least
			// five, or the indexing throws.
			var args = Enumerable.Range(0, settings.ArgumentCount).Select(i => (double)settings.GetArgument(i).Argument).ToArray();
			Assert.Equal(PrimaryDeviceStatusType.Success, device.Initialize(args[0], args[1], args[2], args[3], args[4]));
			// The level passed is 6 and the second value is 0, and the flow must come back the
			// same from the original, binary-loaded and XML-loaded templates.
			Assert.Equal(PrimaryDeviceStatusType.Success, device.CalculateFlow(out double gpm, 6, 0));
			return gpm;
		}

		[Theory]
		[InlineData(5)]
		[InlineData(6)]
		[InlineData(7)]
		[InlineData(8)]
		[InlineData(9)]
		[InlineData(10)]
		[InlineData(11)]
		[InlineData(12)]
		[InlineData(13)]
		public void ProgramTemplateSavesAndLoadsByVersionAndXml(byte version)
		{
			var template = Template();
			var saved = new MemoryStream();
			// Each version from 5 to 13 saves exactly GetProgramTemplateSize bytes, and loading
			// reports that same version in FileVersion.
			Assert.Equal(eProgramTemplateError.Success, template.SaveToStream(saved, version));
			Assert.Equal(template.GetProgramTemplateSize(version), saved.Length);

			var loaded = new TProgramTemplate();
			saved.Position = 0;
			Assert.Equal(eProgramTemplateError.Success, loaded.LoadFromStream(saved));
			Assert.Equal(version, loaded.FileVersion);
			Assert.Equal("CREEK 4", loaded.SiteID);
			Assert.Equal("Bridge", loaded.Location);
			Assert.Equal(7, loaded.ModbusAddress);
			Assert.Equal(eLogChannel.Channel_5, loaded.ChannelAlarms[2].MeasurementSource);
			Assert.Equal(TChannelAlarmSettings.eTriggerType.Invalid, loaded.ChannelAlarms[3].TriggerType);
			Assert.Equal(PrimaryDeviceType.WeirVNotch, loaded.FlowSettings[0].PrimaryDeviceID);
			Assert.Equal(24, loaded.FlowSettings[1].MaxLevel);
			Assert.Equal(50, loaded.FlowSettings[1].GetTableValue(0, 10));
			var flow = Flow(template.FlowSettings[0]);
			Assert.True(flow > 0);
			Assert.Equal(flow, Flow(loaded.FlowSettings[0]));
			var again = new MemoryStream();
			Assert.Equal(eProgramTemplateError.Success, loaded.SaveToStream(again, version));
			Assert.Equal(saved.ToArray(), again.ToArray());

			var xml = loaded.GetXMLString();
			var fromXml = new TProgramTemplate();
			fromXml.SetXMLString(xml);
			// Loading from XML yields FileVersion 13 whatever version was saved, so apart from
			// that attribute the XML must come back unchanged.
			Assert.Equal(xml.Replace("FileVersion=\"" + version + "\"", "FileVersion=\"13\""), fromXml.GetXMLString());
			Assert.Equal(flow, Flow(fromXml.FlowSettings[0]));
			Assert.Equal(TChannelAlarmSettings.eTriggerType.Invalid, fromXml.ChannelAlarms[3].TriggerType);
		}

		[Fact]
		public void ProgramTemplateRefusesBadCrcShortStreamAndUnknownVersion()
		{
			var saved = new MemoryStream();
			Assert.Equal(eProgramTemplateError.Success, Template().SaveToStream(saved));
			var bytes = saved.ToArray();
			var template = new TProgramTemplate();

			// Byte 100 lies under the template's CRC, so one flipped bit gives ChecksumError; the
			// byte is then restored for the next case.
			bytes[100] ^= 1;
			Assert.Equal(eProgramTemplateError.ChecksumError, template.LoadFromStream(new MemoryStream(bytes)));
			bytes[100] ^= 1;
			// A stream cut to 1000 bytes, short of the saved template, runs out during the read
			// and gives StreamReadError.
			Assert.Equal(eProgramTemplateError.StreamReadError, template.LoadFromStream(new MemoryStream(bytes, 0, 1000)));
			// The version in byte 0 is checked before the CRC: 4 gives FileVersionNotSupported
			// even though the CRC no longer matches, and saving as 14 is refused too, so the
			// supported versions run from 5 to 13.
			bytes[0] = 4;
			Assert.Equal(eProgramTemplateError.FileVersionNotSupported, template.LoadFromStream(new MemoryStream(bytes)));
			Assert.Equal(eProgramTemplateError.FileVersionNotSupported, template.SaveToStream(new MemoryStream(), 14));
		}

		private static byte[] EventRecord(DateTime time, ushort type, string typeText, string data1, string data2)
		{
			// Event payload: a language byte of 0, the time, a ushort event type and three
			// length-prefixed texts.
			return Record(new byte[] { 0 }, Seconds(time), BitConverter.GetBytes(type), Text(typeText), Text(data1), Text(data2));
		}

		[Fact]
		public void EventLogParsesAndExportsCsv()
		{
			var first = EventRecord(new DateTime(2024, 1, 2, 3, 4, 5), 17, "Power On", "Battery", "12.5V");
			var second = EventRecord(new DateTime(2024, 1, 2, 3, 5, 0), 22, "Site ID", "CREEK 4", "");
			// Format 31 marks an event log; the sample log below uses 30.
			var log = Join(LogHeader(31), first, second);
			var eventLog = new TEventLog();
			Assert.Equal(eEventLogError.Success, eventLog.LoadFromStream(new MemoryStream(log), log.Length));

			// The CSV's last column is each record's CRC, read from its final two bytes and
			// printed in decimal.
			var crc1 = BitConverter.ToUInt16(first, first.Length - 2);
			var crc2 = BitConverter.ToUInt16(second, second.Length - 2);
			Assert.Equal(crc2, eventLog.GetLastGoodCRC());
			// Times print as MM/dd/yyyy HH:mm:ss followed by the language byte, and the empty
			// EvtData2 leaves two separators side by side.
			Assert.Equal(
				"\"EvtTime\",\"LangType\",\"EvtType\",\"EvtTypeText\",\"EvtData1\",\"EvtData2\",\"CRC\"\r\n" +
				"01/02/2024 03:04:05,0,17,Power On,Battery,12.5V," + crc1 + "\r\n" +
				"01/02/2024 03:05:00,0,22,Site ID,CREEK 4,," + crc2 + "\r\n",
				Csv(s => eventLog.ExportData(s, ",", "\r\n", true)));
		}

		[Fact]
		public void EventAndSampleLogsReportDamage()
		{
			var good = EventRecord(new DateTime(2024, 1, 2), 1, "A", "", "");
			var bad = EventRecord(new DateTime(2024, 1, 3), 2, "B", "", "");
			// Byte 5 lies in the time field, so this record's CRC no longer holds.
			bad[5] ^= 1;
			// The log holds the header, a good record, three stray bytes, the damaged record and
			// the good record again; only the two good copies are kept, as records 0 and 1.
			var log = Join(LogHeader(31), good, new byte[] { 1, 2, 3 }, bad, good);
			var eventLog = new TEventLog();
			Assert.Equal(eEventLogError.CompleteWithParseErrors, eventLog.LoadFromStream(new MemoryStream(log), log.Length));
			Assert.NotNull(eventLog.GetRecord(1));
			Assert.Null(eventLog.GetRecord(2));
			// The gap before the damaged record, then the damaged record itself.
			Assert.Equal(14 + good.Length, eventLog.GetErrorOffset(0));
			Assert.Equal(14 + good.Length + 3, eventLog.GetErrorOffset(1));
			// A marker whose size cannot hold a record is noted, and the scan goes on.
			var tiny = Join(LogHeader(31), new byte[] { 0xAA, 0xAA, 1 }, good);
			Assert.Equal(eEventLogError.CompleteWithParseErrors, eventLog.LoadFromStream(new MemoryStream(tiny), tiny.Length));
			Assert.NotNull(eventLog.GetRecord(0));
			Assert.Equal(14, eventLog.GetErrorOffset(0));

			// A declared length 10 bytes past the end of the data gives InvalidEventLogSize.
			Assert.Equal(eEventLogError.InvalidEventLogSize, eventLog.LoadFromStream(new MemoryStream(log), log.Length + 10));
			log[4] ^= 1;
			// Byte 4 is one of the serial bytes under the header CRC.
			Assert.Equal(eEventLogError.HeaderCRCError, eventLog.LoadFromStream(new MemoryStream(log), log.Length));
			// A header-only file carrying the sample format 30 is refused by the event reader.
			Assert.Equal(eEventLogError.InvalidFileFormat, eventLog.LoadFromStream(new MemoryStream(LogHeader(30)), 14));

			var sampleLog = new TSampleLog();
			Assert.Equal(eSampleLogError.InvalidFileFormat, sampleLog.LoadFromStream(new MemoryStream(LogHeader(31)), 14));
			// The sample reader accepts its own format 30, but with no record after the header it
			// reports NoValidRecords.
			Assert.Equal(eSampleLogError.NoValidRecords, sampleLog.LoadFromStream(new MemoryStream(LogHeader(30)), 14));
		}

		[Fact]
		public void SampleLogParsesAndExportsCsv()
		{
			// Sample payload: language byte 1, the time, a ushort sample type, a length-prefixed
			// type text, the uint sample number 42 and the ushort bottle number 7.
			var record = Record(new byte[] { 1 }, Seconds(new DateTime(2024, 6, 1, 12, 0, 0)), BitConverter.GetBytes((ushort)3),
				Text("Timed"), BitConverter.GetBytes(42u), BitConverter.GetBytes((ushort)7));
			var log = Join(LogHeader(30), record);
			var sampleLog = new TSampleLog();
			Assert.Equal(eSampleLogError.Success, sampleLog.LoadFromStream(new MemoryStream(log), log.Length));

			var crc = BitConverter.ToUInt16(record, record.Length - 2);
			Assert.Equal(
				"\"SampleTime\";\"LangType\";\"SampleType\";\"SampleTypeText\";\"SampleNum\";\"BottleNum\";\"CRC\"\n" +
				"06/01/2024 12:00:00;1;3;Timed;42;7;" + crc + "\n",
				Csv(s => sampleLog.ExportData(s, ";", "\n", true)));
			// Where the event log reports a size-1 marker as a parse error, a size-0 marker ahead
			// of a good record still leaves the sample load at Success.
			var tiny = Join(LogHeader(30), new byte[] { 0xAA, 0xAA, 0 }, record);
			Assert.Equal(eSampleLogError.Success, new TSampleLog().LoadFromStream(new MemoryStream(tiny), tiny.Length));
		}

		/// <summary>A file log: format 1 header with a CRC over bytes 2 to 13, then each body behind
		/// its 12-byte transport header, whose CRC (high byte first) covers bytes 4 to the end.</summary>
		private static byte[] FileLog(params IFileBody[] bodies)
		{
			// Format 1 and a zero byte come first, then the same six serial bytes, device 38,
			// manufacturer 6 and two zero bytes, with the CRC slot at bytes 14 and 15, low byte
			// first.
			var header = new byte[] { 1, 0, 0x34, 0x12, 0x78, 0x56, 0xBC, 0x9A, 38, 0, 6, 0, 0, 0, 0, 0 };
			var crc = ModbusChecksum.CalculateCrc(header, 2, 12);
			header[14] = (byte)crc;
			header[15] = (byte)(crc >> 8);
			var parts = new List<byte[]> { header };
			foreach (var body in bodies)
			{
				var data = body.GetBytes();
				// Transport header: the marker, two CRC bytes, the time, record type and data
				// source as one byte each, and the body length as a ushort, 12 bytes in all before
				// the body.
				var record = Join(new byte[] { 0xAA, 0xAA, 0, 0 }, Seconds(body.Timestamp),
					new[] { (byte)body.RecordType, (byte)body.DataSource }, BitConverter.GetBytes((ushort)data.Length), data);
				// The CRC starts after the marker and its own slot and runs to the end of the
				// body, and here it is stored high byte first, unlike the other formats.
				crc = ModbusChecksum.CalculateCrc(record, 4, (uint)record.Length - 4);
				record[2] = (byte)(crc >> 8);
				record[3] = (byte)crc;
				parts.Add(record);
			}
			return Join(parts.ToArray());
		}

		[Fact]
		public void FileLogReadsAFloToteBody()
		{
			var time = new DateTime(2024, 3, 4, 5, 6, 7);
			var body = new TFloToteBody(time, TFileLog.eRecordType.FloTote, TNBLDataSource.eDataSourceID.Port2)
			{
				BodyFormatVersion = 1,
				FirmwareVersion = 1.5f,
				SerialNumber = "FT3-001",
				CalibrationDate = new DateTime(2023, 1, 1),
				Level = 4.25f,
				Velocity = 1.5f,
				Flow = 120.5f,
			};
			var bytes = FileLog(body);
			// A damaged copy of the body between the header and the good one is skipped.
			var damaged = bytes.Skip(16).ToArray();
			// Offset 30 falls in the body, past the 12-byte transport header, so this copy fails
			// its CRC.
			damaged[30] ^= 1;
			// So is one whose size runs past the end of the file.
			var oversize = bytes.Skip(16).ToArray();
			// A body length of 0xFFFF runs past the end of the file.
			oversize[10] = oversize[11] = 0xFF;
			var fileLog = new TFileLog();
			// Records follow the header in this order: the damaged copy, the oversize copy, then
			// the good one, and only the good one is kept.
			fileLog.LoadFromStream(new MemoryStream(Join(bytes.Take(16).ToArray(), damaged, oversize, bytes.Skip(16).ToArray())));

			// The serial comes back as its three stored byte pairs in reverse order, each pair as
			// stored: 34 12, 78 56, BC 9A give BC9A78563412.
			Assert.Equal("BC9A78563412", fileLog.SerialNumber);
			Assert.Equal(38, fileLog.DeviceID);
			Assert.Equal(1, fileLog.FileBodyCount);
			var loaded = Assert.IsType<TFloToteBody>(fileLog.FileBodyList[0]);
			Assert.Equal(time, loaded.Timestamp);
			Assert.Equal(TNBLDataSource.eDataSourceID.Port2, loaded.DataSource);
			Assert.Equal("FT3-001", loaded.SerialNumber);
			Assert.Equal(new DateTime(2023, 1, 1), loaded.CalibrationDate);
			Assert.Equal(120.5f, loaded.Flow);
			// The loaded body must produce the same bytes as the body it was written from.
			Assert.Equal(body.GetBytes(), loaded.GetBytes());

			bytes[5] ^= 1;
			// Byte 5 lies under the header CRC, and a bad header throws a plain Exception, the
			// exact type Assert.Throws requires.
			Assert.Throws<Exception>(() => new TFileLog().LoadFromStream(new MemoryStream(bytes)));
		}

		[Fact]
		public void FileLogKeepsAnInPipeUS9000BodyThroughItsBytesAndXml()
		{
			// Layout 2, InPipe: an echo loss (distance 0), and an empty slot between two distances.
			var raw = new byte[132];
			// The layout version is at offset 0, the model number at 2, the sensor type at 4, a
			// float at 26, the byte 3 at 30, and ushort distances at 31 and 35, with 33 left zero.
			BitConverter.GetBytes((ushort)2).CopyTo(raw, 0);
			BitConverter.GetBytes((ushort)US9000SenixModelNumberType.TSPC_30S1).CopyTo(raw, 2);
			raw[4] = (byte)US9000SensorType.InPipe;
			BitConverter.GetBytes(35.25f).CopyTo(raw, 26);
			raw[30] = 3;
			BitConverter.GetBytes((ushort)3000).CopyTo(raw, 31);
			BitConverter.GetBytes((ushort)4000).CopyTo(raw, 35);
			var body = new US9000Body(new DateTime(2024, 3, 4, 5, 6, 7), TFileLog.eRecordType.US9000, TNBLDataSource.eDataSourceID.Port1);
			// The body is filled from the raw bytes, and it must give back exactly those bytes
			// after the file log, XmlSerializer and ReadXml round trips.
			Assert.True(body.LoadBody(raw, false));

			var fileLog = new TFileLog();
			fileLog.LoadFromStream(new MemoryStream(FileLog(body)));
			var loaded = Assert.IsType<US9000Body>(Assert.Single(fileLog.FileBodyList));
			Assert.True(loaded.EchoLoss);
			Assert.Equal(30f, loaded.ZeroLevelDistance);
			Assert.Equal(0f, loaded.DistanceSubMeasurements[1]);
			Assert.Equal(raw, loaded.GetBytes());

			var serializer = new XmlSerializer(typeof(US9000Body));
			var xml = new StringWriter();
			serializer.Serialize(xml, loaded);
			var fromXml = (US9000Body)serializer.Deserialize(new StringReader(xml.ToString()));
			Assert.Equal(raw, fromXml.GetBytes());
			// Read again into a body that holds sub-measurements, the list is replaced.
			using (var reader = XmlReader.Create(new StringReader(xml.ToString())))
			{
				fromXml.ReadXml(reader);
			}
			Assert.Equal(raw, fromXml.GetBytes());
		}

		[Fact]
		public void ModemCaptureFileKeepsTheRecordsWhoseCrcHolds()
		{
			// Capture record: the seconds since Y2K as a uint, a direction byte, a length byte,
			// the text with each byte XORed with 0x09, then a CRC over everything before it, low
			// byte first.
			byte[] Capture(uint seconds, bool fromModem, string text)
			{
				var record = Join(BitConverter.GetBytes(seconds), new[] { (byte)(fromModem ? 1 : 0), (byte)text.Length },
					text.Select(c => (byte)(c ^ 0x09)).ToArray(), new byte[2]);
				var crc = ModbusChecksum.CalculateCrc(record, (uint)record.Length - 2);
				record[record.Length - 2] = (byte)crc;
				record[record.Length - 1] = (byte)(crc >> 8);
				return record;
			}
			var damaged = Capture(60, false, "AT+CSQ");
			// Byte 7 falls in the text, so this record fails its CRC and is dropped.
			damaged[7] ^= 1;
			var file = new ModemCaptureFile();
			file.LoadFromStream(new MemoryStream(Join(damaged, Capture(61, true, "+CSQ: 17,0"))));

			var record = Assert.Single(file.Records);
			// The kept record's time and direction come back as written, and its text with the XOR
			// undone.
			Assert.Equal(Y2K.AddSeconds(61), record.Timestamp);
			Assert.True(record.FromModem);
			Assert.Equal("+CSQ: 17,0", record.Data);
		}

		private static byte[] AlarmRecord(DateTime time, TAlarmLogRec.eAlarmState state, string text, ushort alarmID, float value)
		{
			// Alarm record: the marker, a size byte and a zero, the time, a ushort state, a
			// length-prefixed text, the alarm ID, a float value and a two-byte CRC slot.
			var record = Join(new byte[] { 0xAA, 0xAA, 0, 0 }, Seconds(time), BitConverter.GetBytes((ushort)state),
				Text(text), BitConverter.GetBytes(alarmID), BitConverter.GetBytes(value), new byte[2]);
			record[2] = (byte)record.Length;
			// The CRC is computed after the size byte is set, since it covers the record from the
			// marker through the value; it is stored low byte first.
			var crc = ModbusChecksum.CalculateCrc(record, 0, (uint)record.Length - 2);
			record[record.Length - 2] = (byte)crc;
			record[record.Length - 1] = (byte)(crc >> 8);
			return record;
		}

		[Fact]
		public void AlarmLogLinksItsTemplateAndExports()
		{
			// The header starts with TAlarmLog.FileFormatID and 0, then its own serial bytes,
			// device 38 and manufacturer 6, with a CRC over bytes 2 to 11 as in LogHeader.
			var header = new byte[] { TAlarmLog.FileFormatID, 0, 0x01, 0xA2, 0, 0, 0x3F, 0x10, 38, 0, 6, 0, 0, 0 };
			var crc = ModbusChecksum.CalculateCrc(header, 2, 10);
			header[12] = (byte)crc;
			header[13] = (byte)(crc >> 8);
			var channel = AlarmRecord(new DateTime(2024, 2, 1, 8, 0, 0), TAlarmLogRec.eAlarmState.AlarmSet, "High level", 2, 12.5f);
			var system = AlarmRecord(new DateTime(2024, 2, 1, 9, 0, 0), TAlarmLogRec.eAlarmState.AlarmClear, "Low battery", 17, 5.5f);
			var bad = (byte[])system.Clone();
			// Byte 12 lies in the text of this copy, so its CRC fails.
			bad[12] ^= 1;
			// A damaged record is skipped, and so is one cut off at the end of the log.
			var log = Join(header, channel, bad, system, system.Take(10).ToArray());

			var alarmLog = new TAlarmLog();
			alarmLog.LoadFromStream(new MemoryStream(log), log.Length);
			// Unlike the file log, this reader prints the serial bytes in their stored order.
			Assert.Equal("01A200003F10", alarmLog.SerialNumber);
			Assert.Equal(2, alarmLog.AlarmRecords.Count);
			// LastCRC is the CRC of the last record kept, not that of the damaged or cut-off
			// copies.
			Assert.Equal(BitConverter.ToUInt16(system, system.Length - 2), alarmLog.LastCRC);
			// The clear record, with alarm ID 17, reads as LowRTCPower.
			Assert.Equal(TSystemAlarmSettings.eAlarmType.LowRTCPower, alarmLog.AlarmRecords[1].SystemAlarmType);

			alarmLog.ProgramTemplate = Template();
			// Once the template is attached, the channel record (alarm ID 2) resolves its log
			// channel; Level is what the template sets on log channel 5, which channel alarm 2
			// reads from.
			Assert.Equal(TNBLDataParamTypes.eDataParamID.Level, alarmLog.AlarmRecords[0].LogChannel.ParameterType);
			var lines = Csv(s => alarmLog.ExportData(s, ",", "\n", true)).Split('\n');
			Assert.Equal("\"" + string.Join("\",\"", TAlarmLog.ExportColumns) + "\"", lines[0]);
			// The channel record's row fills three columns from the template, including the
			// channel ID and unit, which the system record's row below leaves empty.
			Assert.Equal("02/01/2024 08:00:00," + BitConverter.ToUInt16(channel, channel.Length - 2) + ",0,1,2,2,12.5,"
				+ (int)TNBLChannelTypes.eChannelID.Level1 + "," + (int)TNBLUnits.eNBLUnitID.Inches + ",2,2,1,4", lines[1]);
			Assert.Equal("02/01/2024 09:00:00," + BitConverter.ToUInt16(system, system.Length - 2) + ",0,2,17,3,5.5,,,,4,0,3", lines[2]);

			header[12] ^= 1;
			// A header alone with a flipped CRC byte throws a plain Exception.
			Assert.Throws<Exception>(() => new TAlarmLog().LoadFromStream(new MemoryStream(header), header.Length));
		}

		/// <summary>A Lat3 (version 7) modem information file: header, modem fields and a CRC
		/// stored high byte first.</summary>
		private static byte[] Lat3ModemInfo()
		{
			// Byte 0 holds the template version 7 and byte 1 the file number 3, and the three
			// strings sit at fixed offsets 4, 44 and 69 with zero padding; 95 content bytes come
			// before the CRC.
			var data = new byte[97];
			data[0] = 7;
			data[1] = 3;
			data[2] = 2;
			data[3] = (byte)eModemType.Lat3_ATT;
			Encoding.ASCII.GetBytes("M0B.610004").CopyTo(data, 4);
			Encoding.ASCII.GetBytes("353270040123456").CopyTo(data, 44);
			Encoding.ASCII.GetBytes("8901410321111851072").CopyTo(data, 69);
			data[90] = 15;
			data[91] = 4;
			var crc = ModbusChecksum.CalculateCrc(data, 95);
			data[95] = (byte)(crc >> 8);
			data[96] = (byte)crc;
			return data;
		}

		[Fact]
		public void ModemInfoFileLoadsItsModemTypeAndChecksItsCrc()
		{
			var data = Lat3ModemInfo();
			// LoadFromStream picks the subclass from the stream's contents, and this image comes
			// back as Lat3AttModemInfoFile.
			var file = Assert.IsType<Lat3AttModemInfoFile>(ModemInfoFile.LoadFromStream(new MemoryStream(data)));
			Assert.Equal(7, file.ModemInfoTemplateVersion);
			Assert.Equal(3, file.ModemInfoFileNumber);
			Assert.Equal("M0B.610004", file.ModemFirmwareVersion);
			Assert.Equal("353270040123456", file.ModemSerialNumber);
			Assert.Equal("8901410321111851072", file.SimCardNumber);
			// The gain of -83 and the quality of 4 come from bytes 90 and 91.
			Assert.Equal(-83, file.SignalStrengthGain);
			Assert.Equal(4, file.SignalQuality);

			data[50] ^= 1;
			// One flipped content byte makes the load throw InvalidOperationException with this
			// message.
			Assert.Equal("File checksum is invalid.",
				Assert.Throws<InvalidOperationException>(() => ModemInfoFile.LoadFromStream(new MemoryStream(data))).Message);
			// A stream cut to 80 of the 97 bytes is refused with the same exception type.
			Assert.Throws<InvalidOperationException>(() => ModemInfoFile.LoadFromStream(new MemoryStream(data, 0, 80)));
			data[0] = 9;
			// With byte 0 set to 9, the load throws again.
			Assert.Throws<InvalidOperationException>(() => ModemInfoFile.LoadFromStream(new MemoryStream(data)));
		}
	}
}
