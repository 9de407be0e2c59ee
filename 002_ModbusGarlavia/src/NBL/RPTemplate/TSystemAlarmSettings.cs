/*
 * Keeps two duplicate-free lists, the alarm types the unit recognizes and the alarm actions to
 * take, and packs them into a 6-byte bit-mask block for the device. Bytes 0 to 3 hold a 32-bit
 * mask with bit n set for each alarm type of value n, and bytes 4 and 5 hold a 16-bit mask built
 * the same way from action values. Loading clears both lists first and rebuilds them in enum
 * order, so the order in which callers added items does not survive a save and load. Only layout
 * version 0 is handled; other versions return false.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Modbus.Garlavia.NBL.AlarmLog;

namespace Modbus.Garlavia.NBL.RPTemplate
{
    /// <summary>
    /// TSystemAlarmSettings - Alarm settings class for NBL devices
    /// </summary>
    public class TSystemAlarmSettings
    {
        #region Implementation

        public enum eAlarmType
        {
            /// <summary>
            /// Negative, so it never gets a bit: saving skips it and loading never produces it.
            /// </summary>
            Invalid = -1,
            LowMainPower = 0,
            LowRTCPower,
            LowSlateMemory,
            SlateMemoryFull,
            SensorTimeout,
            SensorIDError
        }

        /// <summary>
        /// Returned as-is by Alarms, so callers that add through that IList bypass the duplicate
        /// check in AddAlarm.
        /// </summary>
        private readonly List<eAlarmType> _alarms = new List<eAlarmType>();

        private readonly List<TAlarmLogRec.eAlarmAction> _alarmActions = new List<TAlarmLogRec.eAlarmAction>();

        public TSystemAlarmSettings()
        {
            Clear();
        }

        #endregion

        #region Interface

        /// <summary>
        /// Four bytes of alarm mask followed by two bytes of action mask.
        /// </summary>
        public const UInt16 ByteSize_V0 = 6;

        /// <summary>
        /// Alarms recognized by the unit
        /// </summary>
        public IList<eAlarmType> Alarms
        {
            get { return this._alarms; }
        }

        /// <summary>
        /// Actions taken when alarms occur
        /// </summary>
        public IList<TAlarmLogRec.eAlarmAction> AlarmActions
        {
            get { return this._alarmActions; }
        }

        /// <inheritdoc />
        public void Clear()
        {
            _alarms.Clear();
            _alarmActions.Clear();
        }

        /// <inheritdoc />
        public override String ToString()
        {
            StringBuilder builder = new StringBuilder("Alarms:");
            foreach (eAlarmType type in Alarms)
            {
                builder.AppendFormat("\r\n\t{0}", type);
            }
            builder.Append("\r\nActions:");
            foreach (TAlarmLogRec.eAlarmAction action in AlarmActions)
            {
                builder.AppendFormat("\r\n\t{0}", action);
            }
            return builder.ToString();
        }

        public IList<eAlarmType> GetAlarms()
        {
            return Alarms;
        }

        public Boolean AlarmExists(eAlarmType alarmType)
        {
            return (Alarms.IndexOf(alarmType) >= 0);
        }

        public void ClearAlarms()
        {
            _alarms.Clear();
        }

        public void AddAlarm(eAlarmType alarmType)
        {
            // Adds only when the value is absent, keeping each alarm type at most once;
            // RemoveAlarm removes the first match and does nothing when the value is missing.
            if (Alarms.IndexOf(alarmType) < 0)
                _alarms.Add(alarmType);
        }

        public void RemoveAlarm(eAlarmType alarmType)
        {
            _alarms.Remove(alarmType);
        }

        public IList<TAlarmLogRec.eAlarmAction> GetAlarmActions()
        {
            return AlarmActions;
        }

        public Boolean AlarmActionExists(TAlarmLogRec.eAlarmAction action)
        {
            return (AlarmActions.IndexOf(action) >= 0);
        }

        public void ClearAlarmActions()
        {
            _alarmActions.Clear();
        }

        public void AddAlarmAction(TAlarmLogRec.eAlarmAction action)
        {
            if (AlarmActions.IndexOf(action) < 0)
                _alarmActions.Add(action);
        }

        public void RemoveAlarmAction(TAlarmLogRec.eAlarmAction action)
        {
            _alarmActions.Remove(action);
        }
        #endregion

        #region implementation

        /// <inheritdoc />
        internal Boolean LoadFromBytes(byte[] data, UInt16 dataPos, byte version)
        {
            switch (version)
            {
                case 0:
                    return LoadFromBytes_V0(data, dataPos);
                default:
                    return false;
            }
        }

        /// <inheritdoc />
        internal Boolean SaveToBytes(byte[] data, UInt16 dataPos, byte version)
        {
            switch (version)
            {
                case 0:
                    return SaveToBytes_V0(data, dataPos);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Load bytes when the version number is 0
        /// </summary>
        /// <returns>True if the data is loaded; otherwise, false</returns>
        private Boolean LoadFromBytes_V0(byte[] data, UInt16 dataPos)
        {
            // Runs before the length check, so a buffer that is too short leaves both lists empty
            // rather than holding the old values.
            Clear();

            if (data.Length < dataPos + ByteSize_V0)
                return false;

            try
            {
                // BitConverter reads in the platform's byte order; for example a mask of 0x11 has
                // bits 0 and 4 set, so LowMainPower and SensorTimeout are added.
                UInt32 masks = BitConverter.ToUInt32(data, dataPos);

                foreach (int value in Enum.GetValues(typeof(eAlarmType)))
                {
                    // The value >= 0 test keeps Invalid out, and set bits that match no eAlarmType
                    // member are ignored.
                    if (value >= 0 && ((1 << value) & masks) != 0)
                        Alarms.Add((eAlarmType)value);
                }

                // The action mask starts four bytes after dataPos, right after the alarm mask.
                UInt16 actionMasks = BitConverter.ToUInt16(data, 4 + dataPos);

                foreach (int value in Enum.GetValues(typeof(TAlarmLogRec.eAlarmAction)))
                {
                    if (((1 << value) & actionMasks) != 0)
                        AlarmActions.Add((TAlarmLogRec.eAlarmAction)value);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        private Boolean SaveToBytes_V0(byte[] data, UInt16 dataPos)
        {
            if (data.Length < dataPos + ByteSize_V0)
                return false;

            try
            {
                UInt32 masks = 0;
                foreach (eAlarmType type in Alarms)
                {
                    // Example: LowSlateMemory (2) and SensorIDError (5) give 0x4 | 0x20 = 0x24,
                    // which is then written as four bytes at dataPos.
                    if ((int)type >= 0)
                        masks = masks | ((UInt32)1 << (int)type);
                }
                Buffer.BlockCopy(BitConverter.GetBytes(masks), 0, data, dataPos, 4);

                UInt16 actionMasks = 0;
                foreach (TAlarmLogRec.eAlarmAction action in AlarmActions)
                {
                    // Duplicates do no harm here because OR sets the same bit twice; the cast to
                    // UInt16 keeps only the low 16 bits of the shifted value.
                    actionMasks |= (UInt16)((UInt32)0x01 << (int)action);
                }
                Buffer.BlockCopy(BitConverter.GetBytes(actionMasks), 0, data, dataPos + 4, 2);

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
