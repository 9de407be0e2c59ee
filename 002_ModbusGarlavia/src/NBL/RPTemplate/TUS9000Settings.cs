/*
 * Holds one sensor's level, filter, distance, gain and transmit-power settings and converts them
 * to and from a fixed byte layout that starts at a caller-given offset in a caller-owned buffer.
 * Two layouts exist, chosen by a version byte: version 0 takes 30 bytes and begins with a
 * LevelUnit byte, while version 1 takes 29 bytes, has no LevelUnit, and puts every other field one
 * byte earlier. Both load paths call Clear before reading. Both save paths check the
 * InputRejectionFilter sizes before writing anything. Floats use BitConverter in the machine's own
 * byte order.
 */
using System;
using System.Text;
using System.Globalization;

namespace Modbus.Garlavia.NBL.RPTemplate
{
    public class TUS9000Settings
    {
        /// <summary>
        /// 30 = unit, sensor, median, three filter bytes, holds, sample rate, gain and power (10
        /// single bytes) plus five 4-byte floats; the last byte written is dataPos + 29.
        /// </summary>
        internal const ushort ByteSize_V0 = 30;
        /// <summary>
        /// One byte shorter than version 0 because LevelUnit is not stored, so the last byte is
        /// dataPos + 28.
        /// </summary>
        internal const ushort ByteSize_V1 = 29;

        /// <summary>
        /// Calling Clear here gives a new object the same defaults that the load methods start
        /// from.
        /// </summary>
        public TUS9000Settings()
        {
            Clear();
        }

        #region Level settings
        public TNBLUnits.eNBLUnitID LevelUnit { get; set; }               //Used level Unit
        public US9000SensorType Sensor { get; set; }                      //Up/downlooking
        public float Sediment { get; set; }                               //Sediment
        public float LevelOffset { get; set; }                            //Level Offset
        #endregion Level settings

        public US9000MedianFilterSize MedianFilterLevel { get; set; }     //Median Filter level, default None
        /// <summary>
        /// Saving requires InputRejectionFilterSize minus (Upper + Lower) to be at least 1; with
        /// the defaults 16 - (4 + 4) = 8 passes, while 8, 4, 4 gives 0 and makes the save fail.
        /// </summary>
        public byte InputRejectionFilterSize { get; set; }
        public byte InputRejectionFilterUpperSize { get; set; }
        public byte InputRejectionFilterLowerSize { get; set; }
        public byte NumberOfHolds { get; set; }                           //Smoothing filter, default 5
        public float ZeroLevelDistance { get; set; }                      //Zero level distance
        public byte SampleRate { get; set; }
        public float MinimumDistance { get; set; }                        //Minimum distance
        public float MaximumDistance { get; set; }                        //Maximum distance
        public US9000GainProfileType GainProfile { get; set; }
        public byte TransmitPower { get; set; }

        /// <summary>
        /// Writes one "Name: value" line per setting, separated by Environment.NewLine with no
        /// trailing newline; LevelUnit is not included, and floats follow the current culture, so
        /// the decimal separator can differ between machines.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.CurrentCulture, "Sensor: {0}", Sensor);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}Sediment: {1}", Environment.NewLine, Sediment);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}LevelOffset: {1}", Environment.NewLine, LevelOffset);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}MedianFilterLevel: {1}", Environment.NewLine, MedianFilterLevel);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}InputRejectionFilterSize: {1}", Environment.NewLine, InputRejectionFilterSize);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}InputRejectionFilterUpperSize: {1}", Environment.NewLine, InputRejectionFilterUpperSize);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}InputRejectionFilterLowerSize: {1}", Environment.NewLine, InputRejectionFilterLowerSize);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}NumberOfHolds: {1}", Environment.NewLine, NumberOfHolds);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}ZeroLevelDistance: {1}", Environment.NewLine, ZeroLevelDistance);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}SampleRate: {1}", Environment.NewLine, SampleRate);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}MinimumDistance: {1}", Environment.NewLine, MinimumDistance);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}MaximumDistance: {1}", Environment.NewLine, MaximumDistance);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}GainProfile: {1}", Environment.NewLine, GainProfile);
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0}TransmitPower: {1}", Environment.NewLine, TransmitPower);

            return sb.ToString();
        }

        /// <summary>
        /// These values are repeated as fallbacks in the catch blocks of both load methods, so a
        /// changed default must be changed there too to stay consistent.
        /// </summary>
        public void Clear()
        {
            LevelUnit = TNBLUnits.eNBLUnitID.Inches;
            Sensor = US9000SensorType.Downlooking;
            Sediment = 0.0f;
            LevelOffset = 0.0f;
            MedianFilterLevel = US9000MedianFilterSize.None;
            InputRejectionFilterSize = 16;
            InputRejectionFilterUpperSize = 4;
            InputRejectionFilterLowerSize = 4;
            NumberOfHolds = 5;
            ZeroLevelDistance = 12;
            SampleRate = 4;
            MinimumDistance = 5.25F;
            MaximumDistance = 156.0F;
            GainProfile = US9000GainProfileType.FreeAirMid;
            TransmitPower = 10;
        }

        /// <summary>
        /// An unknown version returns false before any field is touched, so the object keeps its
        /// previous values.
        /// </summary>
        internal bool LoadFromBytes(byte[] data, ushort dataPos, byte version)
        {
            switch (version)
            {
                case 0: //1.8.0.9
                    return LoadFromBytes0(data, dataPos);
                case 1: //1.9.1.0
                    return LoadFromBytes1(data, dataPos);

                default:
                    return false;
            }
        }

        /// <summary>
        /// An unknown version returns false without writing, so the buffer is left as it was.
        /// </summary>
        internal bool SaveToBytes(byte[] data, ushort dataPos, byte version)
        {
            switch (version)
            {
                case 0: //1.8.0.9
                    return SaveToBytes0(data, dataPos);
                case 1: //1.9.1.0
                    return SaveToBytes1(data, dataPos);
                default:
                    return false;
            }
        }

        /// <summary>
        /// The sum is computed as int, so it cannot wrap; for example dataPos 10 with a 39-byte
        /// buffer gives 39 &lt; 40 and fails before Clear, leaving the current values intact.
        /// </summary>
        private bool LoadFromBytes0(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V0)
            {
                return false;
            }

            // Resetting first means that if the outer catch fires partway through, the fields read
            // so far keep their loaded values and the rest hold defaults, while the method returns
            // false.
            Clear();
            try
            {
                // Enum casts do not check the byte, so any value 0 to 255 is accepted, even one
                // with no named member.
                LevelUnit = (TNBLUnits.eNBLUnitID)data[dataPos];
                Sensor = (US9000SensorType)data[dataPos + 1];

                // Each inner catch replaces only its own field with the Clear default and lets
                // loading continue; any other exception type falls through to the outer catch.
                try
                {
                    Sediment = BitConverter.ToSingle(data, dataPos + 2);
                }
                catch (ArgumentOutOfRangeException)
                {
                    Sediment = 0.0f;
                }

                //LevelOffset (Comes from bytes index 6, 7, 8 and 9)
                try
                {
                    LevelOffset = BitConverter.ToSingle(data, dataPos + 6);
                }
                catch (ArgumentOutOfRangeException)
                {
                    LevelOffset = 0.0f;
                }

                // Like the LevelUnit, Sensor and GainProfile casts, this has no inner catch, so
                // only the outer handler covers it.
                MedianFilterLevel = (US9000MedianFilterSize)data[dataPos + 10];

                try
                {
                    InputRejectionFilterSize = data[dataPos + 11];
                    InputRejectionFilterUpperSize = data[dataPos + 12];
                    InputRejectionFilterLowerSize = data[dataPos + 13];
                }
                catch (ArgumentOutOfRangeException)
                {
                    InputRejectionFilterSize = 16;
                    InputRejectionFilterUpperSize = 4;
                    InputRejectionFilterLowerSize = 4;
                }

                try
                {
                    NumberOfHolds = data[dataPos + 14];
                }
                catch (ArgumentOutOfRangeException)
                {
                    NumberOfHolds = 5;
                }

                try
                {
                    // This float starts at an odd offset (15 to 18); BitConverter reads unaligned
                    // positions, so the layout can pack fields with no padding.
                    ZeroLevelDistance = BitConverter.ToSingle(data, dataPos + 15);
                }
                catch (ArgumentOutOfRangeException)
                {
                    ZeroLevelDistance = 12;
                }

                try
                {
                    SampleRate = data[dataPos + 19];
                }
                catch (ArgumentOutOfRangeException)
                {
                    SampleRate = 4;
                }

                try
                {
                    MinimumDistance = BitConverter.ToSingle(data, dataPos + 20);
                }
                catch (ArgumentOutOfRangeException)
                {
                    MinimumDistance = 5.25F;
                }

                try
                {
                    MaximumDistance = BitConverter.ToSingle(data, dataPos + 24);
                }
                catch (ArgumentOutOfRangeException)
                {
                    MaximumDistance = 156.0F;
                }

                // The byte at dataPos + 28 is the only position between the MaximumDistance float
                // (24 to 27) and the final TransmitPower byte.
                GainProfile = (US9000GainProfileType)data[dataPos + 28];

                try
                {
                    TransmitPower = data[dataPos + 29];
                }
                catch (ArgumentOutOfRangeException)
                {
                    TransmitPower = 10;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The length check comes before any write, so a short buffer is never partly filled.
        /// </summary>
        private bool SaveToBytes0(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V0)
            {
                return false;
            }

            try
            {
                // The byte values are promoted to int before subtracting, so 4, 4, 4 gives -4
                // instead of wrapping; the exception is caught below and turned into false before
                // any byte is written.
                if ((InputRejectionFilterSize - (InputRejectionFilterUpperSize + InputRejectionFilterLowerSize)) < 1)
                {
                    throw new InvalidOperationException("Invalid InputRejectionFilter settings");
                }
                data[dataPos] = (byte)LevelUnit;
                data[dataPos + 1] = (byte)Sensor;
                // GetBytes uses the machine's byte order, the same order ToSingle reads in, so a
                // round trip works between machines whose endianness matches.
                Buffer.BlockCopy(BitConverter.GetBytes(Sediment), 0, data, dataPos + 2, sizeof(float));
                Buffer.BlockCopy(BitConverter.GetBytes(LevelOffset), 0, data, dataPos + 6, sizeof(float));
                data[dataPos + 10] = (byte)MedianFilterLevel;
                data[dataPos + 11] = InputRejectionFilterSize;
                data[dataPos + 12] = InputRejectionFilterUpperSize;
                data[dataPos + 13] = InputRejectionFilterLowerSize;
                data[dataPos + 14] = NumberOfHolds;
                Buffer.BlockCopy(BitConverter.GetBytes(ZeroLevelDistance), 0, data, dataPos + 15, sizeof(float));
                data[dataPos + 19] = SampleRate;
                Buffer.BlockCopy(BitConverter.GetBytes(MinimumDistance), 0, data, dataPos + 20, sizeof(float));
                Buffer.BlockCopy(BitConverter.GetBytes(MaximumDistance), 0, data, dataPos + 24, sizeof(float));
                data[dataPos + 28] = (byte)GainProfile;
                data[dataPos + 29] = TransmitPower;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same fields and fallbacks as LoadFromBytes0, but each offset is one lower because no
        /// LevelUnit byte comes first.
        /// </summary>
        private bool LoadFromBytes1(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V1)
            {
                return false;
            }

            // Since this layout has no LevelUnit, the Clear call leaves LevelUnit at Inches after
            // every version 1 load, whatever it was before.
            Clear();
            try
            {
                // Sensor now sits at offset 0, where version 0 stores LevelUnit.
                Sensor = (US9000SensorType)data[dataPos];

                try
                {
                    Sediment = BitConverter.ToSingle(data, dataPos + 1);
                }
                catch (ArgumentOutOfRangeException)
                {
                    Sediment = 0.0f;
                }

                //LevelOffset (Comes from bytes index 5, 6, 7 and 8)
                try
                {
                    LevelOffset = BitConverter.ToSingle(data, dataPos + 5);
                }
                catch (ArgumentOutOfRangeException)
                {
                    LevelOffset = 0.0f;
                }

                // Offset 9 follows the LevelOffset float at 5 to 8; the filter bytes follow at 10
                // to 12.
                MedianFilterLevel = (US9000MedianFilterSize)data[dataPos + 9];

                try
                {
                    InputRejectionFilterSize = data[dataPos + 10];
                    InputRejectionFilterUpperSize = data[dataPos + 11];
                    InputRejectionFilterLowerSize = data[dataPos + 12];
                }
                catch (ArgumentOutOfRangeException)
                {
                    InputRejectionFilterSize = 16;
                    InputRejectionFilterUpperSize = 4;
                    InputRejectionFilterLowerSize = 4;
                }

                try
                {
                    NumberOfHolds = data[dataPos + 13];
                }
                catch (ArgumentOutOfRangeException)
                {
                    NumberOfHolds = 5;
                }

                try
                {
                    // ZeroLevelDistance spans 14 to 17, so SampleRate moves to 18, one lower than
                    // in version 0.
                    ZeroLevelDistance = BitConverter.ToSingle(data, dataPos + 14);
                }
                catch (ArgumentOutOfRangeException)
                {
                    ZeroLevelDistance = 12;
                }

                try
                {
                    SampleRate = data[dataPos + 18];
                }
                catch (ArgumentOutOfRangeException)
                {
                    SampleRate = 4;
                }

                try
                {
                    MinimumDistance = BitConverter.ToSingle(data, dataPos + 19);
                }
                catch (ArgumentOutOfRangeException)
                {
                    MinimumDistance = 5.25F;
                }

                try
                {
                    MaximumDistance = BitConverter.ToSingle(data, dataPos + 23);
                }
                catch (ArgumentOutOfRangeException)
                {
                    MaximumDistance = 156.0F;
                }

                // MaximumDistance ends at 26, leaving 27 for the gain profile and 28, the last
                // byte of ByteSize_V1, for transmit power.
                GainProfile = (US9000GainProfileType)data[dataPos + 27];

                try
                {
                    TransmitPower = data[dataPos + 28];
                }
                catch (ArgumentOutOfRangeException)
                {
                    TransmitPower = 10;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// LevelUnit is not written here, so any unit set on the object is lost when it is saved
        /// and reloaded as version 1.
        /// </summary>
        private bool SaveToBytes1(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V1)
            {
                return false;
            }

            try
            {
                // The same rule as in version 0: the sum of the upper and lower sizes must leave
                // at least one value inside InputRejectionFilterSize.
                if ((InputRejectionFilterSize - (InputRejectionFilterUpperSize + InputRejectionFilterLowerSize)) < 1)
                {
                    throw new InvalidOperationException("Invalid InputRejectionFilter settings");
                }

                // Writing begins only after both checks pass, so a false result from validation
                // leaves the buffer untouched.
                data[dataPos] = (byte)Sensor;
                Buffer.BlockCopy(BitConverter.GetBytes(Sediment), 0, data, dataPos + 1, sizeof(float));
                Buffer.BlockCopy(BitConverter.GetBytes(LevelOffset), 0, data, dataPos + 5, sizeof(float));
                data[dataPos + 9] = (byte)MedianFilterLevel;
                data[dataPos + 10] = InputRejectionFilterSize;
                data[dataPos + 11] = InputRejectionFilterUpperSize;
                data[dataPos + 12] = InputRejectionFilterLowerSize;
                data[dataPos + 13] = NumberOfHolds;
                Buffer.BlockCopy(BitConverter.GetBytes(ZeroLevelDistance), 0, data, dataPos + 14, sizeof(float));
                data[dataPos + 18] = SampleRate;
                Buffer.BlockCopy(BitConverter.GetBytes(MinimumDistance), 0, data, dataPos + 19, sizeof(float));
                // The four bytes go to 23 to 26; together with the two single bytes after them
                // this fills exactly 29 bytes from dataPos.
                Buffer.BlockCopy(BitConverter.GetBytes(MaximumDistance), 0, data, dataPos + 23, sizeof(float));
                data[dataPos + 27] = (byte)GainProfile;
                data[dataPos + 28] = TransmitPower;

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
