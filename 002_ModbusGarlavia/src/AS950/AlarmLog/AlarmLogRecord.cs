/*
 * Models one alarm log entry: the time in seconds since the Y2K epoch, alarm type, index, status,
 * a data value and a string index. The matching alarm configuration and channel details are looked
 * up lazily from the owning log's program settings, and a failed lookup gives null rather than an
 * exception. Records serialize to a fixed 16-byte version 1 layout ending in a Modbus CRC.
 * Ordering, equality and hashing use only the time, then the type, then the index.
 */
#region

using System;
using Modbus.Garlavia.AS950.Enumerations;
using Modbus.Garlavia.AS950.ProgramSettings;

#endregion

namespace Modbus.Garlavia.AS950.AlarmLog
{
    public class AlarmLogRecord : IAlarmLogRecord, IComparable, IComparable<AlarmLogRecord>
    {
        #region Fields

        /// <summary>
        /// Holds either a system alarm entry or a channel alarm entry, chosen by AlarmType in
        /// Initialize.
        /// </summary>
        private object _alarmConfiguration;
        private ChannelInformation _channelInfo;
        /// <summary>
        /// Byte length of a version 1 record: 14 data bytes plus a 2-byte CRC.
        /// </summary>
        private const int Version1RecordSize = 16;

        #endregion

        #region Constructors

        internal AlarmLogRecord(AlarmLog owner, uint secondsSinceY2K, AlarmType alarmType, byte alarmIndex,
                                AlarmStatusType alarmStatus, float alarmDataValue, byte alarmStringIndex, ushort crc)
        {
            Owner = owner;
            SecondsSinceY2K = secondsSinceY2K;
            // RecordTime is derived once here, so it stays consistent with SecondsSinceY2K because
            // that property has a private setter.
            RecordTime = Y2KTime.TimeFromSeconds(secondsSinceY2K);
            AlarmType = alarmType;
            AlarmIndex = alarmIndex;
            AlarmStringIndex = alarmStringIndex;
            AlarmStatus = alarmStatus;
            AlarmDataValue = alarmDataValue;
            Crc = crc;
        }

        #endregion

        #region Properties/Indexers

        internal AlarmLog Owner { get; private set; }

        public uint SecondsSinceY2K { get; private set; }

        public DateTime RecordTime { get; private set; }

        public AlarmType AlarmType { get; private set; }

        public byte AlarmIndex { get; private set; }

        public AlarmStatusType AlarmStatus { get; private set; }

        public float AlarmDataValue { get; private set; }

        /// <summary>
        /// The only public setter; GetBytesVersion1 reads it when it builds the record, so a new
        /// value changes both the bytes and the CRC.
        /// </summary>
        public byte AlarmStringIndex { get; set; }

        public ushort Crc { get; private set; }

        #endregion

        #region Methods

        public object GetAlarmConfiguration()
        {
            // A null result is not cached, so when the lookup fails each later call runs
            // Initialize again.
            if (_alarmConfiguration == null)
            {
                Initialize();
            }

            return _alarmConfiguration;
        }

        public IChannelInformation GetChannelInfo()
        {
            // For non-channel alarms this field stays null, so every call runs Initialize again,
            // which also rebuilds _alarmConfiguration.
            if (_channelInfo == null)
            {
                Initialize();
            }

            return _channelInfo;
        }

        private void Initialize()
        {
            // Both caches are cleared first, so an early return leaves both of them null.
            _alarmConfiguration = null;
            _channelInfo = null;

            if (Owner == null)
            {
                return;
            }

            var programSettings = Owner.ProgramSettings;
            if (programSettings == null)
            {
                return;
            }

            try
            {
                // Type value 0 selects the system alarm table; any other type indexes the channel
                // alarm table.
                if ((byte)AlarmType == 0)
                {
                    _alarmConfiguration = programSettings.SystemAlarms[AlarmIndex];
                }
                else
                {
                    _alarmConfiguration = programSettings.ChannelAlarms[AlarmIndex];
                }
            }
            catch
            {
                _alarmConfiguration = null;
            }

            var channelAlarm = _alarmConfiguration as IChannelAlarm;
            // Channel details are built only for Channel records whose configuration implements
            // IChannelAlarm.
            if (AlarmType != AlarmType.Channel || channelAlarm == null)
            {
                return;
            }

            try
            {
                _channelInfo = new ChannelInformation(programSettings, (byte)channelAlarm.AlarmSource);
            }
            catch
            {
                _channelInfo = null;
            }
        }

        /// <summary>
        /// Gets the alarm text for the current instance.
        /// </summary>
        public string GetAlarmText()
        {
            try
            {
                // Channel alarms and records without an owner give the index as a decimal string,
                // e.g. 7 gives "7".
                if (Owner == null || AlarmType == AlarmType.Channel)
                {
                    return AlarmStringIndex.ToString("D");
                }
                else
                {
                    // An index past the end of Owner.AlarmStrings falls back to the same numeric
                    // text.
                    return AlarmStringIndex >= Owner.AlarmStrings.Count ? AlarmStringIndex.ToString("D") : Owner.AlarmStrings[AlarmStringIndex];
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("AlarmLogRecord.GetAlarmText() failed.", e);
            }
        }

        internal byte[] GetBytes(byte version)
        {
            // Version 1 is the only supported layout; any other version throws.
            if (version == 1)
            {
                return GetBytesVersion1();
            }
            else
            {
                throw new InvalidOperationException(string.Format("Alarm log version '{0}' is not supported.", version));
            }
        }

        private byte[] GetBytesVersion1()
        {
            var b = new byte[Version1RecordSize];

            // Layout: bytes 0-1 hold the fixed value 0xAAAA, 2-5 the seconds, 6 the type, 7 the
            // index, 8 the status, 9-12 the float value and 13 the string index.
            Array.Copy(BitConverter.GetBytes((UInt16)0xAAAA), 0, b, 0, 2);
            Array.Copy(BitConverter.GetBytes(SecondsSinceY2K), 0, b, 2, 4);
            b[6] = (byte)AlarmType;
            b[7] = AlarmIndex;
            b[8] = (byte)AlarmStatus;
            Array.Copy(BitConverter.GetBytes(AlarmDataValue), 0, b, 9, 4);
            b[13] = AlarmStringIndex;
            // The CRC covers bytes 0-13 and is computed from the current fields, not taken from
            // the Crc property. It passes through Utility.ReverseBytes before it is written to
            // bytes 14-15.
            Array.Copy(BitConverter.GetBytes(Utility.ReverseBytes(ModbusChecksum.CalculateCrc(b, 0, 14))), 0, b, 14, 2);

            return b;
        }

        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // null is less than any object
                return 1;
            }

            var o = obj as AlarmLogRecord;
            if (o == null)
            {
                // Comparison with any other type throws rather than returning an order.
                throw new ArgumentException("An AlarmLogRecord object is required for comparison.", "obj");
            }

            return CompareTo(o);
        }

        public int CompareTo(AlarmLogRecord other)
        {
            if ((object)other == null)
            {
                // null is less than any object
                return 1;
            }

            // Records order by time first; status, data value, string index and CRC are ignored.
            // Example: two records with the same time and type but indexes 2 and 5 give -1.
            if (SecondsSinceY2K > other.SecondsSinceY2K)
            {
                return 1;
            }

            if (SecondsSinceY2K < other.SecondsSinceY2K)
            {
                return -1;
            }

            if ((byte) AlarmType > (byte) other.AlarmType)
            {
                return 1;
            }

            if ((byte) AlarmType < (byte) other.AlarmType)
            {
                return -1;
            }

            if (AlarmIndex > other.AlarmIndex)
            {
                return 1;
            }

            if (AlarmIndex < other.AlarmIndex)
            {
                return -1;
            }


            return 0;
        }

        public static int Compare(AlarmLogRecord first, AlarmLogRecord second)
        {
            switch ((object)first == (object)second)
            {
                case true:
                    // either both are null or both reference the same object
                    return 0;
                default:
                    // A null first argument against a non-null second returns 1, so null sorts
                    // after records here.
                    return (object)first == null ? 1 : first.CompareTo(second);
            }
        }

        public override bool Equals(object obj)
        {
            var o = obj as AlarmLogRecord;
            // Equality follows CompareTo, so two records with the same time, type and index are
            // equal even when their status or value differ.
            return (object)o != null && CompareTo(o) == 0;
        }

        public override int GetHashCode()
        {
            // Records that are equal share SecondsSinceY2K, so the hash agrees with Equals.
            return (int)SecondsSinceY2K;
        }

        public static bool operator ==(AlarmLogRecord first, AlarmLogRecord second)
        {
            // Null-safe: two nulls are equal, and exactly one null is unequal.
            return (object)first != null ? first.Equals(second) : (object)second == null;
        }

        public static bool operator !=(AlarmLogRecord first, AlarmLogRecord second)
        {
            return !(first == second);
        }

        public static bool operator <(AlarmLogRecord first, AlarmLogRecord second)
        {
            // Goes through Compare, so a null left operand counts as greater than any record.
            return Compare(first, second) < 0;
        }

        public static bool operator >(AlarmLogRecord first, AlarmLogRecord second)
        {
            return Compare(first, second) > 0;
        }

        #endregion
    }
}
