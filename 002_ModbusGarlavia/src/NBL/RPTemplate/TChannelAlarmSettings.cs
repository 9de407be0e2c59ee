/*
 * Holds one channel's alarm setup and converts it to and from a fixed 14-byte record. The setup is
 * an enable flag, a measurement source, a trigger kind and value, a deadband, a time period and a
 * set of alarm actions. The action set lives in a list and is packed into a 16-bit mask in which
 * bit n stands for the action whose enum value is n. LoadFromBytes and SaveToBytes choose a layout
 * by version byte, and only version 0 has one. Loading calls Clear first, so nothing from earlier
 * settings survives a load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Modbus.Garlavia.NBL.AlarmLog;

namespace Modbus.Garlavia.NBL.RPTemplate
{
    public class TChannelAlarmSettings
    {
        /// <summary>
        /// Layout: enabled (1) + source (1) + trigger (1) + trigger value float (4) + deadband
        /// float (4) + minutes (1) + action mask (2) = 14 bytes.
        /// </summary>
        public const ushort ByteSize_V0 = 14;

        public enum eTriggerType
        {
            /// <summary>
            /// Saved as the byte 0xFF and read back through sbyte, so -1 survives the round trip.
            /// </summary>
            Invalid = -1,
            LowLow  =  0,
            Low     =  1,
            High    =  2,
            HighHigh = 3,
            Rate    =  4
        }

        private readonly List<TAlarmLogRec.eAlarmAction> _alarmActions = new List<TAlarmLogRec.eAlarmAction>();

        public TChannelAlarmSettings()
        {
            Clear();
        }

        public bool Enabled { get; set; }
        public eLogChannel MeasurementSource { get; set; }
        public eTriggerType TriggerType { get; set; }
        public float TriggerValue { get; set; }
        public float Deadband { get; set; }
        public byte TimePeriodMinutes { get; set; }
        public IList<TAlarmLogRec.eAlarmAction> AlarmActions { get { return _alarmActions; } }

        // This is a bit field to enumerate the actions in the AlarmActions list above.
        // Bit 0 indicates the state of the first action in the enumeration, bit 1
        // indicates the second action in the enumeration, etc. This has to be changed
        // if actions are removed from the enumeration.
        public ushort AlarmActionFlags
        {
            // Example: actions with enum values 0 and 3 give 1 + 8 = 9; only values 0 to 15 can
            // have a bit in the ushort.
            get
            {
                ushort flags = 0;
                foreach (TAlarmLogRec.eAlarmAction action in AlarmActions)
                {
                    flags |= (ushort)(1 << (int)action);
                }
                return flags;
            }
            // Replaces the whole list, so the new order follows Enum.GetValues and not any earlier
            // order, and bits with no enum value are dropped.
            set
            {
                _alarmActions.Clear();
                foreach (int eValue in Enum.GetValues(typeof(TAlarmLogRec.eAlarmAction)))
                {
                    if (((ushort)(1 << eValue) & value) != 0)
                    {
                        _alarmActions.Add((TAlarmLogRec.eAlarmAction)eValue);
                    }
                }
            }
        }

        /// <summary>
        /// TriggerType Invalid marks an alarm that has not been configured.
        /// </summary>
        public void Clear()
        {
            Enabled = false;
            MeasurementSource = eLogChannel.Channel_0;
            TriggerType = eTriggerType.Invalid;
            TriggerValue = 0;
            Deadband = 1;
            TimePeriodMinutes = 60;
            _alarmActions.Clear();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Enabled: {0}\r\nMeasurementSource: {1}\r\nTriggerType: {2}", Enabled, MeasurementSource, TriggerType);
            sb.AppendFormat("\r\nTriggerValue: {0}\r\nDeadband: {1}\r\nTimePeriodMinutes: {2}", TriggerValue, Deadband, TimePeriodMinutes);
            sb.Append("\r\nActions:");
            foreach (TAlarmLogRec.eAlarmAction action in AlarmActions)
            {
                sb.AppendFormat("\r\n{0}", action);
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Returns the live list, so changes made through it change this object and skip the
        /// duplicate check in AddAlarmAction.
        /// </summary>
        public IList<TAlarmLogRec.eAlarmAction> GetAlarmActions()
        {
            return AlarmActions;
        }

        public bool AlarmActionExists(TAlarmLogRec.eAlarmAction action)
        {
            return AlarmActions.IndexOf(action) >= 0;
        }

        public void ClearAlarmActions()
        {
            _alarmActions.Clear();
        }
 
        /// <summary>
        /// Skips duplicates so each action appears once and matches one bit.
        /// </summary>
        public void AddAlarmAction(TAlarmLogRec.eAlarmAction action)
        {
            if (AlarmActions.IndexOf(action) < 0)
            {
                _alarmActions.Add(action);
            }
        }
 
        /// <summary>
        /// Removes the first match and does nothing if the action is absent.
        /// </summary>
        public void RemoveAlarmAction(TAlarmLogRec.eAlarmAction action)
        {
            _alarmActions.Remove(action);
        }

        /// <summary>
        /// Any version other than 0 returns false and leaves the object untouched.
        /// </summary>
        internal bool LoadFromBytes(byte[] data, ushort dataPos, byte version)
        {
            return (version == 0 ? LoadFromBytes_V0(data, dataPos) : false);
        }

        internal bool SaveToBytes(byte[] data, ushort dataPos, byte version)
        {
            return (version == 0 ? SaveToBytes_V0(data, dataPos) : false);
        }

        private bool LoadFromBytes_V0(byte[] data, ushort dataPos)
        {
            Clear();

            // The sum is done as int, so it cannot wrap; for a 20-byte buffer, dataPos 6 passes
            // (20 >= 20) and dataPos 7 fails.
            if (data.Length < dataPos + ByteSize_V0) return false;
            try
            {
                Enabled = data[dataPos + 0] != 0;
                MeasurementSource = (eLogChannel)data[dataPos + 1];
                // Byte values outside the named members still become enum values without an error.
                TriggerType = (eTriggerType)(sbyte)data[dataPos + 2];
                // BitConverter reads in host byte order, the same order SaveToBytes writes.
                TriggerValue = BitConverter.ToSingle(data, dataPos + 3);
                Deadband = BitConverter.ToSingle(data, dataPos + 7);
                TimePeriodMinutes = data[dataPos + 11];
                
                ushort actionFlags = BitConverter.ToUInt16(data, dataPos + 12);
                // Same decoding as the AlarmActionFlags setter, but it adds to the list that Clear
                // has just emptied.
                foreach (int eValue in Enum.GetValues(typeof(TAlarmLogRec.eAlarmAction)))
                {
                    if (((ushort)(1 << eValue) & actionFlags) != 0)
                    {
                        _alarmActions.Add((TAlarmLogRec.eAlarmAction) eValue);
                    }
                }

                return true;
            }
            catch
            {
                // Any exception gives false, and fields already read keep their new values.
                return false;
            }
        }

        private bool SaveToBytes_V0(byte[] data, ushort dataPos)
        {
            if (data.Length < dataPos + ByteSize_V0) return false;
            try
            {
                data[dataPos + 0] = Enabled ? (byte)1 : (byte)0;
                data[dataPos + 1] = (byte)MeasurementSource;
                // Invalid (-1) is stored as 0xFF.
                data[dataPos + 2] = (byte)TriggerType;
                Buffer.BlockCopy(BitConverter.GetBytes(TriggerValue), 0, data, dataPos + 3, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(Deadband), 0, data, dataPos + 7, 4);
                data[dataPos + 11] = TimePeriodMinutes;

                // Same mask as the AlarmActionFlags getter.
                ushort actionFlags = 0;
                foreach (TAlarmLogRec.eAlarmAction action in AlarmActions)
                {
                    actionFlags |= (ushort)(1 << (int)action);
                }
                // Writes the two mask bytes in host order, to match BitConverter.ToUInt16 on load.
                Buffer.BlockCopy(BitConverter.GetBytes(actionFlags), 0, data, dataPos + 12, 2);

                return true;
            }
            catch
            {
                return false;
            }
        }
    } // TChannelAlarmSettings
} // namespace Modbus.Garlavia.NBL.RPTemplate
