/*
 * Holds the settings of one analog output (index 0 to 2) and converts them to and from a fixed
 * 24-byte record inside a larger program buffer. Each property setter stores its value and raises
 * OnDataChanged with the property name. Clear and LoadFromBytes instead set the fields directly
 * and raise the event once, with an empty name. LoadFromBytes resets to defaults and then decodes
 * the record for template versions 1 to 3, and SaveToBytes writes the same layout back.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class AnalogOutputSettings : IAnalogOutputSettings
    {
        #region Members

        private bool _isEnabled;
        private LogChannelSourceType _logChannelSource;
        private LoopScaleType _loopScale;
        private LoopPowerType _loopPower;
        private float _userLowLoopValue;
        private float _userHighLoopValue;
        private float _lowProcessValue;
        private float _highProcessValue;
        private float _errorLoopValue;

        #endregion // Members


        #region Constructors
        
        /// <summary> Initializes a new instance of the <see cref="AnalogOutputSettings"/> class. </summary>
        /// <param name="analogOutputIndex"> Index of the analog output. </param>
        public AnalogOutputSettings(byte analogOutputIndex)
        {
            // Accepts indices 0, 1 and 2; any value of 3 or more throws before any field is set.
            if (analogOutputIndex > 2)
                throw new ArgumentOutOfRangeException("analogOutputIndex");

            AnalogOutputIndex = analogOutputIndex;
            // Passes false so defaults are set without raising OnDataChanged while the object is
            // still being built.
            Clear(false);
        }
        
        #endregion // Constructors


        #region Properties

        public byte AnalogOutputIndex { get; private set; }

        public bool IsEnabled 
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                DoDataChanged("IsEnabled");
            }
        }

        public LogChannelSourceType LogChannelSource 
        {
            get { return _logChannelSource; }
            set
            {
                _logChannelSource = value;
                DoDataChanged("LogChannelSource");
            }
        }

        public LoopScaleType LoopScale 
        {
            get { return _loopScale; }
            set
            {
                _loopScale = value;
                DoDataChanged("LoopScale");
            }
        }

        public LoopPowerType LoopPower 
        {
            get { return _loopPower; }
            set
            {
                _loopPower = value;
                DoDataChanged("LoopPower");
            }
        }

        public float UserLowLoopValue 
        {
            get { return _userLowLoopValue; }
            set
            {
                _userLowLoopValue = value;
                DoDataChanged("UserLowLoopValue");
            }
        }

        public float UserHighLoopValue 
        {
            get { return _userHighLoopValue; }
            set
            {
                _userHighLoopValue = value;
                DoDataChanged("UserHighLoopValue");
            }
        }

        public float LowProcessValue 
        {
            get { return _lowProcessValue; }
            set
            {
                _lowProcessValue = value;
                DoDataChanged("LowProcessValue");
            }
        }

        public float HighProcessValue 
        {
            get { return _highProcessValue; }
            set
            {
                _highProcessValue = value;
                DoDataChanged("HighProcessValue");
            }
        }

        public float ErrorLoopValue 
        {
            get { return _errorLoopValue; }
            set
            {
                _errorLoopValue = value;
                DoDataChanged("ErrorLoopValue");
            }
        }

        #endregion // Properties


        #region Events

        /// <summary>
        /// Subscribers receive the changed property's name, or an empty name after a bulk reset or
        /// load.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        protected virtual void DoDataChanged(string dataName)
        {
            // The null check lets setters run when nothing has subscribed.
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// User loop limits default to NaN, the process range to 0 through 100, and the error loop
        /// value to 23. The flag decides whether one change event with an empty name follows.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _isEnabled           = false;
            _logChannelSource    = LogChannelSourceType.LogChannel1;
            _loopScale           = LoopScaleType.mA0to20;
            _loopPower           = LoopPowerType.Internal;
            _userLowLoopValue    = Single.NaN;
            _userHighLoopValue   = Single.NaN;
            _lowProcessValue     = 0.0f;
            _highProcessValue    = 100.0f;
            _errorLoopValue      = 23.0f;

            // The public Clear passes true; the constructor and LoadFromBytes pass false, and
            // LoadFromBytes raises its own event after loading.
            if (callDataChangedEvent)
                DoDataChanged("");
        }
        
        #endregion // Events


        #region Methods

        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // Resetting first means an unknown version or a failed size check leaves the defaults
            // in place, and no event is raised.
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

            // Fields were written directly, bypassing the setters, so one event with an empty name
            // reports the whole load.
            DoDataChanged("");
        }

        /// <summary>
        /// Unlike loading, saving changes no fields and raises no event; versions 1 to 3 share one
        /// layout.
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

        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            // The check compares the whole buffer's length only and does not involve dataPos; the
            // record uses bytes dataPos through dataPos plus 23.
            if (data.Length < 2750)
                throw new ArgumentException("Size incorrect.", "data");

            // NOTE: We store a byte value of 0x01 as true; this includes the "IsEnabled" field.
            _isEnabled          = data[0 + dataPos] != (byte)0;
            // Each enum comes from a single byte cast directly, so a byte value with no named
            // member is kept as that raw value.
            _logChannelSource   = (LogChannelSourceType)data[1 + dataPos];
            _loopScale          = (LoopScaleType)data[2 + dataPos];
            _loopPower          = (LoopPowerType)data[3 + dataPos];
            // Floats are four bytes each, in host byte order, at offsets 4, 8, 12, 16 and 20. For
            // example, with dataPos 100 the user low value is read from bytes 104 to 107, and the
            // error loop value from bytes 120 to 123.
            _userLowLoopValue   = BitConverter.ToSingle(data, 4 + dataPos);
            _userHighLoopValue  = BitConverter.ToSingle(data, 8 + dataPos);
            _lowProcessValue    = BitConverter.ToSingle(data, 12 + dataPos);
            _highProcessValue   = BitConverter.ToSingle(data, 16 + dataPos);
            _errorLoopValue     = BitConverter.ToSingle(data, 20 + dataPos);
        }

        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
                throw new ArgumentException("Size incorrect.", "data");

            // Writes exactly 0x01 for true, while loading treats any nonzero byte as true.
            data[0 + dataPos] = (byte)(_isEnabled ? 0x01 : 0x00);
            data[1 + dataPos] = (byte)_logChannelSource;
            data[2 + dataPos] = (byte)_loopScale;
            data[3 + dataPos] = (byte)_loopPower;

            // GetBytes returns four bytes for a float, and each one is copied to the same offset
            // the loader reads. A NaN default is written as its float bit pattern, so it loads
            // back as NaN.
            Array.Copy(BitConverter.GetBytes(_userLowLoopValue), 0, data,   4 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_userHighLoopValue), 0, data,  8 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_lowProcessValue), 0, data,    12 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_highProcessValue), 0, data,   16 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_errorLoopValue), 0, data,     20 + dataPos, 4);
        }

        #endregion // Methods
    }
}
