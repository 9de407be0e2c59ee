/*
 * Holds one sample log entry. The constructor turns raw field values into typed properties, and
 * GetSampleResultText looks up the result id in the owning log's string table. GetBytes writes the
 * record back out as a 16-byte version-1 block that ends in a CRC. Ordering, equality and the hash
 * code all use only the timestamp seconds, so records with the same second count as equal even
 * when their other fields differ.
 */
using System;
using System.Linq;
using System.Text;

namespace Modbus.Garlavia.AS950.SampleLog
{
    public class SampleLogRecord :  ISampleLogRecord, IComparable, IComparable<SampleLogRecord>
    {
        internal SampleLogRecord(SampleLog owner, uint secondsSinceY2K, ushort sampleNumber, byte sampleStatus,
            ushort bottleNumber, ushort volumeMl, byte customProgram, ushort crc, byte resultTextId)
        {
            ResultTextId = resultTextId;
            Owner = owner;
            SecondsSinceY2K = secondsSinceY2K;
            RecordTime = Y2KTime.TimeFromSeconds(secondsSinceY2K);
            SampleNumber = sampleNumber;
            // Only a status byte of exactly 1 becomes true; 0, 2 or any other value becomes false.
            SampleStatus = sampleStatus == 1;
            BottleNumber = bottleNumber;
            VolumeMl = volumeMl;
            // Program bytes other than 0 and 1 throw here, so no record is built with an unknown
            // program.
            CustomProgram = SetCustomProgram(customProgram);
            Crc = crc;
        }

        private CustomProgramEnum SetCustomProgram(byte customProgram)
        {
            switch (customProgram)
            {
                case 0:
                    return CustomProgramEnum.CustomProgramA;
                case 1:
                    return CustomProgramEnum.CustomProgramB;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("customProgram", (int)customProgram,
                            typeof(CustomProgramEnum));

            }
        }


        internal SampleLog Owner { get; private set; }
        public uint SecondsSinceY2K { get; private set; }
        public DateTime RecordTime { get; private set; }
        public CustomProgramEnum CustomProgram { get; private set; }
        public ushort Crc { get; private set; }
        public ushort SampleNumber { get; private set; }
        public bool SampleStatus { get; private set; }
        public ushort BottleNumber { get; private set; }
        public ushort VolumeMl { get; private set; }
        public byte ResultTextId { get; private set; }
        public string GetSampleResultText()
        {
            try
            {
                // With no owning log there is no string table, so the id is returned as decimal
                // text, e.g. id 7 gives "7".
                if (Owner == null)
                    return ResultTextId.ToString("D");

                string result;
                // Ids past the end of the owner's table get the same decimal fallback instead of
                // an out-of-range index; with 5 strings, id 5 yields "5".
                if (ResultTextId >= Owner.ResultStrings.Count)
                    result = ResultTextId.ToString("D");
                else
                    result = Owner.ResultStrings[ResultTextId];
                return result;
            }
            catch (Exception e)
            {
                // Any failure, such as reading the owner's strings, is wrapped so callers see one
                // exception type.
                throw new InvalidOperationException("SampleLogRecord.GetSampleResultText() failed.", e);
            }
        }

        #region "parsing data"

        // creates the required format of info to store in the log file.
        internal byte[] GetBytes(byte version)
        {
            // Only version 1 has a layout; any other version throws.
            if (version == 1)
                return GetBytesVersion1();
            else
                throw new InvalidOperationException(string.Format("Sample log version '{0}' is not supported.", version));
        }

        private byte[] GetBytesVersion1()
        {
            // Layout: 2-byte marker at 0, seconds at 2 (4 bytes), program at 6, sample number at
            // 7, status at 9, result id at 10, bottle at 11, volume at 12, CRC at 14. Multi-byte
            // values use BitConverter's machine byte order.
            var buffer = new byte[16];

            Array.Copy(BitConverter.GetBytes((ushort)0xAAAA), 0, buffer, 0, 2);
            Array.Copy(BitConverter.GetBytes(SecondsSinceY2K), 0, buffer, 2, 4);
            buffer[6] = (byte)CustomProgram;
            Array.Copy(BitConverter.GetBytes(SampleNumber), 0, buffer, 7, 2);
            buffer[9] = (byte)(SampleStatus ? 1 : 0);
            buffer[10] = ResultTextId;
            // Only the low byte of the bottle number is kept, so 300 is stored as 44.
            buffer[11] = (byte)BottleNumber;
            Array.Copy(BitConverter.GetBytes(VolumeMl), 0, buffer, 12, 2);

            // CRC is byte reversed while in the record. It must be in order to recalculate the CRC.
            Array.Copy(BitConverter.GetBytes(Utility.ReverseBytes(ModbusChecksum.CalculateCrc(buffer, 0, 14))), 0, buffer, 14, 2);
            // The CRC is computed over bytes 0 to 13, so it changes with every field written above
            // it.
            return buffer;
        }

        #endregion
        #region "Implementation of IComparable"
        public int CompareTo(object obj)
        {
            // A null argument sorts before this record.
            if (obj == null)
                return 1;

            var logRecord = obj as SampleLogRecord;
            // Objects of any other type throw instead of getting an order.
            if (logRecord == null)
                throw new ArgumentException("A SampleLogRecord object is required for comparison.", "obj");

            return CompareTo(logRecord);
        }

        public int CompareTo(SampleLogRecord other)
        {
            if (ReferenceEquals(other, null))
                return 1;

            // Order uses the timestamp seconds alone: 100 against 250 gives -1, and equal seconds
            // give 0 whatever the other fields hold.
            if (SecondsSinceY2K > other.SecondsSinceY2K)
                return 1;

            if (SecondsSinceY2K < other.SecondsSinceY2K)
                return -1;

            return 0;
        }

        public static int Compare(SampleLogRecord first, SampleLogRecord second)
        {
            if (ReferenceEquals(first, second))
                return 0;

            // Two nulls are already caught by the reference check and give 0; a null first
            // argument with a non-null second returns 1.
            if (ReferenceEquals(first, null))
                return 1;

            return first.CompareTo(second);
        }

        public override bool Equals(object obj)
        {
            var other = obj as SampleLogRecord;
            if (ReferenceEquals(other, null))
                return false;

            // Equality reuses the ordering, so two records with the same seconds are equal.
            return CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            // Hashes the same seconds value that equality compares, so equal records share a hash
            // code.
            return (int)SecondsSinceY2K;
        }

        // operators
        public static bool operator ==(SampleLogRecord first, SampleLogRecord second)
        {
            // Null equals only null; otherwise the check defers to Equals.
            return !ReferenceEquals(first, null) ? first.Equals(second) : (object.ReferenceEquals(second, null));
        }
        public static bool operator !=(SampleLogRecord first, SampleLogRecord second)
        {
            return !(first == second);
        }
        public static bool operator <(SampleLogRecord first, SampleLogRecord second)
        {
            // The < and > operators go through the static Compare, so null operands do not throw.
            return Compare(first, second) < 0;
        }
        public static bool operator >(SampleLogRecord first, SampleLogRecord second)
        {
            return Compare(first, second) > 0;
        }
        #endregion
    }
}
