/*
 * A data-log record holds a timestamp, a channel index, a data type and a float value, and can be
 * used through both the AS950 and FS950 record interfaces. The timestamp is stored twice, as
 * seconds since Y2K and as a DateTime, and each timestamp setter writes both values so they stay
 * in step. Ordering, equality, hashing and the comparison operators look only at the seconds
 * value, so two records from the same second are equal whatever their channel, type or value.
 */
using System;

namespace Modbus.Garlavia.AS950.DataLog
{
    public class DataRecord : IDataRecord, FS950.DataLog.IDataRecord, IComparable, IComparable<DataRecord>
    {
        #region Constructors

        public DataRecord()
        {
            // Assigning through RecordTime sets both timestamp fields; the record starts with
            // channel -1 and the Invalid type.
            RecordTime = Y2KTime.Y2K;
            LogChannelIndex = -1;
            RecordDataType = DataType.Invalid;
            DataValue = 0.0f;
        }

        public DataRecord(UInt32 secondsSinceY2K, sbyte logChannelIndex, DataType recordDataType, float dataValue)
        {
            SecondsSinceY2K = secondsSinceY2K;
            LogChannelIndex = logChannelIndex;
            RecordDataType = recordDataType;
            DataValue = dataValue;
        }

        public DataRecord(DateTime recordTime, sbyte logChannelIndex, DataType recordDataType, float dataValue)
        {
            RecordTime = recordTime;
            LogChannelIndex = logChannelIndex;
            RecordDataType = recordDataType;
            DataValue = dataValue;
        }

        /// <summary>
        /// The FS950 type is cast to the AS950 enum by its numeric value, so the two enums' values
        /// must line up.
        /// </summary>
        public DataRecord(DateTime recordTime, sbyte logChannelIndex, FS950.DataLog.DataType recordDataType, float dataValue)
            : this(recordTime, logChannelIndex, (DataType)recordDataType, dataValue)
        {
        }

        #endregion Constructors

        #region Properties

        public UInt32 SecondsSinceY2K
        {
            get
            {
                return _secondsSinceY2K;
            }
            set
            {
                _secondsSinceY2K = value;
                // The DateTime is rebuilt from the seconds, so RecordTime reads back the same
                // instant.
                _recordTime = Y2KTime.TimeFromSeconds(_secondsSinceY2K);
            }
        }

        public DateTime RecordTime
        {
            get
            {
                return _recordTime;
            }
            set
            {
                // The seconds are computed before either field is written, so if the conversion
                // throws, both fields keep their old values.
                uint seconds = Y2KTime.SecondsFromTime(value);
                _recordTime = value;
                _secondsSinceY2K = seconds;
            }
        }

        public sbyte LogChannelIndex { get; set; }

        public DataType RecordDataType { get; set; }

        /// <summary>
        /// This explicit implementation serves FS950 callers and casts numerically in both
        /// directions over the same stored value.
        /// </summary>
        FS950.DataLog.DataType FS950.DataLog.IDataRecord.RecordDataType
        {
            get { return (FS950.DataLog.DataType)RecordDataType; }
            set { RecordDataType = (DataType)value; }
        }

        public float DataValue { get; set; }

        #endregion Properties

        #region IComparable, IComparable<DataRecord> Implementation

        public int CompareTo(object obj)
        {
            // A null argument sorts before any record.
            if (obj == null)
            {
                return 1;
            }

            var record = obj as DataRecord;
            if (record == null)
            {
                throw new ArgumentException("A DataRecord object is required for comparison.", "obj");
            }

            return CompareTo(record);
        }

        public int CompareTo(DataRecord other)
        {
            if ((object)other == null)
            {
                return 1;
            }

            // Only the seconds are compared: a record at 100 against one at 250 returns -1.
            if (SecondsSinceY2K > other.SecondsSinceY2K)
            {
                return 1;
            }
            if (SecondsSinceY2K < other.SecondsSinceY2K)
            {
                return -1;
            }
            return 0;
        }

        public static int Compare(DataRecord first, DataRecord second)
        {
            // The same reference or two nulls give 0, and a null first argument gives -1.
            // Otherwise the call goes to CompareTo, where a null second argument gives 1.
            if ((object)first == (object)second)
            {
                return 0;
            }
            if ((object)first == null)
            {
                return -1;
            }
            return first.CompareTo(second);
        }

        public override bool Equals(object obj)
        {
            var other = obj as DataRecord;
            if ((object)other == null)
            {
                return false;
            }
            else
            {
                // Equality follows CompareTo, so it depends on the timestamp alone.
                return CompareTo(other) == 0;
            }
        }

        public override int GetHashCode()
        {
            // Equal seconds give equal hashes, which keeps hashing consistent with Equals.
            return (int)SecondsSinceY2K;
        }

        public static bool operator ==(DataRecord first, DataRecord second)
        {
            // Two nulls are equal, and a null on only one side is unequal.
            return (object)first != null ? first.Equals(second) : (object)second == null;
        }

        public static bool operator !=(DataRecord first, DataRecord second)
        {
            return !(first == second);
        }

        public static bool operator <(DataRecord first, DataRecord second)
        {
            // These operators go through Compare, so a null left operand does not throw.
            return DataRecord.Compare(first, second) < 0;
        }

        public static bool operator >(DataRecord first, DataRecord second)
        {
            return DataRecord.Compare(first, second) > 0;
        }

        #endregion

        #region Private data members

        private UInt32 _secondsSinceY2K;

        private DateTime _recordTime;

        #endregion Private data members
    }
}
