/*
 * Holds a flow-measurement settings record and converts it to and from a byte buffer in one of
 * three layouts chosen by a version number. LoadFromBytes and SaveToBytes dispatch on the version
 * to a private reader and writer pair for that layout, and both pairs use the same offsets, so
 * bytes written by SaveToBytesN read back with LoadFromBytesN. Version 0 packs most values as
 * scaled 16-bit or 8-bit integers, while versions 1 and 2 keep the floats as 4-byte singles;
 * version 2 is version 1 without the two unit bytes. Each reader and writer checks the buffer
 * length first and reports failure with false rather than throwing.
 */
using System;
using System.Text;



namespace Modbus.Garlavia.NBL.RPTemplate
{
    /// <summary>
    /// Settings record whose constructor fills in defaults through Clear, and whose byte layouts
    /// are selected by a version number.
    /// </summary>
    public class TFloTote3Settings
    {
        /// <summary>
        /// Version 0 record length: three single bytes, then eight fields at offsets 3 to 18 (two
        /// bytes for each word and one for each byte or sbyte), so 3 + 16 = 19.
        /// </summary>
        public const UInt16 ByteSize_V0 = 19;
        /// <summary>
        /// Version 1 record length: 3 unit and count bytes + 2 for the coefficient word + 4 singles
        /// (16) + 1 byte + 3 singles (12) + 1 byte = 35.
        /// </summary>
        public const UInt16 ByteSize_V1 = 35;
        /// <summary>
        /// Version 2 record length: the version 1 layout without the two unit bytes, 35 - 2 = 33.
        /// </summary>
        public const UInt16 ByteSize_V2 = 33;

        public TFloTote3Settings()
        {
            Clear();
        }
        #region Properties

        /// <summary>
        /// Gets or sets the VelocityUnit
        /// </summary>
        public TNBLUnits.eNBLUnitID VelocityUnit { get; set; }

        /// <summary>
        /// Gets or sets the LevelUnit
        /// </summary>
        public TNBLUnits.eNBLUnitID LevelUnit { get; set; }

        /// <summary>
        /// Gets or sets the SampleCount
        /// </summary>
        public byte SampleCount { get; set; }

        /// <summary>
        /// Gets or sets the SiteCoefficient
        /// </summary>
        public float SiteCoefficient { get; set; }

        /// <summary>
        /// Gets or sets the LowLevelCutout
        /// </summary>
        public float LowLevelCutout { get; set; }

        /// <summary>
        /// Gets or sets the BadVelocityRangeMin
        /// </summary>
        public float BadVelocityRangeMin { get; set; }

        /// <summary>
        /// Gets or sets the BadVelocityRangeMax
        /// </summary>
        public float BadVelocityRangeMax { get; set; }

        /// <summary>
        /// Gets or sets the SubstituteVelocity
        /// </summary>
        public float SubstituteVelocity { get; set; }

        /// <summary>
        /// Gets or sets the MedianFilterVelocitySize
        /// </summary>
        public byte MedianFilterVelocitySize { get; set; }

        /// <summary>
        /// Gets or sets the LevelCalibration
        /// </summary>
        public float LevelCalibration { get; set; }

        /// <summary>
        /// Gets or sets the LevelOffset
        /// </summary>
        public float LevelOffset { get; set; }

        /// <summary>
        /// Gets or sets the Sediment
        /// </summary>
        public float Sediment { get; set; }

        /// <summary>
        /// Gets or sets the MedianFilterLevelSize
        /// </summary>
        public byte MedianFilterLevelSize { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Restores the default values; the constructor calls this, so a new instance always starts
        /// from these values and not from zeros.
        /// </summary>
        public void Clear()
        {
            VelocityUnit = TNBLUnits.eNBLUnitID.FeetPerSecond;
            LevelUnit = TNBLUnits.eNBLUnitID.Inches;

            SampleCount = 2;

            SiteCoefficient = 0.011f;

            LowLevelCutout = 1.1f;
            BadVelocityRangeMin = (float)-0.1;
            BadVelocityRangeMax = (float)0.1;
            SubstituteVelocity = (float)0;
            MedianFilterVelocitySize = 5;
            LevelCalibration = (float)0.0;
            LevelOffset = (float)0.4;
            Sediment = (float)0;
            MedianFilterLevelSize = 5;
        }

        /// <summary>
        /// Builds one line per numeric field, separated by CR LF; the two unit properties are not
        /// included.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder SB = new System.Text.StringBuilder();

            SB.AppendFormat("SampleCount: {0}", SampleCount);
            SB.AppendFormat("\r\nSiteCoefficient: {0}\r\nLowLevelCutout: {1}\r\nBadVelocityRangeMin: {2}", SiteCoefficient, LowLevelCutout, BadVelocityRangeMin);
            SB.AppendFormat("\r\nBadVelocityRangeMax: {0}\r\nSubstituteVelocity: {1}", BadVelocityRangeMax, SubstituteVelocity);
            SB.AppendFormat("\r\nMedianFilterVelocitySize: {0}\r\nLevelCalibration: {1}", MedianFilterVelocitySize, LevelCalibration);
            SB.AppendFormat("\r\nLevelOffset: {0}\r\nSediment: {1}\r\nMedianFilterLevelSize: {2}", LevelOffset, Sediment, MedianFilterLevelSize);

            return SB.ToString();
        }

        /// <summary>
        /// Reads the record at DataPos in the layout for Version and returns false for an unknown
        /// version, a buffer that is too short, or an exception while reading.
        /// </summary>
        internal bool LoadFromBytes(byte[] Data, UInt16 DataPos, byte Version)
        {
            switch (Version)
            {
                case 0:
                    return LoadFromBytes0(Data, DataPos);

                case 1:
                    return LoadFromBytes1(Data, DataPos);

                case 2:
                    return LoadFromBytes2(Data, DataPos);

                default:
                    return false;

            }
        }

        /// <summary>
        /// Writes the record at DataPos in the layout for Version; the caller supplies the buffer
        /// already sized, and an unknown version or too small a buffer returns false without
        /// writing anything.
        /// </summary>
        internal bool SaveToBytes(byte[] Data, UInt16 DataPos, byte Version)
        {
            switch (Version)
            {
                case 0:
                    return SaveToBytes0(Data, DataPos);

                case 1:
                    return SaveToBytes1(Data, DataPos);

                case 2:
                    return SaveToBytes2(Data, DataPos);

                default:
                    return false;

            }
        }

        /// <summary>
        /// Version 0 layout: values are stored as integers and divided by 10000 or 100 on load to
        /// get back the float.
        /// </summary>
        private bool LoadFromBytes0(byte[] Data, UInt16 DataPos)
        {
            // DataPos and the size are widened to int before the addition, so the sum cannot wrap;
            // for example, a record at DataPos 10 needs a buffer of at least 29 bytes.
            if (Data.Length < DataPos + ByteSize_V0)
            {
                return false;
            }
            try
            {
                VelocityUnit = (TNBLUnits.eNBLUnitID)Data[DataPos];
                LevelUnit = (TNBLUnits.eNBLUnitID)Data[1 + DataPos];
                SampleCount = Data[2 + DataPos];
                // Stored in ten-thousandths: a word of 110 loads as 0.011, the default.
                SiteCoefficient = Utility.MakeWord(Data[3 + DataPos], Data[4 + DataPos]) / 10000.0f;
                LowLevelCutout = Utility.MakeWord(Data[5 + DataPos], Data[6 + DataPos]) / 100.0f;
                // Bytes are read as signed, so a stored byte of 246 is the sbyte -10 and loads as
                // -0.1, the default minimum.
                BadVelocityRangeMin = (sbyte)Data[7 + DataPos] / 100.0f;
                BadVelocityRangeMax = (sbyte)Data[8 + DataPos] / 100.0f;
                SubstituteVelocity = Utility.MakeWord(Data[9 + DataPos], Data[10 + DataPos]) / 100.0f;
                MedianFilterVelocitySize = Data[11 + DataPos];
                // Only this word is reinterpreted as Int16, so the level calibration can be
                // negative while the other words load as unsigned values.
                LevelCalibration = (Int16)Utility.MakeWord(Data[12 + DataPos], Data[13 + DataPos]) / 100.0f;
                LevelOffset = Utility.MakeWord(Data[14 + DataPos], Data[15 + DataPos]) / 100.0f;
                Sediment = Utility.MakeWord(Data[16 + DataPos], Data[17 + DataPos]) / 100.0f;
                MedianFilterLevelSize = Data[18 + DataPos];

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the version 0 layout, scaling each float back to an integer by the factor its
        /// loader divides by.
        /// </summary>
        private bool SaveToBytes0(byte[] Data, UInt16 DataPos)
        {
            if (Data.Length < DataPos + ByteSize_V0)
            {
                return false;
            }
            try
            {
                Data[DataPos] = (byte)VelocityUnit;
                Data[1 + DataPos] = (byte)LevelUnit;
                Data[2 + DataPos] = SampleCount;

                // Rounding to one decimal before the integer cast keeps a product such as
                // 109.99999 from being truncated to 109; it becomes 110.0 and is stored as 110,
                // low byte first.
                UInt16 Value = (UInt16)Math.Round(SiteCoefficient * 10000.0f, 1);
                Data[3 + DataPos] = (byte)Value;
                Data[4 + DataPos] = (byte)(Value >> 8);

                Value = (UInt16)Math.Round(LowLevelCutout * 100.0f, 1);
                Data[5 + DataPos] = (byte)Value;
                Data[6 + DataPos] = (byte)(Value >> 8);

                // The value goes through sbyte so that negatives keep their two's-complement bit
                // pattern: -0.1 becomes -10, stored as byte 246.
                Data[7 + DataPos] = (byte)(sbyte)(Math.Round(BadVelocityRangeMin * 100.0f, 1));
                Data[8 + DataPos] = (byte)(sbyte)(Math.Round(BadVelocityRangeMax * 100.0f, 1));

                Value = (UInt16)Math.Round(SubstituteVelocity * 100.0f, 1);
                Data[9 + DataPos] = (byte)Value;
                Data[10 + DataPos] = (byte)(Value >> 8);

                Data[11 + DataPos] = MedianFilterVelocitySize;

                // A signed 16-bit value, matching the Int16 reinterpretation in LoadFromBytes0;
                // the shift and byte casts split it into low and high bytes.
                Int16 Value2 = (Int16)Math.Round(LevelCalibration * 100.0f, 1);
                Data[12 + DataPos] = (byte)Value2;
                Data[13 + DataPos] = (byte)(Value2 >> 8);

                Value = (UInt16)Math.Round(LevelOffset * 100.0f, 1);
                Data[14 + DataPos] = (byte)Value;
                Data[15 + DataPos] = (byte)(Value >> 8);

                Value = (UInt16)Math.Round(Sediment * 100.0f, 1);
                Data[16 + DataPos] = (byte)Value;
                Data[17 + DataPos] = (byte)(Value >> 8);

                Data[18 + DataPos] = MedianFilterLevelSize;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Version 1 layout: the units and sample count come first, then the coefficient word, then
        /// the floats as raw 4-byte singles.
        /// </summary>
        private bool LoadFromBytes1(byte[] Data, UInt16 DataPos)
        {
            if (Data.Length < DataPos + ByteSize_V1)
            {
                return false;
            }
            try
            {
                VelocityUnit = (TNBLUnits.eNBLUnitID)Data[DataPos];
                LevelUnit = (TNBLUnits.eNBLUnitID)Data[1 + DataPos];
                SampleCount = Data[2 + DataPos];

                // BitConverter reads the two bytes in the machine's byte order, and the result is
                // still in ten-thousandths, as in version 0.
                SiteCoefficient = BitConverter.ToUInt16(Data, 3 + DataPos) / 10000.0f;
                // From here on the floats are stored whole, so no scaling or rounding is applied
                // and their full precision is kept.
                LowLevelCutout = BitConverter.ToSingle(Data, 5 + DataPos);
                BadVelocityRangeMin = BitConverter.ToSingle(Data, 9 + DataPos);
                BadVelocityRangeMax = BitConverter.ToSingle(Data, 13 + DataPos);
                SubstituteVelocity = BitConverter.ToSingle(Data, 17 + DataPos);

                MedianFilterVelocitySize = Data[21 + DataPos];

                LevelCalibration = BitConverter.ToSingle(Data, 22 + DataPos);
                LevelOffset = BitConverter.ToSingle(Data, 26 + DataPos);
                Sediment = BitConverter.ToSingle(Data, 30 + DataPos);
                MedianFilterLevelSize = Data[34 + DataPos];

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Mirror of LoadFromBytes1; each BlockCopy writes the BitConverter bytes of one field at
        /// the same offset its reader uses.
        /// </summary>
        private bool SaveToBytes1(byte[] Data, UInt16 DataPos)
        {
            if (Data.Length < DataPos + ByteSize_V1)
            {
                return false;
            }
            try
            {
                Data[DataPos] = (byte)VelocityUnit;
                Data[1 + DataPos] = (byte)LevelUnit;
                Data[2 + DataPos] = SampleCount;
                // Only the site coefficient stays a scaled integer in this layout; for example,
                // 0.011 becomes 110, copied as two bytes.
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)Math.Round(SiteCoefficient * 10000.0f, 1)), 0, Data, 3 + DataPos, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(LowLevelCutout), 0, Data, 5 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(BadVelocityRangeMin), 0, Data, 9 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(BadVelocityRangeMax), 0, Data, 13 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(SubstituteVelocity), 0, Data, 17 + DataPos, 4);

                Data[21 + DataPos] = MedianFilterVelocitySize;

                Buffer.BlockCopy(BitConverter.GetBytes(LevelCalibration), 0, Data, 22 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(LevelOffset), 0, Data, 26 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Sediment), 0, Data, 30 + DataPos, 4);
                Data[34 + DataPos] = MedianFilterLevelSize;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Version 2 layout: the same fields as version 1 shifted two bytes down, since the unit
        /// bytes are not stored here.
        /// </summary>
        private bool LoadFromBytes2(byte[] Data, UInt16 DataPos)
        {
            if (Data.Length < DataPos + ByteSize_V2)
            {
                return false;
            }
            try
            {
                // VelocityUnit and LevelUnit are not read in this layout, so they keep whatever
                // values the object already held, the Clear defaults on a new instance.
                SampleCount = Data[0 + DataPos];

                SiteCoefficient = BitConverter.ToUInt16(Data, 1 + DataPos) / 10000.0f;
                LowLevelCutout = BitConverter.ToSingle(Data, 3 + DataPos);
                BadVelocityRangeMin = BitConverter.ToSingle(Data, 7 + DataPos);
                BadVelocityRangeMax = BitConverter.ToSingle(Data, 11 + DataPos);
                SubstituteVelocity = BitConverter.ToSingle(Data, 15 + DataPos);

                MedianFilterVelocitySize = Data[19 + DataPos];

                LevelCalibration = BitConverter.ToSingle(Data, 20 + DataPos);
                LevelOffset = BitConverter.ToSingle(Data, 24 + DataPos);
                Sediment = BitConverter.ToSingle(Data, 28 + DataPos);
                MedianFilterLevelSize = Data[32 + DataPos];

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the version 2 layout; the two unit properties are not written, so a version 2
        /// round trip does not carry them.
        /// </summary>
        private bool SaveToBytes2(byte[] Data, UInt16 DataPos)
        {
            if (Data.Length < DataPos + ByteSize_V2)
            {
                return false;
            }
            try
            {
                Data[0 + DataPos] = SampleCount;
                // As in version 1, the coefficient is stored in ten-thousandths as an unsigned
                // 16-bit word in the machine's byte order.
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)Math.Round(SiteCoefficient * 10000.0f, 1)), 0, Data, 1 + DataPos, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(LowLevelCutout), 0, Data, 3 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(BadVelocityRangeMin), 0, Data, 7 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(BadVelocityRangeMax), 0, Data, 11 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(SubstituteVelocity), 0, Data, 15 + DataPos, 4);

                Data[19 + DataPos] = MedianFilterVelocitySize;

                Buffer.BlockCopy(BitConverter.GetBytes(LevelCalibration), 0, Data, 20 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(LevelOffset), 0, Data, 24 + DataPos, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Sediment), 0, Data, 28 + DataPos, 4);
                Data[32 + DataPos] = MedianFilterLevelSize;

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

    }
}
