using System;
using System.Linq;
using System.Text;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    /// <summary>
    /// The <see cref="SystemAlarm"/> class implements the System Fault and Warning  of a FS950. A 
    /// System Fault and Warning is the container for the system fault and warning settings as they when saving to and loading from an XML file.
    /// </summary>
    public class SystemAlarm : ISystemAlarm
    {
        #region FIELDS

        private Enumerations.SystemAlarmSourceType _alarmSource;
        private Enumerations.AlarmActionType _alarmAction;


        #endregion FIELDS

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor for the <see cref="SystemAlarm"/> class
        /// </summary>
        public SystemAlarm()
            : base()
        {
            // Sets defaults without raising OnDataChanged, since no handler can be attached yet
            // during construction.
            Clear(false);
        }


        #endregion CONSTRUCTOR

        #region PROPERTIES
        /// <summary>
        /// Gets and sets the alarm source
        /// </summary>
        public Enumerations.SystemAlarmSourceType AlarmSource
        {
            get { return _alarmSource; }
            set
            {
                _alarmSource = value;

                DoDataChanged("AlarmSource");
            }
        }

        /// <summary>
        /// Gets and sets the alarm action
        /// </summary>
        public Enumerations.AlarmActionType AlarmAction
        {
            get { return _alarmAction; }
            set
            {
                _alarmAction = value;

                DoDataChanged("AlarmAction");
            }
        }


        #endregion PROPERTIES

        #region EVENTS

        /// <summary>
        /// Occurs when when any property value of this <see cref="SystemAlarm"/> class has changed.
        /// </summary>
        internal event EventHandler< DataChangedEventArgs > OnDataChanged;

        /// <summary>
        /// Invoke the <see cref="SystemAlarm.OnDataChanged"/> event.
        /// </summary>
        /// <param name="dataName">
        /// The property name that has calls this event.
        /// </param>
        protected virtual void DoDataChanged(string dataName)
        {
            if (this.OnDataChanged != null)
            {
                // Raised on every assignment, even when the new value equals the old one.
                this.OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        #endregion EVENTS

        #region METHODS
        /// <summary>
        /// Clear a system alarm.
        /// </summary>
        public void Clear()
        {
            this.Clear(true);
        }
        /// <summary>
        /// Clear a system alarm with or without invoking the <see cref="SystemAlarm.OnDataChanged"/> event.
        /// </summary>
        /// <param name="callDataChangedEvent">
        /// True for invoking the <see cref="SystemAlarm.OnDataChanged"/> event.
        /// </param>
        private void Clear(bool callDataChangedEvent)
        {
            _alarmSource = Enumerations.SystemAlarmSourceType.NotAssigned;
            _alarmAction = Enumerations.AlarmActionType.LogOnly;


            if (callDataChangedEvent)
            {
                // An empty name signals that all properties may have changed.
                this.DoDataChanged("");
            }
        }
        /// <summary>
        /// Load the system alarm from a byte array.
        /// </summary>
        /// <param name="data">
        /// The array are the system alarm are load from.
        /// </param>
        /// <param name="dataPos">
        /// The array index where the system alarm begin.
        /// </param>
        internal void LoadFromBytes(byte[] data, int dataPos,byte programTemplateVersion)
        {
            // Resets first, without an event, so fields are in a known state before loading; one
            // event is raised after loading.
            this.Clear(false);

            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                // Template versions 1 to 3 share the same system alarm layout; any other version
                // throws before any data is read.
                case 3:
                    this.LoadFromBytesVersion1(data, dataPos);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }

            // Not reached if loading throws, so handlers are only notified after a successful
            // load.
            this.DoDataChanged("");
        }

        /// <summary>
        /// Save the system alarm to a byte array.
        /// </summary>
        /// <param name="data">
        /// The array are the system alarm are save to.
        /// </param>
        /// <param name="dataPos">
        /// The array index where the system alarm will be written.
        /// </param>
        internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    // Versions 1 to 3 are written with the same layout as they are read.
                    this.SaveToBytesVersion1(data, dataPos);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
        }

        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            // Checks the whole buffer length, not the space after dataPos; the alarm needs 5 bytes
            // from dataPos, so a dataPos near the end can still throw from the reads below.
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            // Layout: one byte for the source at dataPos, then the action as a 4-byte UInt32 at
            // dataPos + 1, in the machine's byte order as BitConverter uses.
            _alarmSource = (Enumerations.SystemAlarmSourceType)data[0 + dataPos];
            _alarmAction = (Enumerations.AlarmActionType)BitConverter.ToUInt32(data, 1 + dataPos);

        }

        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            // The source is truncated to one byte, matching the single byte read on load.
            data[0 + dataPos] = (byte)_alarmSource;
            // Writes exactly the 4 bytes read back by LoadFromBytesVersion1.
            Array.Copy(BitConverter.GetBytes((UInt32)_alarmAction), 0, data, 1 + dataPos, 4);

        }

        #endregion METHODS

    }
}
