using System;
using IODevice;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    /// <summary>
    /// Stores the settings for a single digital input.
    /// </summary>
    public class DigitalInputSettings : IDigitalInputSettings
    {
        /// <summary>
        /// Constant. The number of digital inputs on the IO-9000.
        /// </summary>
        public const int DigitalInputCountIo9000 = 4;

        /// <summary>
        /// Constant. The number of digital inputs on the MELMEDOR Controls (Local) IO.
        /// </summary>
        public const int DigitalInputCountInternal = 2;

        private bool _isEnabled;
        private DigitalInputTriggerType _triggerType;

        public DigitalInputSettings()
        {
            // No handler can be attached until construction ends, so the events raised by Clear
            // here reach no one.
            Clear();
        }

        #region Properties

        #region IDigitalInputSettings Members

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // The event is raised on every set, even when the value is unchanged.
                _isEnabled = value;

                DoDataChanged("IsEnabled");
            }

        }

        public DigitalInputTriggerType Trigger
        {
            get { return _triggerType; }
            set
            {
                _triggerType = value;

                // Listeners get "DigitalInputTriggerType" here, not the property name; code
                // matching on the name must use this string.
                DoDataChanged("DigitalInputTriggerType");
            }
        }

        #endregion
        #endregion

        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        protected virtual void DoDataChanged(string dataName)
        {
            // Raise the OnDataChanged event
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        /// <summary>
        /// Resets the <see cref="DigitalInputSettings"/> to the default values
        /// </summary>
        public void Clear()
        {
            // Using the setters raises one change event per setting.
            IsEnabled = false;
            Trigger = DigitalInputTriggerType.LowToHigh;
        }
    }
}
