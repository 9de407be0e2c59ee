/*
 * Holds the configuration of one analog input and serialises it to a 25-byte record at a given
 * offset in a larger buffer. The configuration covers the enable flag, channel type, loop scale,
 * two calibration ADC counts, the low and high process values, and the pulse settings. Most
 * property setters raise OnDataChanged with the property's name, while Clear and LoadFromBytes
 * raise it once with an empty name; Type and PulseVolumeUnit change without any event. Program
 * template versions 1 to 3 share one layout, and any other version throws. The pulse fields are
 * written only for an instance constructed as internal, but they are always read back.
 */
using System;
using System.Text;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class AnalogInputSettings : IAnalogInputSettings
    {
        /// <summary>
        /// Io9000Ai1 is an alias of OnBoard (both are 0), so Io9000Ai2 is 1 and only indexes 0 and
        /// 1 are valid.
        /// </summary>
        public enum AnalogInputIndexId : int
        {
            OnBoard = 0,
            Io9000Ai1 = OnBoard,
            Io9000Ai2
        }

        /// <summary>
        /// Set once in the constructor; it decides whether SaveToBytesVersion1 writes bytes 15 to
        /// 24 of the record.
        /// </summary>
        private bool _isInternal;

        #region constants

        public const int AnalogInputCountIo9000 = 2;

        #endregion

        #region private

        private bool _isEnabled;
        private ChannelType _parameterType;
        private LoopScaleType _loopScale;
        private ushort _lowEndCalibrationAdcCounts;
        private ushort _highEndCalibrationAdcCounts;
        private float _lowProcessValue;
        private float _highProcessValue;
        private UnitType _preferenceUnit;
        private bool _type;
        /// <summary>
        /// These initialisers match the values that Clear sets, and the constructor applies Clear
        /// anyway.
        /// </summary>
        private float _pulseWidth = 500;
        private float _pulseFlowVolume = 100;

        #endregion

        #region construction

        public AnalogInputSettings(byte analogInputIndex, bool IsInternal)
        {
            _isInternal = IsInternal;
            // Any index above 1 throws; because the parameter is a byte, negative values cannot
            // occur.
            if (analogInputIndex > (byte)AnalogInputIndexId.Io9000Ai2)
                throw new ArgumentOutOfRangeException("analogInputIndex");
            AnalogInputIndex = analogInputIndex;
            // Passing false sets the defaults without raising OnDataChanged.
            Clear(false);
        }

        #endregion

        #region IAnalogInputSettings

        public byte AnalogInputIndex { get; private set; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                DoDataChanged("IsEnabled");
            }
        }

        public ChannelType ParameterType
        {
            get { return _parameterType; }
            set
            {
                _parameterType = value;
                DoDataChanged("ParameterType");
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

        public ushort LowEndCalibrationAdcCounts
        {
            get { return _lowEndCalibrationAdcCounts; }
            set
            {
                _lowEndCalibrationAdcCounts = value;
                DoDataChanged("LowEndCalibrationAdcCounts");
            }
        }

        public ushort HighEndCalibrationAdcCounts
        {
            get { return _highEndCalibrationAdcCounts; }
            set
            {
                _highEndCalibrationAdcCounts = value;
                DoDataChanged("HighEndCalibrationAdcCounts");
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

        public UnitType PreferenceUnit
        {
            get { return _preferenceUnit; }
            set
            {
                _preferenceUnit = value;
                DoDataChanged("PreferenceUnit");
            }
        }

        /// <summary>
        /// Unlike the other settings, this setter raises no change event.
        /// </summary>
        public bool Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public float PulseWidth
        {
            get { return _pulseWidth; }
            set
            {
                _pulseWidth = value;
                DoDataChanged("PulseWidth");
            }
        }

        public float PulseFlowVolume
        {
            get { return _pulseFlowVolume; }
            set
            {
                _pulseFlowVolume = value;
                DoDataChanged("PulseFlowVolume");
            }
        }

        /// <summary>
        /// Auto-property with no change event; Clear resets it to Gallons.
        /// </summary>
        public UnitType PulseVolumeUnit { get; set; }

        internal event System.EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Copying the delegate to a local before the null check means a handler removed on another
        /// thread between the check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            var handler = OnDataChanged;
            if (handler != null) handler(this, new DataChangedEventArgs(dataName));
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Clear and LoadFromBytes send an empty data name instead of a property name, because more
        /// than one value changes at once.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _isEnabled = false;
            _parameterType = ChannelType.Level;
            _loopScale = LoopScaleType.mA4to20;
            // Both calibration counts default to 0xFFFF, the ushort maximum.
            _lowEndCalibrationAdcCounts = 0xFFFF;
            _highEndCalibrationAdcCounts = 0xFFFF;
            _lowProcessValue = 0;
            _highProcessValue = 100;
            _type = false;
            _pulseWidth = 500;
            _pulseFlowVolume = 100;
            PulseVolumeUnit = UnitType.Gallons;
            if (callDataChangedEvent) DoDataChanged("");
        }

        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // Fields are reset first without an event. An unsupported version then throws, leaving
            // the defaults in place with no event raised.
            Clear(false);
            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    // Currently the same version in each
                    LoadFromBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
            // A single event is raised after all fields are set, because the loader writes the
            // backing fields directly and so raises no per-property events.
            DoDataChanged("");
        }

        internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            switch (programTemplateVersion)
            {
                case 1:
                case 2:
                case 3:
                    // Currently the same version in each
                    SaveToBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
        }
        #endregion

        #region Version 1

        /// <summary>
        /// The size check is on the whole array, not on dataPos + 25, so on its own it does not
        /// ensure that the record fits at dataPos.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            // Make sure the array is as big as we expect it to be
            if (data.Length < 2750)
                throw new ArgumentException("Size incorrect.", "data");

            // Record layout from dataPos: 0 enabled, 1 channel type, 2 loop scale, 3–4 low ADC
            // count, 5–6 high ADC count, 7–10 low process value, 11–14 high process value, 15 type
            // flag, 16–19 pulse width, 20–23 pulse flow volume, 24 pulse volume unit. Multi-byte
            // values use BitConverter's machine byte order.
            _isEnabled = (data[0 + dataPos] != 0);
            // Enum bytes are cast without a range check, so an unknown byte is kept as an
            // undefined enum value.
            _parameterType = (ChannelType)(data[1 + dataPos]);
            _loopScale = (LoopScaleType)(data[2 + dataPos]);
            _lowEndCalibrationAdcCounts = BitConverter.ToUInt16(data, 3 + dataPos);
            _highEndCalibrationAdcCounts = BitConverter.ToUInt16(data, 5 + dataPos);
            _lowProcessValue = BitConverter.ToSingle(data, 7 + dataPos);
            _highProcessValue = BitConverter.ToSingle(data, 11 + dataPos);
            _type = (data[15 + dataPos] != 0);
            _pulseWidth = BitConverter.ToSingle(data, 16 + dataPos);
            _pulseFlowVolume = BitConverter.ToSingle(data, 20 + dataPos);
            PulseVolumeUnit = (UnitType)(data[24 + dataPos]);
        }

        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            // Make sure the array is as big as we expect it to be
            if (data.Length < 2750)
                throw new ArgumentException("Size incorrect.", "data");
            data[0 + dataPos] = (byte)(_isEnabled ? 1 : 0);
            data[1 + dataPos] = (byte)(_parameterType);
            data[2 + dataPos] = (byte)(_loopScale);
            Array.Copy(BitConverter.GetBytes(_lowEndCalibrationAdcCounts), 0, data, 3 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_highEndCalibrationAdcCounts), 0, data, 5 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_lowProcessValue), 0, data, 7 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_highProcessValue), 0, data, 11 + dataPos, 4);
            // For a non-internal input, bytes 15 to 24 keep whatever the buffer already held, yet
            // LoadFromBytesVersion1 reads them back into the pulse fields.
            if (_isInternal) {
                data[15 + dataPos] = (byte)(_type ? 1 : 0);
                Array.Copy(BitConverter.GetBytes(_pulseWidth), 0, data, 16 + dataPos, 4);
                Array.Copy(BitConverter.GetBytes(_pulseFlowVolume), 0, data, 20 + dataPos, 4);
                data[24 + dataPos] = (byte)PulseVolumeUnit;
            }
        }

        #endregion
    }
}
