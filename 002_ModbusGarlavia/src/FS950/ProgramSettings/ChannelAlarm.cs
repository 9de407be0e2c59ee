/*
 * Holds one channel alarm definition and converts it to and from a fixed 16-byte block inside a
 * larger program byte buffer. Each property setter stores its value and then raises OnDataChanged
 * with the property's name. Clear and LoadFromBytes set the fields directly, then raise a single
 * event with an empty name. Template versions 1 to 3 share the Version1 layout, and any other
 * version throws ArgumentOutOfRangeException.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class ChannelAlarm : IChannelAlarm
    {
        private LogChannelSourceType _alarmSource;
        private ChannelAlarmTriggerType _alarmTriggerType;
        private float _alarmTriggerValue;
        private float _alarmDeadbandValue;
        private ushort _alarmRateOfChangeMinutes;
        private AlarmActionType _alarmActionType;

        /// <summary>
        /// Defaults are set without an event, since nothing can be subscribed yet.
        /// </summary>
        public ChannelAlarm()
        {
            Clear(false);
        }

        public LogChannelSourceType AlarmSource
        {
            get { return _alarmSource; }
            set
            {
                _alarmSource = value;
                DoDataChanged("AlarmSource");
            }
        }

        public ChannelAlarmTriggerType AlarmTriggerType
        {
            get { return _alarmTriggerType; }
            set
            {
                _alarmTriggerType = value;
                DoDataChanged("AlarmTriggerType");
            }
        }

        public float AlarmTriggerValue
        {
            get { return _alarmTriggerValue; }
            set
            {
                _alarmTriggerValue = value;
                DoDataChanged("AlarmTriggerValue");
            }
        }

        public float AlarmDeadbandValue
        {
            get { return _alarmDeadbandValue; }
            set
            {
                _alarmDeadbandValue = value;
                DoDataChanged("AlarmDeadbandValue");
            }
        }

        public ushort AlarmRateOfChangeMinutes
        {
            get { return _alarmRateOfChangeMinutes; }
            set
            {
                _alarmRateOfChangeMinutes = value;
                DoDataChanged("AlarmRateOfChangeMinutes");
            }
        }

        public AlarmActionType AlarmActionType
        {
            get { return _alarmActionType; }
            set
            {
                _alarmActionType = value;
                DoDataChanged("AlarmActionType");
            }
        }

        /// <summary>
        /// Setters raise this even if the value is unchanged.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
            {
                OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Defaults to an unassigned source, LowLow trigger at 0, deadband 1.0, a 60-minute
        /// rate-of-change window and LogOnly action.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _alarmSource = LogChannelSourceType.NotAssigned;
            _alarmTriggerType = ChannelAlarmTriggerType.LowLow;
            _alarmTriggerValue = 0.0f;
            _alarmDeadbandValue = 1.0f;
            _alarmRateOfChangeMinutes = 60;
            _alarmActionType = AlarmActionType.LogOnly;

            if (callDataChangedEvent)
            {
                DoDataChanged("");
            }
        }

        /// <summary>
        /// Clears first, then reads the block. If it throws partway through, the fields stay partly
        /// loaded and no event is raised.
        /// </summary>
        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            Clear(false);

            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    LoadFromBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }

            // One empty-named event covers the whole reload.
            DoDataChanged("");
        }

        /// <summary>
        /// Only writes into the buffer and leaves the object's state and events untouched.
        /// </summary>
        internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    SaveToBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
        }

        /// <summary>
        /// The layout starts at dataPos: source at 0, trigger type at 1, trigger value at 2–5,
        /// deadband at 6–9, minutes at 10–11 and action at 12–15. For example, with dataPos 40 the
        /// action is read from bytes 52–55.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            // Enum casts from a byte do not validate, so an undefined byte value is kept as an
            // unnamed enum value.
            _alarmSource = (LogChannelSourceType)data[0 + dataPos];
            _alarmTriggerType = (ChannelAlarmTriggerType)data[1 + dataPos];
            _alarmTriggerValue = BitConverter.ToSingle(data, 2 + dataPos);
            _alarmDeadbandValue = BitConverter.ToSingle(data, 6 + dataPos);
            _alarmRateOfChangeMinutes = BitConverter.ToUInt16(data, 10 + dataPos);
            // Unlike the other enums, the action is stored in four bytes as a UInt32, following
            // machine endianness.
            _alarmActionType = (AlarmActionType)BitConverter.ToUInt32(data, 12 + dataPos);
        }

        /// <summary>
        /// Checks the buffer's total length only, not dataPos, before writing.
        /// </summary>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            data[0 + dataPos] = (byte)_alarmSource;
            data[1 + dataPos] = (byte)_alarmTriggerType;
            Array.Copy(BitConverter.GetBytes(_alarmTriggerValue), 0, data, 2 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_alarmDeadbandValue), 0, data, 6 + dataPos, 4);
            // A ushort gives exactly two bytes, which fill offsets 10–11 before the action at 12.
            Array.Copy(BitConverter.GetBytes(_alarmRateOfChangeMinutes), 0, data, 10 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((uint)_alarmActionType), 0, data, 12 + dataPos, 4);
        }
    }
}
