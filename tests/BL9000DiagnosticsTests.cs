/*
 * Checks that a diagnostics file, built byte for byte by the nested builder in either byte order,
 * loads through LoadStream into statistics, measurement records and one spectrum, writes back the
 * same bytes, and reads back from XML under both file class names. The builder also fills the
 * simulated instrument's diagnostics file in the read-over-serial tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Modbus.Garlavia.AV9000.Diagnostics;
using Modbus.Garlavia.BL9000.Diagnostics;
using Xunit;

namespace Tests
{
	public class BL9000DiagnosticsTests
	{
		/// <summary>
		/// Builds a diagnostics file in the layout BL9000DiagnosticFile.LoadStream reads: "RIFF"
		/// (little-endian) or "RIFX" (big-endian), a size counting the whole file, the type
		/// "MELMEDOR", then STAT (SVAL + SLBL), MTBL (HDR + MLBL + MDAT) and SPEC (FMT + DATA).
		/// </summary>
		internal class DiagFileBuilder
		{
			/// <summary>
			/// When true, Order reverses BitConverter's bytes, so on a little-endian host every
			/// number is written big-endian and the file opens with RIFX.
			/// </summary>
			private readonly bool m_BigEndian;

			public DiagFileBuilder(bool bigEndian) { m_BigEndian = bigEndian; }

			private byte[] Order(byte[] b) { if (m_BigEndian) Array.Reverse(b); return b; }
			/// <summary>
			/// The unchecked cast keeps negative values as their 16-bit two's-complement pattern:
			/// -3 becomes 0xFFFD and -40 becomes 0xFFD8.
			/// </summary>
			private byte[] U16(int v) { return Order(BitConverter.GetBytes(unchecked((ushort)v))); }
			/// <summary>
			/// The unchecked cast lets values above int range pass, so 0xFFFFFFFF is written as
			/// four 0xFF bytes.
			/// </summary>
			private byte[] U32(long v) { return Order(BitConverter.GetBytes(unchecked((uint)v))); }
			private byte[] F32(float v) { return Order(BitConverter.GetBytes(v)); }
			private static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }

			/// <summary>
			/// Ids must be four ASCII characters, which is why "HDR " and "FMT " carry a trailing
			/// space. The length field counts only the body, not the 8 bytes of id and length.
			/// </summary>
			private byte[] Chunk(string id, params byte[][] body)
			{
				byte[] b = body.SelectMany(x => x).ToArray();
				return Text(id).Concat(U32(b.Length)).Concat(b).ToArray();
			}

			public byte[] Build()
			{
				// SVAL holds a count and then the floats. SLBL holds a count of 2 and
				// NUL-terminated labels in the same order, so 1.5 pairs with Depth and -2.25 with
				// Gain.
				byte[] stat = Chunk("STAT",
					Chunk("SVAL", U32(2), F32(1.5f), F32(-2.25f)),
					Chunk("SLBL", U32(2), Text("Depth\0Gain\0")));
				// HDR gives the 250 ms interval, 2 records, and one data type per record: Int16,
				// then Float32. MLBL's 8 is the byte length of its label text, not a count. MDAT
				// gives 2 sample rows, each holding one value per record in header order: -3 with
				// 0.5, then 7 with 1.25.
				byte[] mtbl = Chunk("MTBL",
					Chunk("HDR ", U32(250), U16(2), U16((int)eDataType.eInt16), U16((int)eDataType.eFloat32)),
					Chunk("MLBL", U32(8), Text("Lvl\0Vel\0")),
					Chunk("MDAT", U16(2), U16(-3), F32(0.5f), U16(7), F32(1.25f)));
				// Only scale 4, the 32-bit word width, 12.5 Hz per bin, the differential type and
				// -40 dB for zero are asserted. DATA carries three 32-bit words to match Bytes_32.
				byte[] spec = Chunk("SPEC",
					Chunk("FMT ", U16(4), U16((int)eWordWidth.Bytes_32), U16(3), U16(1), F32(12.5f), F32(-6f),
						U16((int)eSpectrumType.Differential), U16(-40), F32(0.02f)),
					Chunk("DATA", U32(0x10), U32(0x20000), U32(0xFFFFFFFF)));
				byte[] body = Text("MELMEDOR").Concat(stat).Concat(mtbl).Concat(spec).ToArray();
				// The +8 counts the tag and this size field as well, unlike the chunk lengths.
				return Text(m_BigEndian ? "RIFX" : "RIFF").Concat(U32(body.Length + 8)).Concat(body).ToArray();
			}
		}

		/// <summary>
		/// Runs once per byte order, so both RIFF and RIFX parsing are covered.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void DiagnosticFileLoadsEveryChunkFromStream(bool bigEndian)
		{
			byte[] bytes = new DiagFileBuilder(bigEndian).Build();
			var file = new BL9000DiagnosticFile();
			file.LoadStream(new MemoryStream(bytes));

			// The write-back must reproduce the input exactly, in the same byte order, including
			// the FMT fields the test does not otherwise check.
			Assert.Equal(bytes, file.GetBytes());

			Assert.Equal(new[] { 1.5f, -2.25f }, file.StatisticData.DataList.Select(r => r.Value));
			Assert.Equal(new[] { "Depth", "Gain" }, file.StatisticData.DataList.Select(r => r.Label));

			Measurements m = file.MeasurementData;
			Assert.Equal(250u, m.IntervalGapMs);
			Assert.Equal(new[] { "Lvl", "Vel" }, m.MeasurementRecordList.Select(r => r.Label));
			// Int16 samples come back as boxed shorts, so the expected values are cast; boxed ints
			// would not compare equal.
			Assert.Equal(new object[] { (short)-3, (short)7 }, m.GetMeasurementRecord(0).GetDataArray());
			Assert.Equal(new object[] { 0.5f, 1.25f }, m.GetMeasurementRecord(1).GetDataArray());

			// Assert.Single fails unless exactly one SPEC chunk was read, and returns that
			// spectrum.
			Spectrum s = Assert.Single(file.SpectrumList);
			Assert.Equal(4, s.Scale);
			Assert.Equal(eWordWidth.Bytes_32, s.WordWidth);
			Assert.Equal(12.5f, s.Bin_Hz);
			Assert.Equal(eSpectrumType.Differential, s.Spec_Type);
			Assert.Equal(-40, s.dB_For_Zero);
			// 0xFFFFFFFF as a ulong shows that the words are read unsigned, not sign-extended.
			Assert.Equal(new ulong[] { 0x10, 0x20000, 0xFFFFFFFF }, s.FFTDataList);
		}

		/// <summary>
		/// Serializes with an XmlSerializer for the concrete type T, checks that the root element
		/// bears rootName, and returns a new object deserialized from the same text.
		/// </summary>
		private static T XmlRoundTrip<T>(T file, string rootName) where T : BL9000DiagnosticFile
		{
			var serializer = new XmlSerializer(typeof(T));
			var writer = new StringWriter();
			// Written under a comma-decimal culture and read under the test's own, samples keep their values.
			CultureInfo before = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			// The finally restores the culture even when Serialize throws, so later code does not
			// run under de-DE.
			try { serializer.Serialize(writer, file); }
			finally { CultureInfo.CurrentCulture = before; }
			Assert.Contains("<" + rootName, writer.ToString());
			return (T)serializer.Deserialize(new StringReader(writer.ToString()));
		}

		[Fact]
		public void DiagnosticFileXmlReadsBackUnderBothNames()
		{
			// The same little-endian bytes are loaded into both file classes, so both must accept
			// one layout.
			byte[] bytes = new DiagFileBuilder(false).Build();
			var bl = new BL9000DiagnosticFile();
			bl.LoadStream(new MemoryStream(bytes));
			var av = new AV9000DiagnosticFile();
			av.LoadStream(new MemoryStream(bytes));

			Assert.Equal(bl.ToString(), XmlRoundTrip(bl, "BL9000DiagnosticFile").ToString());
			Assert.Equal(av.ToString(), XmlRoundTrip(av, "AV9000DiagnosticFile").ToString());
			// Checks the float samples directly as well, because the comma-decimal write is where
			// their values could change.
			Assert.Equal(new object[] { 0.5f, 1.25f }, XmlRoundTrip(bl, "BL9000DiagnosticFile").MeasurementData.GetMeasurementRecord(1).GetDataArray());
		}
	}
}
