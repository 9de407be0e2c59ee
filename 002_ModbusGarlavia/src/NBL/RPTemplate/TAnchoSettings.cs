/*
 * Holds one block of measurement and signal-processing settings and converts it to and from byte
 * buffers in seven layout versions, 0 through 6. LoadFromBytes and SaveToBytes pick a private
 * routine by version number. Each routine checks that the buffer has room for that version's fixed
 * size from dataPos, then reads or writes fields at fixed offsets, returning false when the
 * version is unknown, the buffer is too short or a conversion throws. Older layouts carry fewer
 * fields in narrower encodings, so a load overwrites only the fields its layout contains and
 * leaves the rest as they were, which for a new instance are the Clear defaults. ToString renders
 * the values as labelled lines.
 */
using System;
using System.Text;


namespace Modbus.Garlavia.NBL.RPTemplate
{
    /// <summary>
    /// Each layout version pairs a size constant below with one load routine, one save routine and
    /// a case in both dispatch switches, and all of these must agree on the offsets.
    /// </summary>
    public class TAnchoSettings
    {
        /// <summary>
        /// Each constant is the exact byte count a layout occupies from dataPos, and both routines
        /// of that version use it as their bound check; it equals the last offset plus that field's
        /// width, e.g. version 0 ends with the one-byte VelocityHeadroom at offset 21, giving 22.
        /// </summary>
        public const ushort ByteSize_V0 = 22;
        public const ushort ByteSize_V1 = 30;
        public const ushort ByteSize_V2 = 33;
        public const ushort ByteSize_V3 = 45;
        public const ushort ByteSize_V4 = 49;
        public const ushort ByteSize_V5 = 53;
        /// <summary>
        /// Smaller than version 5 because version 6 drops the two leading unit bytes and shifts
        /// every other field down by two: 53 - 2 = 51.
        /// </summary>
        public const ushort ByteSize_V6 = 51;

        /// <summary>
        /// Calling Clear here gives a new instance defined values for every field, including those
        /// an older layout does not carry.
        /// </summary>
        public TAnchoSettings() 
        {
            Clear();
        }

        #region Public Functions

        /// <summary>
        /// The two units are one byte each in versions 0 to 5; version 6 neither reads nor writes
        /// them, so a version 6 load leaves them as they were.
        /// </summary>
        public TNBLUnits.eNBLUnitID VelocityUnit { get; set; }
        public TNBLUnits.eNBLUnitID LevelUnit { get; set; }
        /// <summary>
        /// Version 0 stores this as an unsigned 16-bit count of hundredths, versions 1 and later as
        /// a 4-byte float.
        /// </summary>
        public float LowLevelCutout { get; set; }
        /// <summary>
        /// ToString shows bit 0 as the cutout enable and uses bits 1 and 2 to pick the preset
        /// label; only versions 3 and later carry this byte.
        /// </summary>
        public byte UserOptions { get; set; }
        /// <summary>
        /// Stored in versions 3 and later as a signed 16-bit count of hundredths, so 1.0 becomes
        /// 100 and only values from -327.68 to 327.67 fit.
        /// </summary>
        public float SiteMultiplier { get; set; }
        public float Sediment { get; set; }
        /// <summary>
        /// This member is a field rather than a property; every layout version reads and writes it
        /// like its neighbours.
        /// </summary>
        public float SubstituteVelocity;
        public float SensorOffset { get; set; }
        /// <summary>
        /// Signed in every layout: version 0 reads it through a short cast, so a word of 0xFF83
        /// yields -125 / 100 = -1.25.
        /// </summary>
        public float LevelCalibration { get; set; }
        /// <summary>
        /// The stored width depends on the version: versions 0 and 1 keep only the low byte,
        /// version 2 keeps two bytes, and versions 3 and later keep all 32 bits.
        /// </summary>
        public uint OptionsFlag { get; set; }
        public byte Salinity { get; set; }
        /// <summary>
        /// The FFT counts are single bytes in versions 0 to 2, so only 0 to 255 survive there;
        /// versions 3 and later store full 16-bit values.
        /// </summary>
        public ushort FFTAverageCountScale3 { get; set; }
        public ushort FFTAverageCountScale4 { get; set; }
        public ushort FFTAverageCountScale5 { get; set; }
        /// <summary>
        /// Stored as unsigned 16-bit tenths in every layout, so the default 9.0 is written as 90
        /// and only values from 0 to 6553.5 fit.
        /// </summary>
        public float ThresholdingMarginScale3 { get; set; }
        public float ThresholdingMarginScale4 { get; set; }
        public float ThresholdingMarginScale5 { get; set; }
        /// <summary>
        /// Signed, and saved as its raw byte, so -1 is written as 0xFF and the sbyte cast reads it
        /// back as -1.
        /// </summary>
        public sbyte VelocityHeadroom { get; set; }
        /// <summary>
        /// Present from version 2 onward; a version 0 or 1 load leaves both median filter sizes
        /// unchanged.
        /// </summary>
        public byte MedianFilterSizeLevel { get; set; }
        public byte MedianFilterSizeVelocity { get; set; }
        /// <summary>
        /// LevelAverages, RepeatCount and DelayTime exist only from version 4 onward.
        /// </summary>
        public byte LevelAverages { get; set; }
        public byte RepeatCount { get; set; }
        public ushort DelayTime { get; set; }
        /// <summary>
        /// The two Doppler limits exist only in versions 5 and 6.
        /// </summary>
        public ushort DopplerMinVel { get; set; }
        public ushort DopplerMaxVel { get; set; }

        /// <summary>
        /// Sets every setting back to its default. A load of an older layout overwrites only the
        /// fields that layout holds, so calling this first makes the missing fields return to
        /// defaults instead of keeping values from an earlier load.
        /// </summary>
        public void Clear()
        {
            // After a version 0 load these defaults remain in force for the fields that layout
            // lacks, for example UserOptions stays 1.
            VelocityUnit = TNBLUnits.eNBLUnitID.FeetPerSecond;
            LevelUnit = TNBLUnits.eNBLUnitID.Inches;
            LowLevelCutout = 0.8f;
            UserOptions = 1;
            SiteMultiplier = 1.0f;
            Sediment = 0;
            SubstituteVelocity = 0;
            SensorOffset = 0;
            LevelCalibration = 0;
            OptionsFlag = 0x00012003;
            Salinity = 2;
            FFTAverageCountScale3 = 100;
            FFTAverageCountScale4 = 20;
            FFTAverageCountScale5 = 4;
            ThresholdingMarginScale3 = 9.0f;
            ThresholdingMarginScale4 = 9.0f;
            ThresholdingMarginScale5 = 9.0f;
            VelocityHeadroom = 12;
            MedianFilterSizeLevel = 0;
            MedianFilterSizeVelocity = 0;
            LevelAverages = 15;
            RepeatCount = 6;
            DelayTime = 2500;
            DopplerMinVel = 0;
            DopplerMaxVel = 13334;

        }

        /// <summary>
        /// Builds a CRLF-separated dump with one labelled line per value plus two lines derived
        /// from UserOptions; the two unit properties are not printed.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            string presetText = "";

            sb.AppendFormat("LowLevelCutout: {0}", LowLevelCutout);
            // The mask keeps bits 1 and 2, so the switch sees 0x00, 0x02, 0x04 or 0x06. 0x00 gives
            // Wastewater and 0x02 gives Custom, while 0x04 and 0x06 match no case and leave the
            // preset text empty. With the default UserOptions of 1 the masked value is 0, so the
            // line reads Wastewater.
            switch (UserOptions & (byte)0x06)
            {
                case (byte)0x00:
                    presetText = "Wastewater";
                    break;
                case (byte)0x01:
                    presetText = "Stormwater";
                    break;
                case (byte)0x02:
                    presetText = "Custom";
                    break;
            }
            // X2 pads to at least two hex digits, so the default 1 prints as 0x01.
            sb.AppendFormat("\r\nUserOptions: 0x{0}\r\n", UserOptions.ToString("X2"));
            // The enable flag prints as the raw masked bit, 0 or 1, not as True or False.
            sb.AppendFormat("\tLowLevelCutoutEnabled: {0}\r\n\tAppl. Preset: {1}",
                            (UserOptions & 0x01), presetText);
            sb.AppendFormat("\r\nSiteMultiplier: {0}\r\nSediment: {1}", SiteMultiplier, Sediment);
            sb.AppendFormat("\r\nSubstituteVelocity: {0}\r\nSensorOffset: {1}\r\nLevelCalibration: {2}",
                            SubstituteVelocity, SensorOffset, LevelCalibration);
            // X2 only sets a minimum width, so the default 0x00012003 prints as 0x12003.
            sb.AppendFormat("\r\nOptionsFlag: 0x{0}\r\nSalinity: {1}\r\nFFTAverageCountScale3: {2}",
                            OptionsFlag.ToString("X2"),
                            Salinity, FFTAverageCountScale3);
            sb.AppendFormat("\r\nFFTAverageCountScale4: {0}\r\nFFTAverageCountScale5: {1}",
                            FFTAverageCountScale4, FFTAverageCountScale5);
            sb.AppendFormat("\r\nThresholdingMarginScale3: {0}\r\nThresholdingMarginScale4: {1}",
                            ThresholdingMarginScale3, ThresholdingMarginScale4);
            sb.AppendFormat("\r\nThresholdingMarginScale5: {0}\r\nVelocityHeadroom: {1}",
                            ThresholdingMarginScale5, VelocityHeadroom);
            sb.AppendFormat("\r\nMedianFilterSizeLevel: {0}\r\nMedianFilterSizeVelocity: {1}",
                            MedianFilterSizeLevel, MedianFilterSizeVelocity);
            sb.AppendFormat("\r\nLevelAverages: {0}\r\nRepeatCount: {1}\r\nDelayTime: {2}",
                            LevelAverages, RepeatCount, DelayTime);
            sb.AppendFormat("\r\nDopplerMinVel: {0}\r\nDopplerMaxVel: {1}",
                            DopplerMinVel, DopplerMaxVel);
            return sb.ToString();
        }

        #endregion

        #region RPTemplate File Parsing

        /// <summary>
        /// Dispatches to the reader for the given layout version, and any version above 6 returns
        /// false without touching the object. The number of bytes consumed is the matching ByteSize
        /// constant, which this method does not return.
        /// </summary>
        internal bool LoadFromBytes(byte[] data, ushort dataPos, byte version)
        {
            switch (version)
            {
                case 0:
                    return LoadFromBytes0(data, dataPos);
                case 1:
                    return LoadFromBytes1(data, dataPos);
                case 2:
                    return LoadFromBytes2(data, dataPos);
                case 3:
                    return LoadFromBytes3(data, dataPos);
                case 4:
                    return LoadFromBytes4(data, dataPos);
                case 5:
                    return LoadFromBytes5(data, dataPos);
                case 6:
                    return LoadFromBytes6(data, dataPos);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Mirrors LoadFromBytes by writing only the bytes of the chosen layout into a caller-sized
        /// buffer. It returns false for an unknown version or a buffer too short, and in both cases
        /// writes nothing.
        /// </summary>
        internal bool SaveToBytes(byte[] data, ushort dataPos, byte version)
        {
            switch (version)
            {
                case 0:
                    return SaveToBytes0(data, dataPos);
                case 1:
                    return SaveToBytes1(data, dataPos);
                case 2:
                    return SaveToBytes2(data, dataPos);
                case 3:
                    return SaveToBytes3(data, dataPos);
                case 4:
                    return SaveToBytes4(data, dataPos);
                case 5:
                    return SaveToBytes5(data, dataPos);
                case 6:
                    return SaveToBytes6(data, dataPos);
                default:
                    return false;
            }
        }
        #region Implementation Details
        /// <summary>
        /// Version 0 packs the numeric values as 16-bit fixed-point words built by Utility.MakeWord
        /// rather than as floats; in each pair, the first byte passed is the one SaveToBytes0
        /// writes at the lower offset.
        /// </summary>
        private bool LoadFromBytes0(byte[] data, ushort dataPos)
        {
            // The sum is computed as int, so a dataPos near 65535 cannot wrap. A null buffer
            // throws here, outside the try, instead of returning false.
            if (data.Length < dataPos + ByteSize_V0)
            {
                return false;
            }
            // The bound check has already ruled out short buffers, so this catch covers other
            // failures; any fields assigned before a failure keep their new values.
            try
            {
                // V0
                VelocityUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
                LevelUnit = (TNBLUnits.eNBLUnitID)data[1 + dataPos];
                // Dividing by 100 restores the hundredths that SaveToBytes0 writes;
                // SubstituteVelocity and SensorOffset below use the same scale.
                LowLevelCutout = Utility.MakeWord(data[2 + dataPos], data[3 + dataPos]) / 100.0f;
                SubstituteVelocity = Utility.MakeWord(data[4 + dataPos], data[5 + dataPos]) / 100.0f;
                SensorOffset = Utility.MakeWord(data[6 + dataPos], data[7 + dataPos]) / 100.0f;
                // The short cast reinterprets the word as signed, so calibration may be negative,
                // while the save routine writes the three words above as unsigned.
                LevelCalibration = (short)Utility.MakeWord(data[8 + dataPos], data[9 + dataPos]) / 100.0f;
                // This layout holds only one byte of OptionsFlag, so bits above 0xFF load as zero.
                OptionsFlag = (uint)data[10 + dataPos];
                Salinity = data[11 + dataPos];
                // One byte per FFT count here, so each loads as a value from 0 to 255.
                FFTAverageCountScale3 = (ushort)data[12 + dataPos];
                FFTAverageCountScale4 = (ushort)data[13 + dataPos];
                FFTAverageCountScale5 = (ushort)data[14 + dataPos];
                // Dividing by 10 restores the tenths written by SaveToBytes0, so the default
                // margin of 9.0 comes back from 90.
                ThresholdingMarginScale3 = Utility.MakeWord(data[15 + dataPos],
                                                              data[16 + dataPos]) / 10.0f;
                ThresholdingMarginScale4 = Utility.MakeWord(data[17 + dataPos],
                                                              data[18 + dataPos]) / 10.0f;
                ThresholdingMarginScale5 = Utility.MakeWord(data[19 + dataPos],
                                                              data[20 + dataPos]) / 10.0f;
                // The sbyte cast restores negative headroom from the raw byte, e.g. 0xF4 becomes
                // -12.
                VelocityHeadroom = (sbyte)data[21 + dataPos];
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes exactly ByteSize_V0 bytes from dataPos, low byte first for each 16-bit word, and
        /// leaves the rest of the buffer untouched.
        /// </summary>
        private bool SaveToBytes0(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V0)
            {
                return false;
            }
            try
            {
                // V0
                data[dataPos] = (byte)VelocityUnit;
                data[1 + dataPos] = (byte)LevelUnit;
                // Math.Round with 1 keeps one decimal and the ushort cast then drops it, so a
                // product of 1234.5 is stored as 1234. The default 0.8 gives 80, written as 0x50
                // then 0x00; only values from 0 to 655.35 fit the word.
                UInt16 temp16 = (UInt16)Math.Round((LowLevelCutout * 100), 1);
                data[2 + dataPos] = (byte)temp16;
                data[3 + dataPos] = (byte)(temp16 >> 8);
                temp16 = (UInt16)Math.Round((SubstituteVelocity * 100), 1);
                data[4 + dataPos] = (byte)temp16;
                data[5 + dataPos] = (byte)(temp16 >> 8);
                temp16 = (UInt16)Math.Round((SensorOffset * 100), 1);
                data[6 + dataPos] = (byte)temp16;
                data[7 + dataPos] = (byte)(temp16 >> 8);
                // A signed word lets a negative calibration survive: -1.25 becomes -125, written
                // as 0x83 then 0xFF.
                Int16 temp16S = (Int16)Math.Round((LevelCalibration * 100), 1);
                data[8 + dataPos] = (byte)temp16S;
                data[9 + dataPos] = (byte)(temp16S >> 8);
                // The cast keeps only the low 8 bits, so the default 0x00012003 is saved as 0x03.
                data[10 + dataPos] = (byte)OptionsFlag;
                data[11 + dataPos] = Salinity;
                // Counts above 255 do not fit this byte; the defaults 100, 20 and 4 do.
                data[12 + dataPos] = (byte)FFTAverageCountScale3;
                data[13 + dataPos] = (byte)FFTAverageCountScale4;
                data[14 + dataPos] = (byte)FFTAverageCountScale5;
                // Tenths, with the same round-then-truncate as above, so 9.0 becomes 90 and a
                // product of 90.6 is stored as 90.
                temp16 = (UInt16)Math.Round((ThresholdingMarginScale3 * 10), 1);
                data[15 + dataPos] = (byte)temp16;
                data[16 + dataPos] = (byte)(temp16 >> 8);
                temp16 = (UInt16)Math.Round((ThresholdingMarginScale4 * 10), 1);
                data[17 + dataPos] = (byte)temp16;
                data[18 + dataPos] = (byte)(temp16 >> 8);
                temp16 = (UInt16)Math.Round((ThresholdingMarginScale5 * 10), 1);
                data[19 + dataPos] = (byte)temp16;
                data[20 + dataPos] = (byte)(temp16 >> 8);
                // Stored as the raw two's-complement byte, so the default 12 is 0x0C and -12 would
                // be 0xF4.
                data[21 + dataPos] = (byte)VelocityHeadroom;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Version 1 widens the four measurement values to 4-byte floats and reads the 16-bit
        /// margins with BitConverter, which uses the host's byte order; every other field keeps its
        /// version 0 width.
        /// </summary>
        private bool LoadFromBytes1(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V1)
            {
                return false;
            }
            try
            {
                // V1
                VelocityUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
                LevelUnit = (TNBLUnits.eNBLUnitID)data[1 + dataPos];
                // The floats occupy offsets 2, 6, 10 and 14, four bytes each, and end just before
                // the options byte at 18.
                LowLevelCutout = BitConverter.ToSingle(data, 2 + dataPos);
                SubstituteVelocity = BitConverter.ToSingle(data, 6 + dataPos);
                SensorOffset = BitConverter.ToSingle(data, 10 + dataPos);
                LevelCalibration = BitConverter.ToSingle(data, 14 + dataPos);
                // Still one byte of OptionsFlag, as in version 0.
                OptionsFlag = (uint)data[18 + dataPos];
                Salinity = data[19 + dataPos];
                FFTAverageCountScale3 = (ushort)data[20 + dataPos];
                FFTAverageCountScale4 = (ushort)data[21 + dataPos];
                FFTAverageCountScale5 = (ushort)data[22 + dataPos];
                // The margins move to offsets 23, 25 and 27, still as unsigned tenths.
                ThresholdingMarginScale3 = BitConverter.ToUInt16(data, 23 + dataPos) / 10.0f;
                ThresholdingMarginScale4 = BitConverter.ToUInt16(data, 25 + dataPos) / 10.0f;
                ThresholdingMarginScale5 = BitConverter.ToUInt16(data, 27 + dataPos) / 10.0f;
                VelocityHeadroom = (sbyte)data[29 + dataPos];
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 30-byte layout that LoadFromBytes1 reads. The floats are copied bit for bit,
        /// so they round-trip exactly, unlike the hundredths of version 0.
        /// </summary>
        private bool SaveToBytes1(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V1)
            {
                return false;
            }
            try
            {
                // V1
                data[dataPos] = (byte)VelocityUnit;
                data[1+dataPos] = (byte)LevelUnit;
                // GetBytes returns a new 4-byte array, and BlockCopy places those bytes at the
                // target offset.
                byte[] tempFloat = BitConverter.GetBytes(LowLevelCutout);
                Buffer.BlockCopy(tempFloat, 0, data, 2 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SubstituteVelocity);
                Buffer.BlockCopy(tempFloat, 0, data, 6 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SensorOffset);
                Buffer.BlockCopy(tempFloat, 0, data, 10 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(LevelCalibration);
                Buffer.BlockCopy(tempFloat, 0, data, 14 + dataPos, 4);
                // Keeps only the low byte of OptionsFlag.
                data[18+dataPos] = (byte)OptionsFlag;
                data[19+dataPos] = Salinity;
                data[20+dataPos] = (byte)FFTAverageCountScale3;
                data[21+dataPos] = (byte)FFTAverageCountScale4;
                data[22+dataPos] = (byte)FFTAverageCountScale5;
                // Rounds to one decimal and then truncates in the ushort cast, as in version 0, so
                // 9.0 gives 90.
                byte[] tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale3 * 10), 1));
                Buffer.BlockCopy(tempUint16, 0, data, 23 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale4 * 10), 1));
                Buffer.BlockCopy(tempUint16, 0, data, 25 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale5 * 10), 1));
                Buffer.BlockCopy(tempUint16, 0, data, 27 + dataPos, 2);
                data[29 + dataPos] = (byte)VelocityHeadroom;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Version 2 widens OptionsFlag to two bytes, which moves every later field one byte
        /// further than in version 1, and adds both median filter sizes at the end.
        /// </summary>
        private bool LoadFromBytes2(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V2)
            {
                return false;
            }
            try
            {
                // V2
                VelocityUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
                LevelUnit = (TNBLUnits.eNBLUnitID)data[1 + dataPos];
                LowLevelCutout = BitConverter.ToSingle(data, 2 + dataPos);
                SubstituteVelocity = BitConverter.ToSingle(data, 6 + dataPos);
                SensorOffset = BitConverter.ToSingle(data, 10 + dataPos);
                LevelCalibration = BitConverter.ToSingle(data, 14 + dataPos);
                // Compared with version 1, every later offset is one higher: Salinity at 20, FFT
                // counts at 21 to 23, margins at 24 to 29, headroom at 30.
                OptionsFlag = (uint)BitConverter.ToUInt16(data, 18 + dataPos);
                Salinity = data[20 + dataPos];
                FFTAverageCountScale3 = (ushort)data[21 + dataPos];
                FFTAverageCountScale4 = (ushort)data[22 + dataPos];
                FFTAverageCountScale5 = (ushort)data[23 + dataPos];
                ThresholdingMarginScale3 = BitConverter.ToUInt16(data, 24 + dataPos) / 10.0f;
                ThresholdingMarginScale4 = BitConverter.ToUInt16(data, 26 + dataPos) / 10.0f;
                ThresholdingMarginScale5 = BitConverter.ToUInt16(data, 28 + dataPos) / 10.0f;
                VelocityHeadroom = (sbyte)data[30 + dataPos];
                // Only layouts from version 2 onward carry these two bytes.
                MedianFilterSizeLevel = data[31 + dataPos];
                MedianFilterSizeVelocity = data[32 + dataPos];

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 33-byte layout that LoadFromBytes2 reads.
        /// </summary>
        private bool SaveToBytes2(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V2)
            {
                return false;
            }
            try
            {
                // V2
                data[dataPos] = (byte)VelocityUnit;
                data[1+dataPos] = (byte)LevelUnit;
                byte[] tempFloat = BitConverter.GetBytes(LowLevelCutout);
                Buffer.BlockCopy(tempFloat, 0, data, 2 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SubstituteVelocity);
                Buffer.BlockCopy(tempFloat, 0, data, 6 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SensorOffset);
                Buffer.BlockCopy(tempFloat, 0, data, 10 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(LevelCalibration);
                Buffer.BlockCopy(tempFloat, 0, data, 14 + dataPos, 4);
                // GetBytes on the uint yields four bytes and only the first two are copied; on a
                // little-endian host those are the low 16 bits, so the default 0x00012003 is saved
                // as 0x2003.
                byte[] tempUint16 = BitConverter.GetBytes(OptionsFlag);
                Buffer.BlockCopy(tempUint16, 0, data, 18 + dataPos, 2);
                data[20+dataPos]=Salinity;
                data[21+dataPos]=(byte)FFTAverageCountScale3;
                data[22+dataPos]=(byte)FFTAverageCountScale4;
                data[23+dataPos]=(byte)FFTAverageCountScale5;
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale3 * 10), 1));
                Buffer.BlockCopy(tempUint16, 0, data, 24 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale4 * 10), 1));
                Buffer.BlockCopy(tempUint16, 0, data, 26 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale5 * 10), 1));
                Buffer.BlockCopy(tempUint16, 0, data, 28 + dataPos, 2);
                data[30+dataPos] = (byte)VelocityHeadroom;
                data[31 + dataPos] = MedianFilterSizeLevel;
                data[32 + dataPos] = MedianFilterSizeVelocity;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Version 3 adds UserOptions, SiteMultiplier and Sediment after the cutout, keeps
        /// OptionsFlag at full 32 bits and the FFT counts at 16 bits. Versions 4 and 5 reuse these
        /// offsets and only append fields after offset 44.
        /// </summary>
        private bool LoadFromBytes3(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V3)
            {
                return false;
            }
            try
            {
                // V3
                VelocityUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
                LevelUnit = (TNBLUnits.eNBLUnitID)data[1 + dataPos];
                LowLevelCutout = BitConverter.ToSingle(data, 2 + dataPos);
                UserOptions = data[6 + dataPos];
                // Signed hundredths, so a stored 100 gives 1.0 and negative multipliers are
                // possible.
                SiteMultiplier = (float)BitConverter.ToInt16(data, 7 + dataPos) / 100.0f;
                Sediment = BitConverter.ToSingle(data, 9 + dataPos);
                SubstituteVelocity = BitConverter.ToSingle(data, 13 + dataPos);
                SensorOffset = BitConverter.ToSingle(data, 17 + dataPos);
                LevelCalibration = BitConverter.ToSingle(data, 21 + dataPos);
                // From this version on the full 32-bit flag word is stored, so 0x00012003
                // round-trips unchanged.
                OptionsFlag = BitConverter.ToUInt32(data, 25 + dataPos);
                Salinity = data[29 + dataPos];
                // The FFT counts are 16 bits from here on, which removes the 255 limit of earlier
                // layouts.
                FFTAverageCountScale3 = BitConverter.ToUInt16(data, 30 + dataPos);
                FFTAverageCountScale4 = BitConverter.ToUInt16(data, 32 + dataPos);
                FFTAverageCountScale5 = BitConverter.ToUInt16(data, 34 + dataPos);
                ThresholdingMarginScale3 = BitConverter.ToUInt16(data, 36 + dataPos) / 10.0f;
                ThresholdingMarginScale4 = BitConverter.ToUInt16(data, 38 + dataPos) / 10.0f;
                ThresholdingMarginScale5 = BitConverter.ToUInt16(data, 40 + dataPos) / 10.0f;
                VelocityHeadroom = (sbyte)data[42 + dataPos];
                MedianFilterSizeLevel = data[43 + dataPos];
                MedianFilterSizeVelocity = data[44 + dataPos];

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 45-byte layout that LoadFromBytes3 reads. From this version on, the
        /// fixed-point words are rounded to the nearest integer with Math.Round(x, 0) instead of
        /// being truncated after one decimal.
        /// </summary>
        private bool SaveToBytes3(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V3)
            {
                return false;
            }
            try
            {
                // V3
                data[dataPos] = (byte)VelocityUnit;
                data[1 + dataPos] = (byte)LevelUnit;
                byte[] tempFloat = BitConverter.GetBytes(LowLevelCutout);
                Buffer.BlockCopy(tempFloat, 0, data, 2 + dataPos, 4);
                data[6 + dataPos] = UserOptions;
                // Rounding to 0 digits goes to the nearest integer and, by default, to the even
                // one at a midpoint: a product of 100.4 gives 100, 100.6 gives 101 and 100.5 gives
                // 100.
                byte[] tempInt16 = BitConverter.GetBytes((short)Math.Round((SiteMultiplier * 100), 0));
                Buffer.BlockCopy(tempInt16, 0, data, 7 + dataPos, 2);
                tempFloat = BitConverter.GetBytes(Sediment);
                Buffer.BlockCopy(tempFloat, 0, data, 9 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SubstituteVelocity);
                Buffer.BlockCopy(tempFloat, 0, data, 13 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SensorOffset);
                Buffer.BlockCopy(tempFloat, 0, data, 17 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(LevelCalibration);
                Buffer.BlockCopy(tempFloat, 0, data, 21 + dataPos, 4);
                byte[] tempUint32 = BitConverter.GetBytes(OptionsFlag);
                Buffer.BlockCopy(tempUint32, 0, data, 25 + dataPos, 4);
                data[29 + dataPos] = Salinity;
                byte[] tempUint16 = BitConverter.GetBytes((FFTAverageCountScale3));
                Buffer.BlockCopy(tempUint16, 0, data, 30 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((FFTAverageCountScale4));
                Buffer.BlockCopy(tempUint16, 0, data, 32 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((FFTAverageCountScale5));
                Buffer.BlockCopy(tempUint16, 0, data, 34 + dataPos, 2);
                // Rounded to the nearest tenth, so a product of 90.6 is stored as 91, where
                // versions 0 to 2 store 90.
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale3 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 36 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale4 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 38 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale5 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 40 + dataPos, 2);
                data[42 + dataPos] = (byte)VelocityHeadroom;
                data[43 + dataPos] = MedianFilterSizeLevel;
                data[44 + dataPos] = MedianFilterSizeVelocity;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Version 4 is version 3 plus LevelAverages, RepeatCount and DelayTime at offsets 45 to
        /// 48.
        /// </summary>
        private bool LoadFromBytes4(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V4)
            {
                return false;
            }
            try
            {
                // V4
                VelocityUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
                LevelUnit = (TNBLUnits.eNBLUnitID)data[1 + dataPos];
                LowLevelCutout = BitConverter.ToSingle(data, 2 + dataPos);
                UserOptions = data[6 + dataPos];
                SiteMultiplier = (float)BitConverter.ToInt16(data, 7 + dataPos) / 100.0f;
                Sediment = BitConverter.ToSingle(data, 9 + dataPos);
                SubstituteVelocity = BitConverter.ToSingle(data, 13 + dataPos);
                SensorOffset = BitConverter.ToSingle(data, 17 + dataPos);
                LevelCalibration = BitConverter.ToSingle(data, 21 + dataPos);
                OptionsFlag = BitConverter.ToUInt32(data, 25 + dataPos);
                Salinity = data[29 + dataPos];
                FFTAverageCountScale3 = BitConverter.ToUInt16(data, 30 + dataPos);
                FFTAverageCountScale4 = BitConverter.ToUInt16(data, 32 + dataPos);
                FFTAverageCountScale5 = BitConverter.ToUInt16(data, 34 + dataPos);
                ThresholdingMarginScale3 = BitConverter.ToUInt16(data, 36 + dataPos) / 10.0f;
                ThresholdingMarginScale4 = BitConverter.ToUInt16(data, 38 + dataPos) / 10.0f;
                ThresholdingMarginScale5 = BitConverter.ToUInt16(data, 40 + dataPos) / 10.0f;
                VelocityHeadroom = (sbyte)data[42 + dataPos];
                MedianFilterSizeLevel = data[43 + dataPos];
                MedianFilterSizeVelocity = data[44 + dataPos];
                LevelAverages = data[45 + dataPos];
                RepeatCount = data[46 + dataPos];
                // DelayTime is a full 16-bit value, so the default 2500 round-trips unchanged.
                DelayTime = BitConverter.ToUInt16(data, 47 + dataPos);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 49-byte layout that LoadFromBytes4 reads; bytes 0 to 44 are laid out exactly
        /// as in SaveToBytes3.
        /// </summary>
        private bool SaveToBytes4(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V4)
            {
                return false;
            }
            try
            {
                // V4
                data[dataPos] = (byte)VelocityUnit;
                data[1 + dataPos] = (byte)LevelUnit;
                byte[] tempFloat = BitConverter.GetBytes(LowLevelCutout);
                Buffer.BlockCopy(tempFloat, 0, data, 2 + dataPos, 4);
                data[6 + dataPos] = UserOptions;
                byte[] tempInt16 = BitConverter.GetBytes((short)Math.Round((SiteMultiplier * 100), 0));
                Buffer.BlockCopy(tempInt16, 0, data, 7 + dataPos, 2);
                tempFloat = BitConverter.GetBytes(Sediment);
                Buffer.BlockCopy(tempFloat, 0, data, 9 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SubstituteVelocity);
                Buffer.BlockCopy(tempFloat, 0, data, 13 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SensorOffset);
                Buffer.BlockCopy(tempFloat, 0, data, 17 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(LevelCalibration);
                Buffer.BlockCopy(tempFloat, 0, data, 21 + dataPos, 4);
                byte[] tempUint32 = BitConverter.GetBytes(OptionsFlag);
                Buffer.BlockCopy(tempUint32, 0, data, 25 + dataPos, 4);
                data[29 + dataPos] = Salinity;
                byte[] tempUint16 = BitConverter.GetBytes((FFTAverageCountScale3));
                Buffer.BlockCopy(tempUint16, 0, data, 30 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((FFTAverageCountScale4));
                Buffer.BlockCopy(tempUint16, 0, data, 32 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((FFTAverageCountScale5));
                Buffer.BlockCopy(tempUint16, 0, data, 34 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale3 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 36 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale4 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 38 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale5 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 40 + dataPos, 2);
                data[42 + dataPos] = (byte)VelocityHeadroom;
                data[43 + dataPos] = MedianFilterSizeLevel;
                data[44 + dataPos] = MedianFilterSizeVelocity;
                data[45 + dataPos] = LevelAverages;
                data[46 + dataPos] = RepeatCount;
                tempUint16 = BitConverter.GetBytes(DelayTime);
                Buffer.BlockCopy(tempUint16, 0, data, 47 + dataPos, 2);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Version 5 is version 4 plus the two Doppler limits at offsets 49 and 51.
        /// </summary>
        private bool LoadFromBytes5(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V5)
            {
                return false;
            }
            try
            {
                // V5
                VelocityUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
                LevelUnit = (TNBLUnits.eNBLUnitID)data[1 + dataPos];
                LowLevelCutout = BitConverter.ToSingle(data, 2 + dataPos);
                UserOptions = data[6 + dataPos];
                SiteMultiplier = (float)BitConverter.ToInt16(data, 7 + dataPos) / 100.0f;
                Sediment = BitConverter.ToSingle(data, 9 + dataPos);
                SubstituteVelocity = BitConverter.ToSingle(data, 13 + dataPos);
                SensorOffset = BitConverter.ToSingle(data, 17 + dataPos);
                LevelCalibration = BitConverter.ToSingle(data, 21 + dataPos);
                OptionsFlag = BitConverter.ToUInt32(data, 25 + dataPos);
                Salinity = data[29 + dataPos];
                FFTAverageCountScale3 = BitConverter.ToUInt16(data, 30 + dataPos);
                FFTAverageCountScale4 = BitConverter.ToUInt16(data, 32 + dataPos);
                FFTAverageCountScale5 = BitConverter.ToUInt16(data, 34 + dataPos);
                ThresholdingMarginScale3 = BitConverter.ToUInt16(data, 36 + dataPos) / 10.0f;
                ThresholdingMarginScale4 = BitConverter.ToUInt16(data, 38 + dataPos) / 10.0f;
                ThresholdingMarginScale5 = BitConverter.ToUInt16(data, 40 + dataPos) / 10.0f;
                VelocityHeadroom = (sbyte)data[42 + dataPos];
                MedianFilterSizeLevel = data[43 + dataPos];
                MedianFilterSizeVelocity = data[44 + dataPos];
                LevelAverages = data[45 + dataPos];
                RepeatCount = data[46 + dataPos];
                DelayTime = BitConverter.ToUInt16(data, 47 + dataPos);
                // Both limits are unsigned 16-bit values, from 0 to 65535.
                DopplerMinVel = BitConverter.ToUInt16(data, 49 + dataPos);
                DopplerMaxVel = BitConverter.ToUInt16(data, 51 + dataPos);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 53-byte layout that LoadFromBytes5 reads; bytes 0 to 48 match SaveToBytes4.
        /// </summary>
        private bool SaveToBytes5(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V5)
            {
                return false;
            }
            try
            {
                // V5
                data[dataPos] = (byte)VelocityUnit;
                data[1 + dataPos] = (byte)LevelUnit;
                byte[] tempFloat = BitConverter.GetBytes(LowLevelCutout);
                Buffer.BlockCopy(tempFloat, 0, data, 2 + dataPos, 4);
                data[6 + dataPos] = UserOptions;
                byte[] tempInt16 = BitConverter.GetBytes((short)Math.Round((SiteMultiplier * 100), 0));
                Buffer.BlockCopy(tempInt16, 0, data, 7 + dataPos, 2);
                tempFloat = BitConverter.GetBytes(Sediment);
                Buffer.BlockCopy(tempFloat, 0, data, 9 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SubstituteVelocity);
                Buffer.BlockCopy(tempFloat, 0, data, 13 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SensorOffset);
                Buffer.BlockCopy(tempFloat, 0, data, 17 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(LevelCalibration);
                Buffer.BlockCopy(tempFloat, 0, data, 21 + dataPos, 4);
                byte[] tempUint32 = BitConverter.GetBytes(OptionsFlag);
                Buffer.BlockCopy(tempUint32, 0, data, 25 + dataPos, 4);
                data[29 + dataPos] = Salinity;
                byte[] tempUint16 = BitConverter.GetBytes((FFTAverageCountScale3));
                Buffer.BlockCopy(tempUint16, 0, data, 30 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((FFTAverageCountScale4));
                Buffer.BlockCopy(tempUint16, 0, data, 32 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((FFTAverageCountScale5));
                Buffer.BlockCopy(tempUint16, 0, data, 34 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale3 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 36 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale4 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 38 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale5 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 40 + dataPos, 2);
                data[42 + dataPos] = (byte)VelocityHeadroom;
                data[43 + dataPos] = MedianFilterSizeLevel;
                data[44 + dataPos] = MedianFilterSizeVelocity;
                data[45 + dataPos] = LevelAverages;
                data[46 + dataPos] = RepeatCount;
                tempUint16 = BitConverter.GetBytes(DelayTime);
                Buffer.BlockCopy(tempUint16, 0, data, 47 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes(DopplerMinVel);
                Buffer.BlockCopy(tempUint16, 0, data, 49 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes(DopplerMaxVel);
                Buffer.BlockCopy(tempUint16, 0, data, 51 + dataPos, 2);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Version 6 carries the same fields as version 5 except the two unit bytes, with every
        /// offset two lower: LowLevelCutout starts at 0 instead of 2, and the Doppler limits sit at
        /// 47 and 49 instead of 49 and 51.
        /// </summary>
        private bool LoadFromBytes6(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V6)
            {
                return false;
            }
            try
            {
                // VelocityUnit and LevelUnit are not read, so they keep the values they had before
                // this call.
                LowLevelCutout = BitConverter.ToSingle(data, 0 + dataPos);
                UserOptions = data[4 + dataPos];
                SiteMultiplier = (float)BitConverter.ToInt16(data, 5 + dataPos) / 100.0f;
                Sediment = BitConverter.ToSingle(data, 7 + dataPos);
                SubstituteVelocity = BitConverter.ToSingle(data, 11 + dataPos);
                SensorOffset = BitConverter.ToSingle(data, 15 + dataPos);
                LevelCalibration = BitConverter.ToSingle(data, 19 + dataPos);
                OptionsFlag = BitConverter.ToUInt32(data, 23 + dataPos);
                Salinity = data[27 + dataPos];
                FFTAverageCountScale3 = BitConverter.ToUInt16(data, 28 + dataPos);
                FFTAverageCountScale4 = BitConverter.ToUInt16(data, 30 + dataPos);
                FFTAverageCountScale5 = BitConverter.ToUInt16(data, 32 + dataPos);
                ThresholdingMarginScale3 = BitConverter.ToUInt16(data, 34 + dataPos) / 10.0f;
                ThresholdingMarginScale4 = BitConverter.ToUInt16(data, 36 + dataPos) / 10.0f;
                ThresholdingMarginScale5 = BitConverter.ToUInt16(data, 38 + dataPos) / 10.0f;
                VelocityHeadroom = (sbyte)data[40 + dataPos];
                MedianFilterSizeLevel = data[41 + dataPos];
                MedianFilterSizeVelocity = data[42 + dataPos];
                LevelAverages = data[43 + dataPos];
                RepeatCount = data[44 + dataPos];
                DelayTime = BitConverter.ToUInt16(data, 45 + dataPos);
                DopplerMinVel = BitConverter.ToUInt16(data, 47 + dataPos);
                DopplerMaxVel = BitConverter.ToUInt16(data, 49 + dataPos);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 51-byte layout that LoadFromBytes6 reads. The units are not saved in this
        /// layout at all, so a version 6 round trip does not carry them.
        /// </summary>
        private bool SaveToBytes6(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V6)
            {
                return false;
            }
            try
            {
                // Offset 0 holds the cutout float directly, where versions 1 to 5 put the two unit
                // bytes first.
                byte[] tempFloat = BitConverter.GetBytes(LowLevelCutout);
                Buffer.BlockCopy(tempFloat, 0, data, 0 + dataPos, 4);
                data[4+dataPos] = UserOptions;
                byte[] tempInt16 = BitConverter.GetBytes((short)Math.Round((SiteMultiplier * 100), 0));
                Buffer.BlockCopy(tempInt16, 0, data, 5 + dataPos, 2);
                tempFloat = BitConverter.GetBytes(Sediment);
                Buffer.BlockCopy(tempFloat, 0, data, 7 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SubstituteVelocity);
                Buffer.BlockCopy(tempFloat, 0, data, 11 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(SensorOffset);
                Buffer.BlockCopy(tempFloat, 0, data, 15 + dataPos, 4);
                tempFloat = BitConverter.GetBytes(LevelCalibration);
                Buffer.BlockCopy(tempFloat, 0, data, 19 + dataPos, 4);
                byte[] tempUint32 = BitConverter.GetBytes(OptionsFlag);
                Buffer.BlockCopy(tempUint32, 0, data, 23 + dataPos, 4);
                data[27 + dataPos] = Salinity;
                byte[] tempUint16 = BitConverter.GetBytes((FFTAverageCountScale3));
                Buffer.BlockCopy(tempUint16, 0, data, 28 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((FFTAverageCountScale4));
                Buffer.BlockCopy(tempUint16, 0, data, 30 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((FFTAverageCountScale5));
                Buffer.BlockCopy(tempUint16, 0, data, 32 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale3 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 34 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale4 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 36 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes((ushort)Math.Round((ThresholdingMarginScale5 * 10), 0));
                Buffer.BlockCopy(tempUint16, 0, data, 38 + dataPos, 2);
                // The headroom byte through the Doppler limits sit at offsets 40 to 50, which are
                // the version 5 offsets minus two.
                data[40 + dataPos] = (byte)VelocityHeadroom;
                data[41 + dataPos] = MedianFilterSizeLevel;
                data[42 + dataPos] = MedianFilterSizeVelocity;
                data[43 + dataPos] = LevelAverages;
                data[44 + dataPos] = RepeatCount;
                tempUint16 = BitConverter.GetBytes(DelayTime);
                Buffer.BlockCopy(tempUint16, 0, data, 45 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes(DopplerMinVel);
                Buffer.BlockCopy(tempUint16, 0, data, 47 + dataPos, 2);
                tempUint16 = BitConverter.GetBytes(DopplerMaxVel);
                Buffer.BlockCopy(tempUint16, 0, data, 49 + dataPos, 2);

                return true;
            }
            catch
            {
                return false;
            }
        }



        #endregion

        #endregion
    }
}
