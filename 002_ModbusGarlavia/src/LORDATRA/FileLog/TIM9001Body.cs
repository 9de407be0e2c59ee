/*
 * Holds one instrument log record body: a firmware version, a packed serial number, a set of
 * measured values each paired with a unit, and an embedded protocol dump object. The body moves
 * between three forms. LoadBody parses a fixed 2100-byte binary block and GetBytes builds one;
 * ReadXml and WriteXml handle an XML element; ToString produces readable text. Both binary paths
 * branch on BodyFormatVersion and understand only version 1, so any other version makes loading
 * fail and makes GetBytes return null. Fixed fields fill the first 96 bytes, and the dump object
 * reads or writes the rest. Timestamp, record type and data source belong to the base class and
 * are never written into the 2100-byte block.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Modbus.Garlavia.NBL.FileLog
{
    /// <summary>
    /// The binary form is a 2100-byte version 1 block, optionally preceded by a 12-byte header. The
    /// XML form is a sequence of child elements in fixed order. Both forms carry the same measured
    /// fields plus the nested dump object.
    /// </summary>
    public class TIM9001Body : TFileBody,IIM9001Body, IXmlSerializable
    {
        /// <summary>
        /// Number of bytes that come before the body when a caller passes includesAts = true. Every
        /// body offset is shifted by this amount, so Temperature is read at 24 instead of 12.
        /// </summary>
        private const int ATSHEADERSIZE = 12;
        /// <summary>
        /// Exact length of a version 1 body without the header. The first 96 bytes hold fixed
        /// fields and the remaining 2004 (2100 - 96) belong to the dump. LoadBody_V1 rejects any
        /// array whose length is not exactly this value, or this value plus the header.
        /// </summary>
        private const int BODYSIZE_V1 = 2100;

        /// <summary>
        /// Created in both constructors and emptied by Clear. It is replaced by a new instance in
        /// ReadXml, so a reference taken earlier through DumpData no longer belongs to this body
        /// after an XML read.
        /// </summary>
        private TIM9001_9xxProtocolDump m_DumpData;

        public UInt16  BodyFormatVersion {get;set;} //byte {0,1} for TsctRecordBody_V1
        public Single  ApplicationFirmwareVersion {get;set;} //float {2,3,4,5}
        public String  SerialNumber {get;set;} //ascii {6,7,8,9,10,11}
        public Single  Temperature {get;set;} //float {12,13,14,15}
        /// <summary>
        /// Each unit field takes a single byte in the binary body, even though the comments call it
        /// ushort. GetBytes_V1 copies just one byte of the short, and LoadBody_V1 casts one byte
        /// back to the enum. This means only unit IDs from 0 to 255 survive a binary round trip.
        /// </summary>
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  TemperatureUOM {get;set;} //ushort {16}
        public Single  Rainfall {get;set;} //float {17,18,19,20}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  RainfallUOM {get;set;} //ushort {21}
        public Single PH_ORP_Value {get;set;} //float {22,23,24,25}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  PH_ORP_ValueUOM {get;set;} //ushort (26)
        public Single  Level {get;set;} //float {27,28,29,30}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  LevelUOM {get;set;} //ushort {31}
        public Single  Velocity {get;set;} //float {32,33,34,35}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  VelocityUOM {get;set;} //ushort {36}
        public Single  Channel1 {get;set;} //float {37,38,39,40}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  Channel1UOM {get;set;} //ushort {41}
        public Single  Channel2 {get;set;} //float {42,43,44,45}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  Channel2UOM {get;set;} //ushort {46}
        public Single  Channel3 {get;set;} //float {47,48,49,50}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  Channel3UOM {get;set;} //ushort {51}
        public Single  Channel4 {get;set;} //float {52,53,54,55}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  Channel4UOM {get;set;} //ushort {56}
        public Single  Channel5 {get;set;} //float {57,58,59,60}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  Channel5UOM {get;set;} //ushort {61}
        public Single  Channel6 {get;set;} //float {62,63,64,65}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  Channel6UOM {get;set;} //ushort {66}
        public Single  Channel7 {get;set;} //float {67,68,69,70}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID  Channel7UOM {get;set;} //ushort {71}
        /// <summary>
        /// Power is declared before Flow, but the binary layout puts Flow at 72 and Power at 77.
        /// WriteXml and ReadXml list Power first. Changing either order needs the matching change
        /// on the other side.
        /// </summary>
        public Single Power { get; set; } //float {77,78,79,80}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID PowerUOM { get; set; } //ushort {81}
        public Single Flow { get; set; } //float {72,73,74,75}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID FlowUOM { set; get; } //ushort {76}
        public Double TotalFlow { set; get; } //double {82,83,84,85,86,87,88,89}
        public Modbus.Sigma.TUnitsOfMeasure.eUnitID TotalFlowUOM { set; get; } //ushort {90}
        public Single TotalFlowMultiplier { get; set; } //float {91,92,93,94}

        /// <summary>
        /// Leaves the base-class timestamp, record type and data source at whatever TFileBody gives
        /// them, and creates the dump before Clear runs because Clear calls m_DumpData.Clear().
        /// </summary>
        public TIM9001Body()
        {
            m_DumpData = new TIM9001_9xxProtocolDump();
            this.Clear();
        }

        /// <summary>
        /// Header fields are set first because Clear does not touch them, so they survive the reset
        /// that follows.
        /// </summary>
        public TIM9001Body(DateTime timeStamp, TFileLog.eRecordType recordType,
            TNBLDataSource.eDataSourceID dataSource)
        {
            this.m_TimeStamp = timeStamp;
            this.m_RecordType = recordType;
            this.m_DataSource = dataSource;

            m_DumpData = new TIM9001_9xxProtocolDump();
            this.Clear();
        }

        /// <summary>
        /// Version 0 means GetBytes returns null until a caller sets BodyFormatVersion to 1.
        /// Timestamp, record type and data source are not reset here. The dump is emptied in place
        /// rather than replaced.
        /// </summary>
        public void Clear()
        {
            this.BodyFormatVersion = 0;  //0=Invalid
            this.ApplicationFirmwareVersion = 0.0f;
            // Six characters, so GetBytes_V1 packs them into three zero bytes and pads the other
            // three with zero. Loading that block back gives "000000000000", because the reader
            // always yields twelve hex digits.
            this.SerialNumber = "000000";
            this.Temperature = 0.0f;
            this.Rainfall = 0.0f;
            this.PH_ORP_Value = 0.0f;
            this.Level = 0.0f;
            this.Velocity = 0.0f;
            this.Channel1 = 0.0f;
            this.Channel2 = 0.0f;
            this.Channel3 = 0.0f;
            this.Channel4 = 0.0f;
            this.Channel5 = 0.0f;
            this.Channel6 = 0.0f;
            this.Channel7 = 0.0f;
            this.Power = 0.0f;
            this.Flow = 0.0f;
            this.TotalFlow = 0.0;
            this.TotalFlowMultiplier = 0.0f;

            this.TemperatureUOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Celsius;
            this.RainfallUOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Inches;
            this.PH_ORP_ValueUOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.pH;
            this.LevelUOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Inches;
            this.VelocityUOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.FeetPerSecond;
            this.Channel1UOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Unknown;
            this.Channel2UOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Unknown;
            this.Channel3UOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Unknown;
            this.Channel4UOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Unknown;
            this.Channel5UOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Unknown;
            this.Channel6UOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Unknown;
            this.Channel7UOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Unknown;
            this.PowerUOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.Volts;
            this.FlowUOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.CubicFeetPerSecond;
            this.TotalFlowUOM = Modbus.Sigma.TUnitsOfMeasure.eUnitID.GallonsPerMinute;

            m_DumpData.Clear();
        }

        /// <summary>
        /// Returns the live dump object, not a copy, so changes made through it appear in the next
        /// GetBytes, WriteXml or ToString call.
        /// </summary>
        public TIM9001_9xxProtocolDump DumpData
        {
            get
            {
                return m_DumpData;
            }
        }

        /*****************************************************************
         * LoadBody looks at the BodyFormatVersion and then passes the data
         * to the appropriate load routine to parse the data (which needs
         * to know if the timestamp, etc. header info is included or not).
         ****************************************************************/
        public override bool LoadBody(byte[] bytes, bool includesAts)
        {
            // The base class handles the header part of the array first, and a false result there
            // stops the load before any body field is touched.
            if (includesAts)
            {
                if (!base.LoadBody(bytes, includesAts))
                    return false;
            }

            // With includesAts = true this becomes 12, so the version is taken from bytes 12 and
            // 13.
            byte index = 0;
            if (includesAts)
            {
                index = TIM9001Body.ATSHEADERSIZE;
            }

            try
            {
                // The version is stored on the object before the switch. An array with an unknown
                // version therefore still changes BodyFormatVersion, even though the load returns
                // false.
                this.BodyFormatVersion = Utility.MakeWord(bytes[index], bytes[index + 1]);
                switch (this.BodyFormatVersion)
                {
                    case 1:
                        // LoadBody_V1 recomputes the header offset itself from includesAts rather
                        // than receiving index.
                        return LoadBody_V1(bytes, includesAts);
                    default:

                        //error
                        return false;
                }
            }
            catch
            {
                // An array too short to hold the version, or any exception inside the version 1
                // parser (including one thrown by the dump's ParseFile), is reported as a plain
                // false.
                return false;
            }
        }

        /// <summary>
        /// Builds the block with no header, so its length is always BODYSIZE_V1. Bytes that no step
        /// writes stay zero.
        /// </summary>
        private Byte[] GetBytes_V1()
        {
            uint ii;

            Byte[] bytes = new Byte[BODYSIZE_V1];

            // BitConverter uses the machine's byte order for every numeric field here, and
            // LoadBody_V1 reads with BitConverter too, so the two agree on the same machine order.
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.BodyFormatVersion), 0, bytes, 0, 2);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.ApplicationFirmwareVersion), 0, bytes, 2, 4);

            // Packs the serial number as hexadecimal digits, two characters per byte, high digit
            // first, into bytes 6 to 11. For example, "12AB34" becomes 0x12, 0xAB, 0x34 followed
            // by three zero bytes. Characters past the twelfth are ignored.
            char[] chars = this.SerialNumber.ToCharArray();
            UInt32 charIndex = 0;
            for (ii = 0; ii < 6; ii++)
            {
                byte nibble2 = 0x00;

                if (charIndex < chars.Length)
                {
                    // Convert.ToByte throws for a character above 255. GetBytes catches that and
                    // returns null.
                    byte nibble1 = Convert.ToByte(chars[charIndex++]);

                    // A code above '9' is treated as a letter, with 'A' (0x41) mapping to 10. For
                    // 'a' the subtraction gives 0x2A, and the shift below drops the extra bits, so
                    // the high digit still comes out as 0xA.
                    if (nibble1 > 0x39)
                        nibble1 = (byte)(nibble1 - 0x41 + 0x0A);
                    else
                        nibble1 = (byte)(nibble1 - 0x30);

                    // Moves the first digit into the upper four bits. Any bits above a single
                    // digit fall off when cast to byte.
                    nibble1 = (byte)(nibble1 << 4);

                    // With an odd-length serial, the last byte keeps zero in its low four bits.
                    // For example, "123" packs to 0x12, 0x30.
                    if (charIndex < chars.Length)
                    {
                        nibble2 = Convert.ToByte(chars[charIndex++]);

                        if (nibble2 > 0x39)
                            nibble2 = (byte)(nibble2 - 0x41 + 0x0A);
                        else
                            nibble2 = (byte)(nibble2 - 0x30);

                        // Keeps only the low four bits so the second digit cannot spill into the
                        // first digit's half of the byte.
                        nibble2 = (byte)(nibble2 & 0x0F);
                    }

                    bytes[6 + ii] = (byte)(nibble1 + nibble2);
                }
                else
                    bytes[6 + ii] = 0; 
            }

            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Temperature), 0, bytes, 12, 4);
            // BitConverter gives two bytes for the short, but only the first is copied. On a
            // little-endian machine that is the low byte of the unit ID.
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.TemperatureUOM), 0, bytes, 16, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Rainfall), 0, bytes, 17, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.RainfallUOM), 0, bytes, 21, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.PH_ORP_Value), 0, bytes, 22, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.PH_ORP_ValueUOM), 0, bytes, 26, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Level), 0, bytes, 27, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.LevelUOM), 0, bytes, 31, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Velocity), 0, bytes, 32, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.VelocityUOM), 0, bytes, 36, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Channel1), 0, bytes, 37, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.Channel1UOM), 0, bytes, 41, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Channel2), 0, bytes, 42, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.Channel2UOM), 0, bytes, 46, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Channel3), 0, bytes, 47, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.Channel3UOM), 0, bytes, 51, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Channel4), 0, bytes, 52, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.Channel4UOM), 0, bytes, 56, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Channel5), 0, bytes, 57, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.Channel5UOM), 0, bytes, 61, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Channel6), 0, bytes, 62, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.Channel6UOM), 0, bytes, 66, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Channel7), 0, bytes, 67, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.Channel7UOM), 0, bytes, 71, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Flow), 0, bytes, 72, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.FlowUOM), 0, bytes, 76, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.Power), 0, bytes, 77, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.PowerUOM), 0, bytes, 81, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.TotalFlow), 0, bytes, 82, 8);
            System.Buffer.BlockCopy(BitConverter.GetBytes((short)this.TotalFlowUOM), 0, bytes, 90, 1);
            System.Buffer.BlockCopy(BitConverter.GetBytes(this.TotalFlowMultiplier), 0, bytes, 91, 4);
            // Byte 95 is left zero, which brings the fixed fields to exactly 96 bytes.
            System.Buffer.BlockCopy(BitConverter.GetBytes((int)0), 0, bytes, 95, 1); //spare

            //should be an index of 96 here
            int dumpSize = m_DumpData.GetSize();
            // The dump starts at offset 96, which is where LoadBody_V1 hands it a reader. If the
            // dump is larger than 2004 bytes, BlockCopy throws and GetBytes returns null.
            System.Buffer.BlockCopy(m_DumpData.GetBytes(), 0, bytes, 96, dumpSize);

            return bytes;
        }

        /// <summary>
        /// Returns null for any version other than 1 and for any exception during packing. Callers
        /// must check for null rather than expect an exception.
        /// </summary>
        public override byte[] GetBytes()
        {
            try
            {
                switch (this.BodyFormatVersion)
                {
                    case 1:
                        return GetBytes_V1();
                    default:

                        //error
                        return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Called only from LoadBody after the version has already been read. It does not read the
        /// version again.
        /// </summary>
        private bool LoadBody_V1(byte[] bytes, bool includesAts)
        {
            int index = 0;
            if (includesAts)
                index = TIM9001Body.ATSHEADERSIZE;

            // The length must match exactly: 2100 bytes, or 2112 with the header. Longer or
            // shorter arrays are rejected before any field changes.
            if (bytes.Length != TIM9001Body.BODYSIZE_V1 + index)
                return false;

            this.ApplicationFirmwareVersion = BitConverter.ToSingle(bytes, 2 + index);
            // Rebuilds the serial number as twelve uppercase hex digits from the six packed bytes.
            // For example, bytes 0x12 0xAB 0x34 0x00 0x00 0x00 give "12AB34000000". So a serial
            // written with fewer digits comes back padded with zeros.
            this.SerialNumber = "";
            for (int ii = 0; ii < 6; ii++)
                this.SerialNumber += bytes[6 + index + ii].ToString("X2");

            this.Temperature = BitConverter.ToSingle(bytes, 12 + index);
            // The one stored byte is cast straight to the enum with no range check, so an unlisted
            // number becomes an enum value with no name.
            this.TemperatureUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[16 + index];
            this.Rainfall = BitConverter.ToSingle(bytes, 17 + index);
            this.RainfallUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[21 + index];
            this.PH_ORP_Value = BitConverter.ToSingle(bytes, 22 + index);
            this.PH_ORP_ValueUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[26 + index];
            this.Level = BitConverter.ToSingle(bytes, 27 + index);
            this.LevelUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[31 + index];
            this.Velocity = BitConverter.ToSingle(bytes, 32 + index);
            this.VelocityUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[36 + index];
            this.Channel1 = BitConverter.ToSingle(bytes, 37 + index);
            this.Channel1UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[41 + index];
            this.Channel2 = BitConverter.ToSingle(bytes, 42 + index);
            this.Channel2UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[46 + index];
            this.Channel3 = BitConverter.ToSingle(bytes, 47 + index);
            this.Channel3UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[51 + index];
            this.Channel4 = BitConverter.ToSingle(bytes, 52 + index);
            this.Channel4UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[56 + index];
            this.Channel5 = BitConverter.ToSingle(bytes, 57 + index);
            this.Channel5UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[61 + index];
            this.Channel6 = BitConverter.ToSingle(bytes, 62 + index);
            this.Channel6UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[66 + index];
            this.Channel7 = BitConverter.ToSingle(bytes, 67 + index);
            this.Channel7UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[71 + index];
            this.Flow = BitConverter.ToSingle(bytes, 72 + index);
            this.FlowUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[76 + index];
            this.Power = BitConverter.ToSingle(bytes, 77 + index);
            this.PowerUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[81 + index];
            this.TotalFlow = BitConverter.ToDouble(bytes, 82 + index);
            this.TotalFlowUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)bytes[90 + index];
            this.TotalFlowMultiplier = BitConverter.ToSingle(bytes, 91 + index);

            //should be an index of 96 here
            BinaryReader recordReader = new BinaryReader(new MemoryStream(bytes, 96 + index, bytes.Length - (96+index), false));

            // The load as a whole succeeds only if the dump parses. The fixed fields above have
            // already been assigned even when this returns false.
            return m_DumpData.ParseFile(recordReader);           
        }

        /// <summary>
        /// Starts from the base-class text, then adds one line per field with its unit
        /// abbreviation. TotalFlowMultiplier is shown without a unit. Numbers are appended in the
        /// current culture, unlike the XML form.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());

            sb.Append("\r\nBodyFormatVersion: ");
            sb.Append(this.BodyFormatVersion.ToString());
            sb.Append("\r\nFirmwareVersion: ");
            sb.Append(this.ApplicationFirmwareVersion);
            sb.Append("\r\nSerialNumber: ");
            sb.Append(this.SerialNumber);

            sb.Append("\r\nTemperature: ");
            sb.Append(this.Temperature);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.TemperatureUOM));
            sb.Append("\r\nRainfall: ");
            sb.Append(this.Rainfall);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.RainfallUOM));
            sb.Append("\r\nPH_ORP_Value: ");
            sb.Append(this.PH_ORP_Value);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.PH_ORP_ValueUOM));
            sb.Append("\r\nLevel: ");
            sb.Append(this.Level);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.LevelUOM));
            sb.Append("\r\nVelocity: ");
            sb.Append(this.Velocity);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.VelocityUOM));
            sb.Append("\r\nChannel1: ");
            sb.Append(this.Channel1);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.Channel1UOM));
            sb.Append("\r\nChannel2: ");
            sb.Append(this.Channel2);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.Channel2UOM));
            sb.Append("\r\nChannel3: ");
            sb.Append(this.Channel3);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.Channel3UOM));
            sb.Append("\r\nChannel4: ");
            sb.Append(this.Channel4);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.Channel4UOM));
            sb.Append("\r\nChannel5: ");
            sb.Append(this.Channel5);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.Channel5UOM));
            sb.Append("\r\nChannel6: ");
            sb.Append(this.Channel6);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.Channel6UOM));
            sb.Append("\r\nChannel7: ");
            sb.Append(this.Channel7);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.Channel7UOM));
            sb.Append("\r\nPower: ");
            sb.Append(this.Power);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.PowerUOM));
            sb.Append("\r\nFlow: ");
            sb.Append(this.Flow);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.FlowUOM));
            sb.Append("\r\nTotalFlow: ");
            sb.Append(this.TotalFlow);
            sb.Append(' ');
            sb.Append(Modbus.Sigma.TUnitsOfMeasure.GetUnitAbbr((short)this.TotalFlowUOM));
            sb.Append("\r\nTotalFlowMultiplier: ");
            sb.Append(this.TotalFlowMultiplier);

            // The dump text follows after a blank line so it stands apart from the fixed fields.
            sb.Append("\r\n\r\n9xxProtocolDump:\r\n");
            sb.Append(m_DumpData.ToString());

            return sb.ToString();
        }

        #region IXmlSerializable -- Used to convert this to an xml stream

        /// <summary>
        /// No schema is supplied for this type.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the child elements in the exact order WriteXml writes them. ReadElementString
        /// consumes elements one after another, so a missing or reordered element throws. No
        /// exception is caught here.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // en-US is used for both reading and writing so that decimal points and dates parse
            // the same way on every machine.
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.GetCultureInfo("en-US");

            reader.MoveToContent();
            // The flag is captured before ReadStartElement moves past the element. For an empty
            // element, every field keeps its earlier value and the method returns.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement("TIM9001Body");

            if (isEmptyElement)
                return;

            // The format keeps whole seconds only, so any milliseconds in the original timestamp
            // are lost in the XML round trip.
            this.m_TimeStamp = DateTime.ParseExact(reader.ReadElementString("Timestamp"), "MM-dd-yyyy HH:mm:ss", ci);
            this.m_RecordType = (TFileLog.eRecordType)Int32.Parse(reader.ReadElementString("RecordType"), ci);
            this.m_DataSource = (TNBLDataSource.eDataSourceID)Int32.Parse(reader.ReadElementString("DataSource"), ci);
            this.BodyFormatVersion = UInt16.Parse(reader.ReadElementString("BodyFormatVersion"), ci);
            this.ApplicationFirmwareVersion = Single.Parse(reader.ReadElementString("ApplicationFirmwareVersion"), ci);
            // Taken as plain text with no packing or padding, so the XML form keeps the serial
            // exactly as written. The binary form keeps only twelve hex digits.
            this.SerialNumber = reader.ReadElementString("SerialNumber");
            this.Temperature = Single.Parse(reader.ReadElementString("Temperature"), ci);
            this.TemperatureUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("TemperatureUOM"), ci);
            this.Rainfall = Single.Parse(reader.ReadElementString("Rainfall"), ci);
            this.RainfallUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("RainfallUOM"), ci);
            this.PH_ORP_Value = Single.Parse(reader.ReadElementString("PH_ORP_Value"), ci);
            this.PH_ORP_ValueUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("PH_ORP_ValueUOM"), ci);
            this.Level = Single.Parse(reader.ReadElementString("Level"), ci);
            this.LevelUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("LevelUOM"), ci);
            this.Velocity = Single.Parse(reader.ReadElementString("Velocity"), ci);
            this.VelocityUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("VelocityUOM"), ci);
            this.Channel1 = Single.Parse(reader.ReadElementString("Channel1"), ci);
            this.Channel1UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("Channel1UOM"), ci);
            this.Channel2 = Single.Parse(reader.ReadElementString("Channel2"), ci);
            this.Channel2UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("Channel2UOM"), ci);
            this.Channel3 = Single.Parse(reader.ReadElementString("Channel3"), ci);
            this.Channel3UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("Channel3UOM"), ci);
            this.Channel4 = Single.Parse(reader.ReadElementString("Channel4"), ci);
            this.Channel4UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("Channel4UOM"), ci);
            this.Channel5 = Single.Parse(reader.ReadElementString("Channel5"), ci);
            this.Channel5UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("Channel5UOM"), ci);
            this.Channel6 = Single.Parse(reader.ReadElementString("Channel6"), ci);
            this.Channel6UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("Channel6UOM"), ci);
            this.Channel7 = Single.Parse(reader.ReadElementString("Channel7"), ci);
            this.Channel7UOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("Channel7UOM"), ci);
            this.Power = Single.Parse(reader.ReadElementString("Power"), ci);
            this.PowerUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("PowerUOM"), ci);
            this.Flow = Single.Parse(reader.ReadElementString("Flow"), ci);
            this.FlowUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("FlowUOM"), ci);
            this.TotalFlow = Double.Parse(reader.ReadElementString("TotalFlow"), ci);
            this.TotalFlowUOM = (Modbus.Sigma.TUnitsOfMeasure.eUnitID)Int32.Parse(reader.ReadElementString("TotalFlowUOM"), ci);
            this.TotalFlowMultiplier = Single.Parse(reader.ReadElementString("TotalFlowMultiplier"), ci);

            // The dump is a nested element read by its own XmlSerializer. It replaces the existing
            // m_DumpData instead of filling it.
            XmlSerializer s = new XmlSerializer(typeof(TIM9001_9xxProtocolDump));
            m_DumpData = (TIM9001_9xxProtocolDump)s.Deserialize(reader);

            // Consumes the closing element so the reader is left just after this body for the
            // caller.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the child elements, which ReadXml reads in the same order. The surrounding
        /// element is written by whatever serializes this object.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.GetCultureInfo("en-US");

            // Uses the Timestamp, RecordType and DataSource properties from the base class. The
            // header fields are written first, matching the first three reads in ReadXml.
            writer.WriteElementString("Timestamp", this.Timestamp.ToString("MM-dd-yyyy HH:mm:ss", ci));
            writer.WriteElementString("RecordType", ((int)this.RecordType).ToString(ci));
            writer.WriteElementString("DataSource", ((int)this.DataSource).ToString(ci));
            writer.WriteElementString("BodyFormatVersion", this.BodyFormatVersion.ToString(ci));
            writer.WriteElementString("ApplicationFirmwareVersion", this.ApplicationFirmwareVersion.ToString(ci));
            // Written as stored, so the XML keeps a serial that the binary form would truncate or
            // pad.
            writer.WriteElementString("SerialNumber", this.SerialNumber);
            writer.WriteElementString("Temperature", this.Temperature.ToString(ci));
            writer.WriteElementString("TemperatureUOM", ((int)this.TemperatureUOM).ToString(ci));
            writer.WriteElementString("Rainfall", this.Rainfall.ToString(ci));
            writer.WriteElementString("RainfallUOM", ((int)this.RainfallUOM).ToString(ci));
            writer.WriteElementString("PH_ORP_Value", this.PH_ORP_Value.ToString(ci));
            writer.WriteElementString("PH_ORP_ValueUOM", ((int)this.PH_ORP_ValueUOM).ToString(ci));
            writer.WriteElementString("Level", this.Level.ToString(ci));
            writer.WriteElementString("LevelUOM", ((int)this.LevelUOM).ToString(ci));
            writer.WriteElementString("Velocity", this.Velocity.ToString(ci));
            writer.WriteElementString("VelocityUOM", ((int)this.VelocityUOM).ToString(ci));
            writer.WriteElementString("Channel1", this.Channel1.ToString(ci));
            writer.WriteElementString("Channel1UOM", ((int)this.Channel1UOM).ToString(ci));
            writer.WriteElementString("Channel2", this.Channel2.ToString(ci));
            writer.WriteElementString("Channel2UOM", ((int)this.Channel2UOM).ToString(ci));
            writer.WriteElementString("Channel3", this.Channel3.ToString(ci));
            writer.WriteElementString("Channel3UOM", ((int)this.Channel3UOM).ToString(ci));
            writer.WriteElementString("Channel4", this.Channel4.ToString(ci));
            writer.WriteElementString("Channel4UOM", ((int)this.Channel4UOM).ToString(ci));
            writer.WriteElementString("Channel5", this.Channel5.ToString(ci));
            writer.WriteElementString("Channel5UOM", ((int)this.Channel5UOM).ToString(ci));
            writer.WriteElementString("Channel6", this.Channel6.ToString(ci));
            writer.WriteElementString("Channel6UOM", ((int)this.Channel6UOM).ToString(ci));
            writer.WriteElementString("Channel7", this.Channel7.ToString(ci));
            writer.WriteElementString("Channel7UOM", ((int)this.Channel7UOM).ToString(ci));
            writer.WriteElementString("Power", this.Power.ToString(ci));
            writer.WriteElementString("PowerUOM", ((int)this.PowerUOM).ToString(ci));
            writer.WriteElementString("Flow", this.Flow.ToString(ci));
            writer.WriteElementString("FlowUOM", ((int)this.FlowUOM).ToString(ci));
            writer.WriteElementString("TotalFlow", this.TotalFlow.ToString(ci));
            writer.WriteElementString("TotalFlowUOM", ((int)this.TotalFlowUOM).ToString(ci));
            writer.WriteElementString("TotalFlowMultiplier", this.TotalFlowMultiplier.ToString(ci));

            // The dump is serialized last, directly after TotalFlowMultiplier, which is where
            // ReadXml expects to deserialize it.
            XmlSerializer s = new XmlSerializer(typeof(TIM9001_9xxProtocolDump));
            s.Serialize(writer, m_DumpData);
        }
        #endregion
    }
}
