/*
 * Holds one sample log entry (timestamp, sample number, status flag, bottle number, CRC and result
 * text ID) and can write it back out as a 16-byte version 1 record. Records compare, sort, test
 * equal and hash only by their seconds-since-Y2K value, so two samples logged in the same second
 * count as equal. Result text is looked up in the owning log's ResultStrings list.
 */
using System;


/*
/// ***************************
/// Legacy MELMEDOR Y2K time construction
/// ***************************
/// The seconds field in the sample log contains the time in seconds since 
/// 00:00:00 hrs, 1 January 2000.
*/

namespace Modbus.Garlavia.FS950.SampleLog
{
    public class SampleLogRecord : ISampleLogRecord, IComparable, IComparable<SampleLogRecord>
    {
        #region ---------- constructors ----------

        internal SampleLogRecord(SampleLog owner, uint secondsSinceY2K, uint sampleNumber, 
                                   byte sampleStatus, ushort bottleNumber, ushort crc, byte resultTextId)
        {
            ResultTextId = resultTextId;
            Owner = owner;
            SecondsSinceY2K = secondsSinceY2K;
            // RecordTime is derived once here; with private setters it always matches
            // SecondsSinceY2K.
            RecordTime = Y2KTime.TimeFromSeconds(secondsSinceY2K);
            SampleNumber = sampleNumber;
            // Only a raw byte of exactly 0x01 becomes true; any other value, such as 0x02, reads
            // as false and is written back as 0x00.
            SampleStatus = (sampleStatus == 0x01);
            BottleNumber = bottleNumber;
            Crc = crc;
        }

        #endregion

        #region ---------- properties ----------

        internal SampleLog Owner { get; private set; }
        public UInt32 SecondsSinceY2K { get; private set; }
        public DateTime RecordTime { get; private set; }
        public UInt16 Crc { get; private set; }
        public uint SampleNumber { get; private set; }
        public bool SampleStatus { get; private set; }
        public UInt16 BottleNumber { get; private set; }
        public byte ResultTextId { get; private set; }

        #endregion

        #region ---------- methods ----------

        /// <summary>
        /// With no owner, or an ID at or past the end of ResultStrings, the ID itself comes back as
        /// decimal text: ID 7 with five strings returns "7".
        /// </summary>
        public string GetSampleResultText()
        {
            try
            {
                if (Owner == null)
                {
                    return ResultTextId.ToString("D");
                }
                return ResultTextId >= Owner.ResultStrings.Count ? ResultTextId.ToString("D") : Owner.ResultStrings[ResultTextId];
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("SampleLogRecord.GetSampleResultText() failed.", ex);
            }
        }

        #endregion

        #region ------------- internals -------------

        /// <summary>
        /// Only the version 1 layout exists; any other version throws.
        /// </summary>
        internal byte[] GetBytes(Byte version)
        {
            if (version == 1) return GetBytesVersion1();

            throw new InvalidOperationException(
                String.Format("Sample log version '{0}' is not supported.", version));
        }

        private byte[] GetBytesVersion1()
        {
            // The layout is bytes 0-1 sync, 2-5 seconds, 6-9 sample number, 10 status, 11 text ID,
            // 12 bottle number (low byte only, so 300 is written as 44), 13 zero and 14-15 CRC;
            // BitConverter writes in the machine's byte order.
            byte[] bytes = new byte[16];
            
            // sync bytes
            Array.Copy(BitConverter.GetBytes((UInt16)0xAAAA), 0, bytes, 0, 2);

            // seconds since Y2K
            Array.Copy(BitConverter.GetBytes(SecondsSinceY2K), 0, bytes, 2, 4);

            // sample number
            Array.Copy(BitConverter.GetBytes(this.SampleNumber), 0, bytes, 6, 4);

            // sample status
            bytes[10] = (byte)(this.SampleStatus ? 0x01 : 0x00);

            // result text string ID
            bytes[11] = this.ResultTextId;

            // result array index
            bytes[12] = (byte)this.BottleNumber;

            // always zero
            bytes[13] = 0x00;

            // calculate CRC
            ushort crc = Utility.ReverseBytes(
                ModbusChecksum.CalculateCrc(bytes, 0, 14));

            // write it out in reverse order (bytes have already been reversed
            // using ReverseBytes above)
            Array.Copy(BitConverter.GetBytes(crc), 0, bytes, 14, 2);

            // The CRC covers bytes 0 to 13 and is computed afresh, so the Crc value given to the
            // constructor is not used in the output.
            return bytes;
        }

        #endregion

        /// <summary>
        /// A null argument returns 1, meaning this record sorts after null; any non-record argument
        /// throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            SampleLogRecord other = obj as SampleLogRecord;
            if ((object)other == null) throw new ArgumentException("A SampleLogRecord object is required for comparison.", "obj");
            return this.CompareTo(other);
        }

        /// <summary>
        /// Only SecondsSinceY2K decides the order; the sample number and all other fields are
        /// ignored.
        /// </summary>
        public int CompareTo(SampleLogRecord other)
        {
            if ((object)other == null) return 1;

            if (this.SecondsSinceY2K > other.SecondsSinceY2K)
                return 1;
            if (this.SecondsSinceY2K < other.SecondsSinceY2K)
                return -1;
            return 0;
        }

        /// <summary>
        /// The same reference, including two nulls, gives 0; Compare(null, record) returns 1.
        /// </summary>
        public static int Compare(SampleLogRecord first, SampleLogRecord second)
        {
            if ((object)first == (object)second) return 0;
            if ((object)first == null) return 1;
            return first.CompareTo(second);
        }

        /// <summary>
        /// True whenever the timestamps match, even if the other fields differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            SampleLogRecord re = obj as SampleLogRecord;
            if ((object)re == null) return false;
            return (this.CompareTo(re) == 0);
        }

        public override int GetHashCode()
        {
            // Hashes the same field Equals uses; values above int.MaxValue wrap, so 0x80000000
            // becomes int.MinValue.
            return unchecked((int)this.SecondsSinceY2K);
        }

        public static bool operator == (SampleLogRecord first, SampleLogRecord second)
        {
            // A null left side equals only null; otherwise Equals decides, and it returns false
            // for a null right side.
            return ((object)first == null) ? ((object)second == null) : first.Equals(second);
        }

        public static bool operator != (SampleLogRecord first, SampleLogRecord second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Both &lt; and &gt; go through Compare, so a null on the left is never less than a
        /// record.
        /// </summary>
        public static bool operator < (SampleLogRecord first, SampleLogRecord second)
        {
            return (SampleLogRecord.Compare(first, second) < 0);
        }

        public static bool operator > (SampleLogRecord first, SampleLogRecord second)
        {
            return (SampleLogRecord.Compare(first, second) > 0);
        }
    }
}
