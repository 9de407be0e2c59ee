/*
 * Tests for reading and writing the AS950 formats. Log files are built byte by byte in the
 * instrument's layout, loaded, checked against the program settings their records resolve with,
 * and then saved again, where the output must match the input byte for byte. The settings tests
 * save at each supported version and load the result back, which shows which fields each layout
 * carries. LogFile, FileLogRecordBytes and StringTable lay out the headers and CRCs, and Saved
 * captures what a SaveToStream writes. Further tests cover a bad CRC, truncated logs, an unknown
 * version and reading a descriptor from an instrument on the bench.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Garlavia.Melmedor.PrimaryDevice;
using Modbus;
using Modbus.Garlavia;
using Modbus.Garlavia.AS950.AlarmLog;
using Modbus.Garlavia.AS950.Enumerations;
using Modbus.Garlavia.AS950.ExtensionMethods;
using Modbus.Garlavia.AS950.FileLog;
using Modbus.Garlavia.AS950.ProgramSettings;
using Modbus.Garlavia.AS950.SampleLog;
using Xunit;
using AlarmLog = Modbus.Garlavia.AS950.AlarmLog.AlarmLog;
using FileLog = Modbus.Garlavia.AS950.FileLog.FileLog;
using GeneralSettings = Modbus.Garlavia.AS950.GeneralSettings.GeneralSettings;
using InstrumentDescriptor = Modbus.Garlavia.AS950.InstrumentDescriptor.InstrumentDescriptor;
using IO9000Settings = Modbus.Garlavia.AS950.IO9000Settings.IO9000Settings;
using MfgSettings = Modbus.Garlavia.AS950.MfgSettings.MfgSettings;
using ProgramSettings = Modbus.Garlavia.AS950.ProgramSettings.ProgramSettings;
using SampleLog = Modbus.Garlavia.AS950.SampleLog.SampleLog;

namespace Tests
{
	public class AS950Tests
	{
		// The AS950 logs share a 14-byte header; its CRCs are stored high byte first.
		private static byte[] LogFile(byte fileNumber, byte[] body, byte[] bodyCrcCovers = null)
		{
			// The body is padded to an even length, so a 15-byte body gives 14 + 15 + 1 = 30
			// bytes. The length stored at offset 6 is still the unpadded 15.
			var file = new byte[14 + body.Length + body.Length % 2];
			file[0] = fileNumber;
			// Bytes 1 and 2 stay zero. The instrument id is written little-endian at offset 3,
			// unlike the CRCs below.
			BitConverter.GetBytes((ushort)InstrumentIdType.AS950).CopyTo(file, 3);
			// Offset 5 is the layout version: UnknownVersionIsRejected overwrites this byte and
			// expects a version error.
			file[5] = 1;
			BitConverter.GetBytes((uint)body.Length).CopyTo(file, 6);
			// The body CRC covers only bodyCrcCovers, which the alarm and sample logs pass as
			// their string table and not their records. Without it the field holds 0xFFFF, as the
			// file log does, and because those saves must reproduce the file, they have to write
			// the same values.
			PutCrc(file, 10, bodyCrcCovers == null ? (ushort)0xFFFF : ModbusChecksum.CalculateCrc(bodyCrcCovers, (uint)bodyCrcCovers.Length));
			// The header CRC covers bytes 0 to 11, so it must be written after the body CRC at 10
			// and 11 is in place.
			PutCrc(file, 12, ModbusChecksum.CalculateCrc(file, 0, 12));
			body.CopyTo(file, 14);
			return file;
		}

		private static void PutCrc(byte[] bytes, int at, ushort crc)
		{
			// The high byte goes first, so a CRC of 0x1234 is stored as 0x12, 0x34.
			bytes[at] = (byte)(crc >> 8);
			bytes[at + 1] = (byte)crc;
		}

		private static byte[] StringTable(params string[] items)
		{
			// Each string ends in a NUL. "Low battery" and "Door open" give 12 + 10 = 22 text
			// bytes.
			var text = Encoding.UTF8.GetBytes(string.Concat(items.Select(s => s + "\0")));
			// A little-endian string count and text length come before the text, so the two-string
			// table above is 2 + 2 + 22 = 26 bytes.
			return BitConverter.GetBytes((ushort)items.Length).Concat(BitConverter.GetBytes((ushort)text.Length)).Concat(text).ToArray();
		}

		private static byte[] FileLogRecordBytes(FileLogRecordType type, byte[] body)
		{
			// A record has its own 14-byte header and is padded to an even length, like a log
			// file.
			var record = new byte[14 + body.Length + body.Length % 2];
			// This fixed marker opens each record header.
			BitConverter.GetBytes((ushort)0xAAAA).CopyTo(record, 0);
			// 7200 seconds after Y2K is the two hours that the file log test expects as
			// RecordTime.
			BitConverter.GetBytes(7200u).CopyTo(record, 2);
			record[6] = (byte)type;
			record[7] = (byte)ChannelSourceType.SensorPort1;
			BitConverter.GetBytes((ushort)body.Length).CopyTo(record, 8);
			// Unlike the file header, a record's body CRC covers the whole body, so changing one
			// body byte invalidates that record alone.
			PutCrc(record, 10, ModbusChecksum.CalculateCrc(body, (uint)body.Length));
			PutCrc(record, 12, ModbusChecksum.CalculateCrc(record, 0, 12));
			body.CopyTo(record, 14);
			return record;
		}

		/// <summary>
		/// This lets a save method's output be compared with the bytes it was loaded from, or
		/// loaded again.
		/// </summary>
		internal static byte[] Saved(Action<Stream> save)
		{
			var stream = new MemoryStream();
			save(stream);
			return stream.ToArray();
		}

		private static byte[] AlarmLogFile()
		{
			var strings = StringTable("Low battery", "Door open");
			// Each record is rendered with GetBytes(1). The expected text for this record, "Door
			// open", is the table's second entry.
			var system = new AlarmLogRecord(null, 1000, AlarmType.System, 1, AlarmStatusType.Set, 0f, 1, 0).GetBytes(1);
			var channel = new AlarmLogRecord(null, 2000, AlarmType.Channel, 2, AlarmStatusType.Cleared, 12.5f, 0, 0).GetBytes(1);
			// The records follow the string table in the same body, but the body CRC covers only
			// the table.
			return LogFile((byte)FileType.AlarmLog, strings.Concat(system).Concat(channel).ToArray(), strings);
		}

		private static byte[] SampleLogFile()
		{
			var strings = StringTable("Sampled", "Bottle full");
			// The second record reads back as sample 2, status false, bottle 5, custom program B
			// and text "Bottle full".
			var first = new SampleLogRecord(null, 3000, 1, 1, 4, 250, 0, 0, 0).GetBytes(1);
			var second = new SampleLogRecord(null, 3600, 2, 0, 5, 250, 1, 0, 1).GetBytes(1);
			return LogFile((byte)FileType.SampleLog, strings.Concat(first).Concat(second).ToArray(), strings);
		}

		[Fact]
		public void AlarmLogLoadsRecordsResolvedAgainstProgramSettingsAndSavesThemBack()
		{
			var settings = new ProgramSettings();
			settings.LevelUnit = UnitType.Centimeters;
			// LogChannels is zero-based, so index 3 is the channel that AlarmSource LogChannel4
			// names below.
			settings.LogChannels[3].LogChannelSource = ChannelSourceType.SensorPort1;
			settings.LogChannels[3].LogChannelParameter = ChannelType.Level;
			// The channel record was written with index 2, so it resolves to ChannelAlarms[2] and
			// through it to log channel 4.
			settings.ChannelAlarms[2].AlarmSource = LogChannelSourceType.LogChannel4;
			var file = AlarmLogFile();

			var log = new AlarmLog();
			log.LoadFromStream(new MemoryStream(file));
			// The settings are assigned after the load, yet the records still resolve against
			// them, so the lookups need not happen during loading.
			log.ProgramSettings = settings;

			Assert.Equal(new[] { "Low battery", "Door open" }, log.AlarmStrings);
			Assert.Equal(2, log.AlarmRecords.Count);
			var system = log.AlarmRecords[0];
			Assert.Equal(Y2KTime.Y2K.AddSeconds(1000), system.RecordTime);
			Assert.Equal("Door open", system.GetAlarmText());
			Assert.Same(settings.SystemAlarms[1], system.GetAlarmConfiguration());
			var channel = log.AlarmRecords[1];
			Assert.Equal(12.5f, channel.AlarmDataValue);
			Assert.Same(settings.ChannelAlarms[2], channel.GetAlarmConfiguration());
			var info = channel.GetChannelInfo();
			Assert.Equal(ChannelType.Level, info.ChannelParameter);
			// A level channel reports inches as its base unit, while the LevelUnit set above shows
			// up only as the user unit.
			Assert.Equal(UnitType.Inches, info.BaseUnit);
			Assert.Equal(UnitType.Centimeters, info.UserUnit);

			// An IO port analog input that reads volts keeps its reading in volts.
			settings.LogChannels[3].LogChannelSource = ChannelSourceType.IoPort;
			// A fresh AlarmLog is loaded below, so this result comes from the changed settings and
			// not from any earlier lookup on the first log.
			settings.LogChannels[3].LogChannelParameter = ChannelType.AnalogInputA;
			settings.AnalogInputSettings[0].ParameterType = ChannelType.AnalogInputA;
			settings.AnalogInputAUnit = UnitType.Volts;
			var analog = new AlarmLog();
			analog.LoadFromStream(new MemoryStream(file));
			analog.ProgramSettings = settings;
			Assert.Equal(UnitType.Volts, analog.AlarmRecords[1].GetChannelInfo().BaseUnit);

			// This save must rebuild the exact header, body CRC and records, with no trace of the
			// lookups done above.
			Assert.Equal(file, Saved(log.SaveToStream));
		}

		[Fact]
		public void SampleLogLoadsAndSavesItsRecords()
		{
			var file = SampleLogFile();

			var log = new SampleLog();
			log.LoadFromStream(new MemoryStream(file));

			Assert.Equal(2, log.SampleRecords.Count);
			var second = log.SampleRecords[1];
			Assert.Equal(Y2KTime.Y2K.AddSeconds(3600), second.RecordTime);
			Assert.Equal(2, second.SampleNumber);
			Assert.False(second.SampleStatus);
			Assert.Equal(5, second.BottleNumber);
			Assert.Equal(CustomProgramEnum.CustomProgramB, second.CustomProgram);
			Assert.Equal("Bottle full", second.GetSampleResultText());
			Assert.Equal(file, Saved(log.SaveToStream));
		}

		[Fact]
		public void FileLogLoadsSavesAndRoundTripsUs9000AndpHBodiesThroughXml()
		{
			// The Us9000 body is 134 bytes. The test sets only the fields it checks and leaves the
			// rest zero.
			var us = new byte[134];
			us[0] = 2;
			BitConverter.GetBytes((ushort)SenixModelNumberType.TSPC_30S1).CopyTo(us, 2);
			BitConverter.GetBytes(12.5f).CopyTo(us, 14);
			// Byte 30 and the ushort at 31 give the single distance sub-measurement, which is
			// expected back as 1200 * .003384.
			us[30] = 1;
			BitConverter.GetBytes((ushort)1200).CopyTo(us, 31);
			us[131] = 2;
			us[133] = 0xFF;
			var ph = new byte[126];
			ph[0] = 1;
			// These six bytes at offset 6 come back as the serial number "01A203B405C6", two
			// uppercase hex digits per byte.
			new byte[] { 0x01, 0xA2, 0x03, 0xB4, 0x05, 0xC6 }.CopyTo(ph, 6);
			BitConverter.GetBytes(7.25f).CopyTo(ph, 12);
			// This buffer byte is expected to decode as BufferDIN.
			ph[50] = 0x03;
			// A count of 2 followed by floats at 57 and 61 gives the two pH sub-measurements.
			ph[56] = 2;
			BitConverter.GetBytes(7.2f).CopyTo(ph, 57);
			BitConverter.GetBytes(7.3f).CopyTo(ph, 61);
			BitConverter.GetBytes(7.25f).CopyTo(ph, 121);
			ph[125] = 0xFF;
			// No bodyCrcCovers is passed, so the file header's body CRC is 0xFFFF, and only the
			// per-record CRCs guard the data.
			var file = LogFile((byte)FileType.FileLog, FileLogRecordBytes(FileLogRecordType.Us9000, us).Concat(FileLogRecordBytes(FileLogRecordType.pH, ph)).ToArray());

			var log = new FileLog();
			log.LoadFromStream(new MemoryStream(file));

			Assert.Equal(2, log.Records.Count);
			Assert.Equal(Y2KTime.Y2K.AddHours(2), log.Records[0].RecordTime);
			var usBody = (IUs9000RecordBody)log.Records[0].RecordBody;
			Assert.Equal(12.5f, usBody.Level);
			Assert.Equal(new[] { 1200 * .003384f }, usBody.DistanceSubMeasurements);
			Assert.Equal(2, usBody.NumberOfEchoLoss);
			var phBody = (IpHRecordBody)log.Records[1].RecordBody;
			Assert.Equal("01A203B405C6", phBody.SerialNumber);
			Assert.Equal(pHBufferType.BufferDIN, phBody.BufferType);
			Assert.Equal(new[] { 7.2f, 7.3f }, phBody.PHSubMeasurements);
			Assert.Equal(file, Saved(log.SaveToStream));
			// A record whose body no longer matches its CRC is passed over.
			var damaged = (byte[])file.Clone();
			// The offset is 14 file-header bytes plus 14 record-header bytes plus 20, which is
			// byte 48 and lies inside the first record's Us9000 body, so only that record's CRC
			// fails.
			damaged[14 + 14 + 20] ^= 1;
			var kept = new FileLog();
			kept.LoadFromStream(new MemoryStream(damaged));
			// The load does not throw: it drops the damaged Us9000 record and keeps the pH record
			// after it.
			Assert.IsAssignableFrom<IpHRecordBody>(Assert.Single(kept.Records).RecordBody);

			foreach (var record in log.Records)
			{
				// The XML is written with the invariant culture, and the round trip is judged by
				// the body bytes each record renders.
				var back = XmlSerialization.FromXml<FileLogRecord>(record.ToXml(CultureInfo.InvariantCulture));
				Assert.Equal(record.RecordTime, back.RecordTime);
				Assert.Equal(((RecordBodyBase)record.RecordBody).GetRecordBodyBytes(), ((RecordBodyBase)back.RecordBody).GetRecordBodyBytes());
			}
		}

		[Fact]
		public void Av9000RecordBodyRoundTripsThroughXmlAndWritesItsLayout()
		{
			// RecordType 2 is expected to produce an Av9000RecordBody. The empty
			// AV9000DiagnosticFile element is also read, and the rendered body still comes to 2104
			// bytes.
			const string xml = "<FileLogRecord><Timestamp>01-01-2000 02:00:00</Timestamp><RecordType>2</RecordType><DataSource>1</DataSource>"
				+ "<BodyVersion>1</BodyVersion><FirmwareVersion>1.5</FirmwareVersion><SerialNumber>0A1B2C3D4E5F</SerialNumber>"
				+ "<CompensatedLevel>8.4</CompensatedLevel><RawVelocity>1.2</RawVelocity><RawTemperature>18</RawTemperature><RawGain>3</RawGain>"
				+ "<MeasurementFlag>0</MeasurementFlag><RawLevel>8.3</RawLevel><BestScale>2</BestScale><Bins>16</Bins>"
				+ "<Level>8.5</Level><Velocity>1.25</Velocity><Flow>40</Flow><AV9000DiagnosticFile /></FileLogRecord>";

			var record = XmlSerialization.FromXml<FileLogRecord>(xml);
			var back = XmlSerialization.FromXml<FileLogRecord>(record.ToXml(CultureInfo.InvariantCulture));

			var body = (Av9000RecordBody)back.RecordBody;
			Assert.Equal("0A1B2C3D4E5F", body.SerialNumber);
			Assert.Equal(40f, body.Flow);
			var bytes = body.GetRecordBodyBytes();
			Assert.Equal(2104, bytes.Length);
			// As in the pH body, the serial number's twelve hex digits become six bytes at offset
			// 6.
			Assert.Equal(new byte[] { 0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F }, bytes.Skip(6).Take(6));
			Assert.Equal(8.5f, BitConverter.ToSingle(bytes, 40));
		}

		[Theory]
		[InlineData(1)]
		[InlineData(2)]
		[InlineData(3)]
		public void ProgramSettingsSaveAndLoadByVersion(byte version)
		{
			var settings = new ProgramSettings();
			settings.FlowUnit = UnitType.LitersPerSecond;
			settings.IsAcRelay3Enabled = true;
			settings.AuxHighCalibrationAdcCounts = 4000;
			var program = settings.SampleProgramSettings[1];
			program.SampleVolume = 300;
			program.VariableVolumePerFlowPulse = 150;
			program.DistribrutionFirstBottlePosition = 3;
			program.ProgramEndDuration = 48;
			settings.FloTote3Settings[0].SiteCoefficient = 0.0123f;

			var loaded = new ProgramSettings();
			// Saving at an explicit version and loading again shows what that version's layout
			// carries.
			loaded.LoadFromStream(new MemoryStream(Saved(s => settings.SaveToStream(s, version))));

			Assert.Equal(version, loaded.Version);
			Assert.Equal(UnitType.LitersPerSecond, loaded.FlowUnit);
			Assert.True(loaded.IsAcRelay3Enabled);
			Assert.Equal(4000, loaded.AuxHighCalibrationAdcCounts);
			Assert.Equal(0.0123f, loaded.FloTote3Settings[0].SiteCoefficient);
			program = loaded.SampleProgramSettings[1];
			Assert.Equal(300, program.SampleVolume);
			// Each layout keeps only the fields it has; the others keep their defaults.
			Assert.Equal(version < 3 ? 150 : 200, program.VariableVolumePerFlowPulse);
			// Version 1 reads back 150, 1 and 24. Version 2 reads back 150, 3 and 24. Version 3
			// reads back 200, 3 and 48.
			Assert.Equal(version > 1 ? 3 : 1, program.DistribrutionFirstBottlePosition);
			Assert.Equal(version == 3 ? 48 : 24, program.ProgramEndDuration);
		}

		[Fact]
		public void FlowSettingsHeadFlowTableComputesFlowThroughItsPrimaryDevice()
		{
			var settings = new ProgramSettings();
			var flow = settings.FlowSettings[1];
			flow.PrimaryDeviceId = PrimaryDeviceType.HeadFlow;
			flow.SetPrimaryDeviceArgumentValue(0, 59);
			// Row r holds a flow of 10 * r, so after the reload the table rises by 10 per row.
			for (byte row = 0; row < flow.TableRowCount; row++)
				flow.SetTableValue(0, row, 10 * row);

			var loaded = new ProgramSettings();
			loaded.LoadFromStream(new MemoryStream(Saved(settings.SaveToStream)));
			flow = loaded.FlowSettings[1];
			// The head-flow device gets its table from the reloaded settings, so this also checks
			// that the table and MaxLevel survive the save.
			var table = new TableHeadFlow { MaxHeight = flow.MaxLevel };
			for (byte row = 0; row < flow.TableRowCount; row++)
				table.SetFlow(row, flow.GetTableValue(0, row));
			var device = PrimaryDeviceCreator.CreatePrimaryDevice(flow.PrimaryDeviceId);

			Assert.Equal(PrimaryDeviceType.HeadFlow, device.Type);
			Assert.Equal(PrimaryDeviceStatusType.Success, device.Initialize(table));
			Assert.Equal(PrimaryDeviceStatusType.Success, device.CalculateFlow(out double gpm, 10.5, 0));
			// With flow growing by 10 per row, a level of 10.5 is expected to give 105, accurate
			// to six decimal places.
			Assert.Equal(105, gpm, 6);
		}

		[Theory]
		[InlineData(1)]
		[InlineData(2)]
		[InlineData(3)]
		[InlineData(4)]
		public void GeneralSettingsSaveAndLoadByVersion(byte version)
		{
			var settings = new GeneralSettings();
			settings.SiteId = "Creek 4";
			settings.ModbusAddress = 7;
			settings.TubingLifeCycleLimit = 5000;
			settings.AuxPulseWidthMaxTimeout = 300;

			var loaded = new GeneralSettings();
			loaded.LoadFromStream(new MemoryStream(Saved(s => settings.SaveToStream(s, version))));

			Assert.Equal(version, loaded.Version);
			Assert.Equal("Creek 4", loaded.SiteId);
			Assert.Equal(7, loaded.ModbusAddress);
			// TubingLifeCycleLimit is carried only from version 3 on. Versions 1 and 2 read back
			// 0.
			Assert.Equal(version >= 3 ? 5000u : 0u, loaded.TubingLifeCycleLimit);
			// Only version 4 carries AuxPulseWidthMaxTimeout. Earlier versions read back 200
			// rather than the 300 that was set.
			Assert.Equal(version == 4 ? 300u : 200u, loaded.AuxPulseWidthMaxTimeout);
		}

		[Theory]
		[InlineData(1)]
		[InlineData(2)]
		public void MfgSettingsSaveAndLoadByVersion(byte version)
		{
			var settings = new MfgSettings();
			settings.SerialNumber = "0123456789AB";
			settings.ModelType = ModelType.Portable;
			settings.AdcCounts15Vdc = 3100;
			settings.BoardType = BoardType.Basic;

			var loaded = new MfgSettings();
			loaded.LoadFromStream(new MemoryStream(Saved(s => settings.SaveToStream(s, version))));

			Assert.Equal("0123456789AB", loaded.SerialNumber);
			Assert.Equal(ModelType.Portable, loaded.ModelType);
			Assert.Equal(3100, loaded.AdcCounts15Vdc);
			// A version 1 file holds no board type, so the loaded value is Full, not the Basic
			// that was saved.
			Assert.Equal(version == 2 ? BoardType.Basic : BoardType.Full, loaded.BoardType);
			// A load reports the CRCs as a save does, and the header CRC follows a change.
			Assert.Equal((settings.BodyCrc, settings.HeaderCrc), (loaded.BodyCrc, loaded.HeaderCrc));
			var header = loaded.HeaderCrc;
			loaded.AdcCounts15Vdc = 3200;
			Assert.NotEqual(header, loaded.HeaderCrc);
		}

		[Fact]
		public void IO9000SettingsSaveAndLoad()
		{
			var settings = new IO9000Settings();
			settings.SerialNumber = "0A0B0C0D0E0F";
			settings.ManufacturingTime = Y2KTime.Y2K.AddDays(5000);
			settings.OutputCCountsDac20mA = 61000;

			var loaded = new IO9000Settings();
			loaded.LoadFromStream(new MemoryStream(Saved(settings.SaveToStream)));

			// FileNumber comes from the loaded header, so this checks that the save wrote the
			// Io9000Settings file number.
			Assert.Equal((byte)FileType.Io9000Settings, loaded.FileNumber);
			Assert.Equal("0A0B0C0D0E0F", loaded.SerialNumber);
			Assert.Equal(Y2KTime.Y2K.AddDays(5000), loaded.ManufacturingTime);
			Assert.Equal(61000, loaded.OutputCCountsDac20mA);
		}

		[Theory]
		[InlineData(1, 115)]
		[InlineData(2, 120)]
		public void InstrumentDescriptorSaveAndLoadByVersion(byte version, int size)
		{
			var descriptor = new InstrumentDescriptor();
			descriptor.ModbusAddress = 5;
			descriptor.ApplicationFirmwareVersion = 2.13f;
			descriptor.SerialNumber = "0123456789AB";
			descriptor.SiteId = "Creek 4";
			descriptor.PowerSupplyStatus = PowerSupplyStatusType.Battery50Percent;
			descriptor.IsIoModuleDetected = true;
			descriptor.DataLogPercentFull = 45.5f;

			// Version 1 comes to 115 bytes and version 2 to 120, so version 2 adds 5 bytes.
			var bytes = Saved(s => descriptor.SaveToStream(s, version));
			var loaded = new InstrumentDescriptor();
			loaded.LoadFromStream(new MemoryStream(bytes));

			Assert.Equal(size, bytes.Length);
			Assert.Equal(version, loaded.Version);
			// FunctionCode and InstrumentId are never set here, so the save must write them
			// itself.
			Assert.Equal(100, loaded.FunctionCode);
			Assert.Equal(InstrumentIdType.AS950, loaded.InstrumentId);
			Assert.Equal(5, loaded.ModbusAddress);
			Assert.Equal(2.13f, loaded.ApplicationFirmwareVersion);
			Assert.Equal("0123456789AB", loaded.SerialNumber);
			Assert.Equal("Creek 4", loaded.SiteId);
			Assert.Equal(PowerSupplyStatusType.Battery50Percent, loaded.PowerSupplyStatus);
			Assert.True(loaded.IsIoModuleDetected);
			Assert.Equal(45.5f, loaded.DataLogPercentFull);
		}

		[Fact]
		public void InstrumentDescriptorIsReadFromTheInstrument()
		{
			var descriptor = new InstrumentDescriptor();
			descriptor.ApplicationFirmwareVersion = 2.13f;
			descriptor.SerialNumber = "0123456789AB";
			descriptor.SiteId = "Creek 4";
			descriptor.PowerSupplyStatus = PowerSupplyStatusType.Battery25Percent;
			descriptor.DataLogPercentFull = 45.5f;

			using (var bench = new Bench())
			{
				// The descriptor is saved as version 2 and placed in the bench instrument, where
				// the master must find it.
				bench.Instrument.SetDescriptor(40184, Saved(s => descriptor.SaveToStream(s, 2)));
				var master = bench.Open(new Modbus.Garlavia.AS950.AS950ModbusSerial()).AS950Modbus;

				// The read must decode the version 2 layout the bench returns, matching the saved
				// fields one for one.
				Assert.Equal(ModbusErrors.ModbusErrorCodes.Success, master.ReadInstrumentDescriptor(1, out var read));
				Assert.Equal(2, read.Version);
				Assert.Equal(InstrumentIdType.AS950, read.InstrumentId);
				Assert.Equal(2.13f, read.ApplicationFirmwareVersion);
				Assert.Equal("0123456789AB", read.SerialNumber);
				Assert.Equal("Creek 4", read.SiteId);
				Assert.Equal(PowerSupplyStatusType.Battery25Percent, read.PowerSupplyStatus);
				Assert.Equal(45.5f, read.DataLogPercentFull);
			}
		}

		[Fact]
		public void BadCrcIsRejected()
		{
			var bytes = Saved(new ProgramSettings().SaveToStream);
			// Offset 100 lies past the 14-byte header, so only the body CRC can fail.
			bytes[100] ^= 0x01;

			var error = Assert.Throws<InvalidOperationException>(() => new ProgramSettings().LoadFromStream(new MemoryStream(bytes)));
			Assert.Equal("File body CRC mismatch.", error.Message);
		}

		[Fact]
		public void TruncatedLogsKeepOnlyTheirWholeRecords()
		{
			var alarmLog = new AlarmLog();
			var alarmFile = AlarmLogFile();
			// A MemoryStream over the first Length - 16 bytes ends partway through the second
			// record, while the header still claims the full body.
			alarmLog.LoadFromStream(new MemoryStream(alarmFile, 0, alarmFile.Length - 16));
			var sampleLog = new SampleLog();
			var sampleFile = SampleLogFile();
			sampleLog.LoadFromStream(new MemoryStream(sampleFile, 0, sampleFile.Length - 16));

			// The partial second record is dropped without an exception, and the whole first
			// record is kept.
			Assert.Single(alarmLog.AlarmRecords);
			Assert.Single(sampleLog.SampleRecords);
		}

		[Fact]
		public void UnknownVersionIsRejected()
		{
			var settings = new ProgramSettings();
			var bytes = Saved(settings.SaveToStream);
			// Byte 5 is the version. Changing it also leaves the header CRC stale, yet the
			// expected error is the version one, so no header CRC failure may be raised before the
			// version check.
			bytes[5] = 4;

			// Saving at version 4 is rejected as well, so loading and saving both accept versions
			// 1 to 3 only.
			Assert.Throws<InvalidOperationException>(() => settings.SaveToStream(new MemoryStream(), 4));
			var error = Assert.Throws<InvalidOperationException>(() => new ProgramSettings().LoadFromStream(new MemoryStream(bytes)));
			Assert.Equal("Program settings version '4' is not supported.", error.Message);
		}
	}
}
