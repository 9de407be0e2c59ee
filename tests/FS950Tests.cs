/*
 * Saves FS950 logs, settings and the instrument descriptor to bytes, reloads them, and compares
 * fields and bytes; damaged input must be refused with fixed messages. Logs with records are made
 * by saving an empty log and appending records with WithRecords, which rewrites the body length at
 * offset 6 and the header CRC at offset 12. The descriptor test reads over a pty through Bench and
 * the serial master.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Garlavia.Melmedor.PrimaryDevice;
using Modbus;
using Modbus.Garlavia.FS950.DataLog;
using Modbus.Garlavia.FS950.Enumerations;
using Modbus.Garlavia.FS950.EventLog;
using Modbus.Garlavia.FS950.FileLog;
using Modbus.Garlavia.FS950.GeneralSettings;
using Modbus.Garlavia.FS950.IO9000Settings;
using Modbus.Garlavia.FS950.MfgSettings;
using Modbus.Garlavia.FS950.ProgramSettings;
using Modbus.Garlavia.FS950.SampleLog;
using Xunit;
using static Tests.AS950Tests;
using DataRecord = Modbus.Garlavia.AS950.DataLog.DataRecord;

namespace Tests
{
	public class FS950Tests
	{
		/// <summary>
		/// Base time from which the data log records are spaced.
		/// </summary>
		private static readonly DateTime T0 = new DateTime(2024, 3, 1, 12, 0, 0);

		/// <summary>
		/// CRC of the first count bytes, byte-swapped with Utility.ReverseBytes before
		/// BitConverter.GetBytes stores it into the file.
		/// </summary>
		private static ushort Crc(byte[] data, int count)
		{
			return Utility.ReverseBytes(ModbusChecksum.CalculateCrc(data, 0, (uint)count));
		}

		// Appends records, as the instrument writes them, to a log file saved with none, and
		// restates the body length and header CRC.
		private static byte[] WithRecords(byte[] emptyLog, params byte[][] records)
		{
			// The file header is 14 bytes; offset 6 holds the body length and offset 12 the CRC of
			// the first 12 header bytes.
			var length = BitConverter.ToUInt32(emptyLog, 6);
			// Keeps the header and existing body, drops anything past them, then appends the
			// records.
			var file = emptyLog.Take(14 + (int)length).Concat(records.SelectMany(r => r)).ToArray();
			BitConverter.GetBytes(length + (uint)records.Sum(r => r.Length)).CopyTo(file, 6);
			// The header CRC is computed last because it covers the length just written at offset
			// 6; computing it earlier would leave it stale.
			BitConverter.GetBytes(Crc(file, 12)).CopyTo(file, 12);
			return file;
		}

		[Fact]
		public void DataLogRoundTripsQueriesAndExportsInUserUnits()
		{
			var log = new DataLog();
			// Channel 0 gets 10 to 14 every 5 minutes (0 to 20). Channel 1 gets 20 every 10
			// minutes (0 to 40), giving 10 records that end at 40.
			for (var i = 0; i < 5; i++)
			{
				log.DataChannels[0].AddDataRecord(new DataRecord(T0.AddMinutes(5 * i), 0, DataType.Float32, 10f + i));
				log.DataChannels[1].AddDataRecord(new DataRecord(T0.AddMinutes(10 * i), 1, DataType.Float32, 20f));
			}
			var loaded = new DataLog();
			loaded.LoadFromStream(new MemoryStream(Saved(log.SaveToStream)));

			Assert.Equal(10, loaded.GetDataRecordCount());
			Assert.Equal(0, loaded.BadAtsRecordCount);
			Assert.Equal(T0.AddMinutes(40), loaded.GetDataEndTime());
			// The 10-minute spacing of channel 1 is detected as its smallest interval.
			Assert.Equal(LoggingIntervalType.Minutes10, loaded.DataChannels[1].SmallestInterval);
			// 5 to 15 minutes: three level records and the temperature one at 10.
			Assert.Equal(new[] { 11f, 12f, 20f, 13f }, loaded.GetData(T0.AddMinutes(5), TimeSpan.FromMinutes(10)).Select(r => r.DataValue));
			// After 11 minutes, channel 1's next record is the one at 20.
			Assert.True(loaded.GetTimeOfNextDataRecord(1, T0.AddMinutes(11), out var next));
			Assert.Equal(T0.AddMinutes(20), next);

			// Channel 0 becomes level shown in centimetres and channel 1 temperature in
			// Fahrenheit, so the UserUnit export converts both.
			var settings = new ProgramSettings();
			settings.LogChannels[0].LogChannelSource = ChannelSourceType.SensorPort1;
			settings.LogChannels[0].LogChannelParameter = ChannelType.Level;
			settings.LogChannels[1].LogChannelSource = ChannelSourceType.SensorPort1;
			settings.LogChannels[1].LogChannelParameter = ChannelType.Temperature;
			settings.LevelUnit = UnitType.Centimeters;
			settings.TemperatureUnit = UnitType.Fahrenheit;
			var csv = new MemoryStream();
			using (var writer = new StreamWriter(csv))
			{
				new DataLogExporter(loaded, settings).ExportData(writer, ",", "\n", null, DataUnitType.UserUnit, CultureInfo.InvariantCulture, "HH:mm");
			}
			// Strips a leading byte-order mark if present, so lines[0] compares against the bare
			// header.
			var lines = Encoding.UTF8.GetString(csv.ToArray()).TrimStart('\uFEFF').Split('\n');
			// The distinct times are 0, 5, 10, 15, 20, 30 and 40: 7 rows, plus the header, plus
			// the empty string after the final newline gives 9.
			Assert.Equal(9, lines.Length);
			Assert.Equal("Instrument Time,Lvl 1 (cm),Temp 1 (°F)", lines[0]);
			// A base value of 10 exports as 25.4 cm (10 × 2.54), and 20 exports as 68 °F (20 × 1.8
			// + 32).
			Assert.Equal("12:00,25.4,68", lines[1]);
			// 11 × 2.54 gives 27.94 with possible float digits after it, hence the regex. The
			// temperature cell is empty because channel 1 has no record at 12:05.
			Assert.Matches("^12:05,27\\.9[0-9]*,$", lines[2]);
			csv = new MemoryStream();
			using (var writer = new StreamWriter(csv))
			{
				new DataLogExporter(loaded, settings).ExportData(writer, ",", "\n", null, DataUnitType.BaseUnit, CultureInfo.InvariantCulture, "HH:mm");
			}
			// BaseUnit writes the stored values without conversion.
			Assert.Equal("12:00,10,20", Encoding.UTF8.GetString(csv.ToArray()).Split('\n')[1]);
		}

		[Fact]
		public void EventLogLoadsRecordsWithTheirStringsAndSavesThemBack()
		{
			// Event id 1 indexes the second string, so it reads back as "Bottle full".
			var empty = new EventLog();
			empty.EventStrings.Add("Power up");
			empty.EventStrings.Add("Bottle full");
			// The text parameter is a 25-byte field, zero-padded after "Port 2".
			var text = new byte[25];
			Encoding.UTF8.GetBytes("Port 2").CopyTo(text, 0);
			// The first record carries a 7 as its UInt32 parameter and the text; the second
			// carries no parameters.
			var file = WithRecords(Saved(empty.SaveToStream),
				new EventLogRecord(null, 86400, 1, EventDataType.UInt32Decimal, 3, BitConverter.GetBytes(7u), EventDataType.Text, 0, text, 0).GetBytes(1),
				new EventLogRecord(null, 86460, 0, EventDataType.None, 0, null, EventDataType.None, 0, null, 0).GetBytes(1));

			var log = new EventLog();
			log.LoadFromStream(new MemoryStream(file));

			Assert.Equal(2, log.EventRecords.Count);
			var first = log.EventRecords[0];
			// 86400 seconds is one day past the log's base time.
			Assert.Equal(new DateTime(2000, 1, 2), first.RecordTime);
			Assert.Equal("Bottle full", first.GetEventIdText());
			first.GetFormattedParameterDataStrings(out var p1, out var p2);
			Assert.Equal(("007", "Port 2"), (p1, p2));
			// Only the first file.Length bytes of the new save are compared.
			Assert.Equal(file, Saved(log.SaveToStream).Take(file.Length));
		}

		[Fact]
		public void SampleLogLoadsRecordsAndSavesThemBack()
		{
			var empty = new SampleLog();
			// Result index 1 names "No liquid", the text the second record resolves to.
			empty.ResultStrings.Add("Success");
			empty.ResultStrings.Add("No liquid");
			var file = WithRecords(Saved(empty.SaveToStream),
				new SampleLogRecord(null, 3600, 12, 1, 3, 0, 0).GetBytes(1),
				new SampleLogRecord(null, 7200, 13, 0, 4, 0, 1).GetBytes(1));

			var log = new SampleLog();
			log.LoadFromStream(new MemoryStream(file));

			Assert.Equal(new uint[] { 12, 13 }, log.SampleRecords.Select(r => r.SampleNumber));
			var second = log.SampleRecords[1];
			// The second record's 7200 seconds is two hours past the base time.
			Assert.Equal((new DateTime(2000, 1, 1, 2, 0, 0), false, (ushort)4, "No liquid"),
				(second.RecordTime, second.SampleStatus, second.BottleNumber, second.GetSampleResultText()));
			Assert.Equal(file, Saved(log.SaveToStream).Take(file.Length));
		}

		[Fact]
		public void FileLogLoadsAndSavesABodyOfEachKindAndEachRecordRoundTripsThroughXml()
		{
			// Each body as the sensor sends it: version word, then zeros except the ASCII serial
			// number a FLO-DAR body cannot be saved without.
			var floDar = new byte[2124];
			Encoding.ASCII.GetBytes("FD0123456789").CopyTo(floDar, 10);
			var bodies = new[]
			{
				(FileLogRecordType.FloDar, floDar, (ushort)1), (FileLogRecordType.FloTote, new byte[52], (ushort)1),
				(FileLogRecordType.Us9000, new byte[134], (ushort)2), (FileLogRecordType.pH, new byte[126], (ushort)1),
				(FileLogRecordType.Bl9000, new byte[58], (ushort)1),
			};
			// Builds each record header: 0xAAAA at 0, time 60 × i seconds at 2, type at 6, source
			// at 7, body length at 8, body CRC at 10, and header CRC over the first 12 bytes at
			// 12.
			var records = bodies.Select((b, i) =>
			{
				// The version word is written into the body before its CRC is taken, so the body
				// CRC covers it.
				BitConverter.GetBytes(b.Item3).CopyTo(b.Item2, 0);
				var header = new byte[14];
				BitConverter.GetBytes((ushort)0xAAAA).CopyTo(header, 0);
				BitConverter.GetBytes(60u * (uint)i).CopyTo(header, 2);
				header[6] = (byte)b.Item1;
				header[7] = (byte)ChannelSourceType.SensorPort1;
				BitConverter.GetBytes((ushort)b.Item2.Length).CopyTo(header, 8);
				BitConverter.GetBytes(Crc(b.Item2, b.Item2.Length)).CopyTo(header, 10);
				BitConverter.GetBytes(Crc(header, 12)).CopyTo(header, 12);
				return header.Concat(b.Item2).ToArray();
			}).ToArray();
			var file = WithRecords(Saved(new FileLog().SaveToStream), records);

			var log = new FileLog();
			log.LoadFromStream(new MemoryStream(file));

			Assert.Equal(bodies.Select(b => b.Item1), log.Records.Select(r => r.RecordBody.RecordType));
			// The resaved length at offset 6 must equal the records' total, so the empty log saved
			// with a body length of 0.
			Assert.Equal((uint)records.Sum(r => r.Length), BitConverter.ToUInt32(Saved(log.SaveToStream), 6));
			var serializer = new XmlSerializer(typeof(FileLogRecord));
			foreach (var record in log.Records)
			{
				var xml = new StringWriter();
				serializer.Serialize(xml, record);
				var back = (FileLogRecord)serializer.Deserialize(new StringReader(xml.ToString()));
				Assert.Equal((record.RecordTime, record.RecordBody.RecordType), (back.RecordTime, back.RecordBody.RecordType));
				// The XML copy must save to the same bytes as the loaded record, not just match on
				// time and type.
				Assert.Equal(Saved(((FileLogRecord)record).SaveToStream), Saved(back.SaveToStream));
			}
		}

		/// <summary>
		/// Settings with non-default values in several sections. Flow 0 is a 90-degree V-notch
		/// weir, and flow 1 is a head-flow table whose row r holds 10r.
		/// </summary>
		private static ProgramSettings ProgramSettingsWithFlows()
		{
			var settings = new ProgramSettings();
			settings.LevelUnit = UnitType.Centimeters;
			settings.SurfaceVelocityUnit = UnitType.MetersPerSecond;
			settings.SystemAlarms[2].AlarmSource = SystemAlarmSourceType.SensorIdError;
			settings.SystemAlarms[2].AlarmAction = AlarmActionType.TriggerSample;
			settings.LogChannels[3].LogChannelSource = ChannelSourceType.SensorPort2;
			settings.LogChannels[3].LogChannelParameter = ChannelType.Velocity;
			var weir = settings.FlowSettings[0];
			weir.PrimaryDeviceId = PrimaryDeviceType.WeirVNotch;
			weir.SetPrimaryDeviceArgumentValue(0, 90);
			var table = settings.FlowSettings[1];
			table.PrimaryDeviceId = PrimaryDeviceType.HeadFlow;
			table.MaxLevel = 59;
			settings.FloTote3Settings[0].SiteCoefficient = 0.0045f;
			for (byte row = 0; row < table.TableRowCount; row++)
			{
				table.SetTableValue(0, row, row * 10f);
			}
			return settings;
		}

		/// <summary>
		/// Versions 1 and 2 load; version 3 is refused in UnknownVersionIsRefused.
		/// </summary>
		[Theory]
		[InlineData(1)]
		[InlineData(2)]
		public void ProgramSettingsRoundTripByVersionAndItsFlowComputesThrough003(byte version)
		{
			var bytes = Saved(s => ProgramSettingsWithFlows().SaveToStream(s, version));
			var loaded = new ProgramSettings();
			loaded.LoadFromStream(new MemoryStream(bytes));

			Assert.Equal(version, loaded.Version);
			Assert.Equal((UnitType.Centimeters, UnitType.MetersPerSecond), (loaded.LevelUnit, loaded.SurfaceVelocityUnit));
			Assert.Equal(AlarmActionType.TriggerSample, loaded.SystemAlarms[2].AlarmAction);
			Assert.Equal(ChannelType.Velocity, loaded.LogChannels.Single(c => c.LogChannelSource == ChannelSourceType.SensorPort2).LogChannelParameter);
			// Row 45 holds 45 × 10 = 450.
			Assert.Equal(450f, loaded.FlowSettings[1].GetTableValue(0, 45));
			Assert.Equal(0.0045f, loaded.FloTote3Settings[0].SiteCoefficient);
			// Slots the file leaves unassigned come back without an action, so compare from the
			// first reload on.
			var again = Saved(s => loaded.SaveToStream(s, version));
			var reloaded = new ProgramSettings();
			reloaded.LoadFromStream(new MemoryStream(again));
			// The second save and the third must be identical, since the first reload has already
			// cleared the unassigned slots.
			Assert.Equal(again, Saved(s => reloaded.SaveToStream(s, version)));

			var flow = loaded.FlowSettings[0];
			// The stored device id must create a device that gives the same flow at 6 inches as a
			// WeirV initialized directly at 90 degrees.
			var device = PrimaryDeviceCreator.CreatePrimaryDevice(flow.PrimaryDeviceId);
			Assert.Equal(PrimaryDeviceStatusType.Success, device.Initialize(flow.GetPrimaryDeviceArgumentValue(0), 0, 0, 0, 0));
			device.CalculateFlow(out var gpm, 6, 0);
			var weir = new WeirV();
			weir.Initialize(90, 0, 0, 0, 0);
			weir.CalculateFlow(out var expected, 6, 0);
			Assert.Equal(expected, gpm);
			Assert.True(gpm > 0);
		}

		[Fact]
		public void ProgramSettingsRoundTripThroughXml()
		{
			var settings = ProgramSettingsWithFlows();
			var loaded = new ProgramSettings();
			// Round trip through the XML string under the invariant culture, then the binary saves
			// must match byte for byte.
			loaded.SetXMLString(CultureInfo.InvariantCulture, settings.GetXMLString(CultureInfo.InvariantCulture));

			Assert.Equal(Saved(settings.SaveToStream), Saved(loaded.SaveToStream));
		}

		[Fact]
		public void GeneralSettingsRoundTrip()
		{
			var settings = new GeneralSettings();
			settings.SiteId = "Creek 4";
			settings.ModbusAddress = 7;
			settings.GpsLatitude = 44.5f;
			settings.TimeOffsetWithRespectToUTC = -3600;
			var bytes = Saved(settings.SaveToStream);
			var loaded = new GeneralSettings();
			loaded.LoadFromStream(new MemoryStream(bytes));

			// SiteId may come back padded with NULs to its field width, so it is trimmed before
			// comparing.
			Assert.Equal(("Creek 4", (byte)7, 44.5f, -3600), (loaded.SiteId.TrimEnd('\0'), loaded.ModbusAddress, loaded.GpsLatitude, loaded.TimeOffsetWithRespectToUTC));
			Assert.Equal(bytes, Saved(loaded.SaveToStream));
		}

		[Fact]
		public void MfgSettingsRoundTrip()
		{
			var settings = new MfgSettings();
			settings.SerialNumber = "0123456789AB";
			settings.ManufacturingTime = new DateTime(2023, 5, 6, 7, 8, 9);
			var bytes = Saved(settings.SaveToStream);
			var loaded = new MfgSettings();
			loaded.LoadFromStream(new MemoryStream(bytes));

			Assert.Equal((settings.SerialNumber, settings.ManufacturingTime), (loaded.SerialNumber, loaded.ManufacturingTime));
			Assert.Equal(bytes, Saved(loaded.SaveToStream));
			Assert.Equal((settings.BodyCrc, settings.HeaderCrc), (loaded.BodyCrc, loaded.HeaderCrc));
			var header = loaded.HeaderCrc;
			// Setting a field must change HeaderCrc, so the CRC follows the current values rather
			// than the last load.
			loaded.ManufacturingTime = loaded.ManufacturingTime.AddDays(1);
			Assert.NotEqual(header, loaded.HeaderCrc);
		}

		[Fact]
		public void IO9000SettingsRoundTrip()
		{
			var settings = new IO9000Settings();
			settings.SerialNumber = "0A1B2C3D4E5F";
			settings.OutputBCountsDac20mA = 51234;
			var bytes = Saved(settings.SaveToStream);
			var loaded = new IO9000Settings();
			loaded.LoadFromStream(new MemoryStream(bytes));

			Assert.Equal((settings.SerialNumber, (ushort)51234), (loaded.SerialNumber, loaded.OutputBCountsDac20mA));
			Assert.Equal(bytes, Saved(loaded.SaveToStream));
		}

		[Fact]
		public void InstrumentDescriptorIsReadFromTheInstrument()
		{
			var descriptor = new Modbus.Garlavia.FS950.InstrumentDescriptor.InstrumentDescriptor();
			descriptor.ApplicationFirmwareVersion = 1.42f;
			descriptor.SerialNumber = "0A1B2C3D4E5F";
			descriptor.SiteId = "North Outfall";
			descriptor.PowerSupplyStatus = PowerSupplyStatusType.Battery50Percent;
			descriptor.IsIoModuleDetected = true;
			descriptor.SecurityFlag = 7;

			using (var bench = new Bench())
			{
				// Channel alarm 20 and system alarm 31 set, as an instrument would report them.
				var bytes = Saved(s => descriptor.SaveToStream(s, 3));
				bytes[42] |= 0x10;
				bytes[47] |= 0x80;
				// The CRC over the first 126 bytes is recomputed after the bit edits and stored
				// low byte first at 126 and 127.
				var crc = ModbusChecksum.CalculateCrc(bytes, 126);
				bytes[126] = (byte)crc;
				bytes[127] = (byte)(crc >> 8);
				bench.Instrument.SetDescriptor(40003, bytes);
				var master = bench.Open(new Modbus.Garlavia.FS950.FS950ModbusSerial()).FS950Modbus;

				Assert.Equal(ModbusErrors.ModbusErrorCodes.Success, master.ReadInstrumentDescriptor(1, out var read));
				Assert.Equal(3, read.Version);
				Assert.Equal(Modbus.Garlavia.InstrumentIdType.FS950, read.InstrumentId);
				Assert.Equal(1.42f, read.ApplicationFirmwareVersion);
				Assert.Equal("0A1B2C3D4E5F", read.SerialNumber);
				Assert.Equal("North Outfall", read.SiteId);
				Assert.Equal(PowerSupplyStatusType.Battery50Percent, read.PowerSupplyStatus);
				Assert.True(read.IsIoModuleDetected);
				Assert.Equal(7, read.SecurityFlag);
				Assert.True(read.ChannelAlarmState[20]);
				Assert.True(read.SystemAlarmState[31]);
				// Only the alarm bytes are compared, to show the bits survive a save from the read
				// descriptor.
				Assert.Equal(bytes[40..48], Saved(s => read.SaveToStream(s, 3))[40..48]);
			}
		}

		[Fact]
		public void BadCrcIsRefused()
		{
			var bytes = Saved(new GeneralSettings().SaveToStream);
			// Flips one bit inside the body, so the body CRC check fails.
			bytes[100] ^= 0x01;
			var error = Assert.Throws<InvalidOperationException>(() => new GeneralSettings().LoadFromStream(new MemoryStream(bytes)));
			Assert.Equal("File body CRC mismatch.", error.Message);
		}

		[Fact]
		public void ShortStreamIsRefused()
		{
			// The first 40 bytes are too short for the log info section; the message is on the
			// inner exception.
			var bytes = Saved(new DataLog().SaveToStream).Take(40).ToArray();
			var error = Assert.Throws<InvalidOperationException>(() => new DataLog().LoadFromStream(new MemoryStream(bytes)));
			Assert.Equal("Could not read log info section.", error.InnerException.Message);
		}

		[Fact]
		public void UnknownVersionIsRefused()
		{
			var bytes = Saved(new ProgramSettings().SaveToStream);
			// Byte 5 holds the version number.
			bytes[5] = 3;
			var error = Assert.Throws<InvalidOperationException>(() => new ProgramSettings().LoadFromStream(new MemoryStream(bytes)));
			Assert.Equal("Program settings version '3' is not supported.", error.Message);
		}
	}
}
