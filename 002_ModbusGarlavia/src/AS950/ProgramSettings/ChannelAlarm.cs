using System;
using Modbus.Garlavia.AS950.Enumerations;
namespace Modbus.Garlavia.AS950.ProgramSettings
{
    /// <summary>
    /// Channel Alarm
    /// This class encapsulates all the data needed to configure an alarm in AS950 log programs.
    /// This class is used to create an instance of IChannelAlarm.
    /// An instance of this class is part of an IChannel instance.
    /// </summary>
    public class ChannelAlarm : IChannelAlarm
    {
        /// <summary>
        /// Backing fields for one alarm. Each one maps to a fixed offset in the image block at
        /// dataPos.
        /// </summary>
        LogChannelSourceType     _alarmSource;
        ChannelAlarmTriggerType  _alarmTriggerType;
        float                    _alarmTriggerValue;
        float                    _alarmDeadbandValue;
        ushort                   _alarmRateOfChangeMinutes;
        AlarmActionType          _alarmActionType;
        /// <summary>
        /// Loads the defaults without raising a notice, because no handler can be attached during
        /// construction.
        /// </summary>
        public ChannelAlarm()
        {
            // Initialise class members
            Clear(false);
        }
        /// <summary>
        /// Data changed event
        /// It is triggered when data in the class is changed.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;
        /// <summary>
        /// Raise DataChanged event
        /// </summary>
        /// <param name="dataName"></param>
        protected virtual void DoDataChanged(string dataName)
        {
            // The notice is skipped when no handler is attached.
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }
        /// <summary>
        /// Clear (Reset) all the data in the class and raise DataChanged event.
        /// When the class is created the data is reset, and this function need not be called.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }
        /// <summary>
        /// Internal function to clear All data in the class.
        /// </summary>
        void Clear(bool callDataChangedEvent)
        {
            // _alarmActionType is reset to the enum's zero value, as held by a new instance.
            // A load always overwrites it.
            _alarmActionType = default(AlarmActionType);
            _alarmSource = LogChannelSourceType.NotAssigned;
            _alarmTriggerType = ChannelAlarmTriggerType.LowLow;
            _alarmTriggerValue = 0;
            // The default deadband is 1 and the default rate-of-change window is 60 minutes.
            _alarmDeadbandValue = 1;
            _alarmRateOfChangeMinutes = 60;
            if (callDataChangedEvent) DoDataChanged("");
        }

        /// <summary>
        /// Retrieve channel alarm settings from a program image
        /// </summary>
        /// <param name="data">Array containing program image</param>
        /// <param name="dataPos">Position in array of alarm setting</param>
        /// <param name="programTemplateVersion">Version of program template</param>
        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // Clear data in class
            Clear(false);

            // Load in data
            switch (programTemplateVersion)
            {
                // Versions 1 to 3 share one alarm layout.
                case 1:
                case 2:
                case 3:
                    LoadFromBytesVersion1(data, dataPos);
                    break;

                // An unknown version throws after the reset, with no change notice.
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
            DoDataChanged("");
        }
        /// <summary>
        /// Save channel alarm settings to a program image
        /// </summary>
        /// <param name="data">Array containing program image</param>
        /// <param name="dataPos">Position in array of alarm setting</param>
        /// <param name="programTemplateVersion">Version of program template</param>
        internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // Mirrors the versions accepted by LoadFromBytes.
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
        /// Retrieve channel alarm settings from program image version 1
        /// </summary>
        /// <param name="data">Array containing program image</param>
        /// <param name="dataPos">Position in array of alarm setting</param>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            // Check size of image
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");

            // Load in data
            _alarmSource = (LogChannelSourceType)data[0 + dataPos];
            // Both enum values are single bytes. Values outside a named member are cast through
            // unchanged.
            _alarmTriggerType = (ChannelAlarmTriggerType)data[1 + dataPos];
            _alarmTriggerValue = BitConverter.ToSingle(data, 2 + dataPos);
            _alarmDeadbandValue = BitConverter.ToSingle(data, 6 + dataPos);
            _alarmRateOfChangeMinutes = BitConverter.ToUInt16(data, 10 + dataPos);
            // The alarm block spans offsets 0 to 12, which is 13 bytes.
            _alarmActionType = (AlarmActionType)data[12 + dataPos];
        }
        /// <summary>
        /// Save channel alarm settings to program image version 1
        /// </summary>
        /// <param name="data">Array containing program image</param>
        /// <param name="dataPos">Position in array of alarm setting</param>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            // Check size of image
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");

            // Save data
            data[0 + dataPos] = (byte)_alarmSource;
            // These offsets must mirror LoadFromBytesVersion1. Enum values above 255 are truncated
            // to their low byte.
            data[1 + dataPos] = (byte)_alarmTriggerType;
            Array.Copy(BitConverter.GetBytes(_alarmTriggerValue), 0, data, 2 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_alarmDeadbandValue), 0, data, 6 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_alarmRateOfChangeMinutes), 0, data, 10 + dataPos, 2);
            data[12 + dataPos] = (byte)_alarmActionType;
        }
        //==========================================================================
        // Public properties
        //==========================================================================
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
    }
}
