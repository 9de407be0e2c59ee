/*
 * Holds the settings of one FloDar channel and converts them to and from a packed 97-byte block
 * inside a larger program buffer. Each instance is bound to sensor port 1 or 2 when it is created.
 * Every property setter stores its value and raises OnDataChanged with the property's name. Clear,
 * and LoadFromBytes once it finishes, raise a single event with an empty name to signal a
 * wholesale change. LoadFromBytes resets to defaults and then dispatches on the template version
 * to LoadFromBytesVersion1, while SaveToBytes dispatches to SaveToBytesVersion1, which writes each
 * field at the offset the loader reads it from. Template versions 1, 2 and 3 share this one
 * layout.
 */
using System;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{

    public class FloDarSettings: IFloDarSettings
    {
        /// <summary>
        /// The pressure and NOS limits are kept as floats but stored in the record as unsigned
        /// hundredths, so only two decimal places survive a save and load.
        /// </summary>
        private float _pmr1Minimum;
        private float _pmr1Maximum;
        private float _nos1Minimum;
        private float _nos1Maximum;
        private float _pmr2Minimum;
        private float _pmr2Maximum;
        private float _nos2Minimum;
        private float _nos2Maximum;
        /// <summary>
        /// _noh and _nol are stored raw, as a two-byte and a one-byte integer, with no scaling.
        /// </summary>
        private ushort _noh = 10;
        private byte _nol = 5;
        private MedianFilterSizeType _velocityMedianFilter;
        private MedianFilterSizeType _levelMedianFilter;
        private FloDarVelocityMethodType _velocityMethod;
        /// <summary>
        /// The constructor runs Clear(false), which overwrites these initializers, so the values in
        /// Clear are the ones a new instance starts with; fields without an initializer, such as
        /// the PMR limits and the median filters, get their defaults only from Clear.
        /// </summary>
        private float _siteMultiplier = 1f;
        private float _minimumFftLimit = 0.06f;
        private float _maximumFftLimit = 20;
        private float _minimumVelocityCutout = 0.4f;
        private float _maximumVelocityCutout = 20f;
        private float _lowLevelCutout = 0.1f;
        private float _substituteVelocity;
        private FloDarSvsSourceType _svsSource;
        private FloDarUltrasonicSensorType _ultrasonicSensor;
        private float _sensorHeight = 12f;
        private float _sedimentHeight;
        private float _levelCalibration;
        private bool _isSurchargeLevelAutoCalibrationEnabled = true;
        private float _surchargeLevelCalibration;
        private float _surchargeLevelStabilityVariance = 0.2f;
        private byte _surchargeLevelTriggerCount = 10;
        private float _surchargeLevelAutoCalMinimum = -4f;
        private float _surchargeLevelAutoCalMaximum = 4f;
        private bool _isSvsSensorReversed;
        private float _svsConductivityTrigger = 50f;
        private float _svsTurnOnDistance = 8;
        private float _svsSwitchoverDistance = 7f;
        private float _surchargeLevelTrigger = 1f;
        private float _surchargeVelocityMultiplier = 1f;

        /// <summary>
        /// Only SensorPort1 or SensorPort2 is accepted, and any other source throws
        /// ArgumentOutOfRangeException. Clear(false) then applies the defaults without an event,
        /// because no handler can be attached before construction ends.
        /// </summary>
        public FloDarSettings(ChannelSourceType channelSource)
        {
            if (channelSource != ChannelSourceType.SensorPort1 && channelSource != ChannelSourceType.SensorPort2)
                throw new ArgumentOutOfRangeException("channelSource");

            ChannelSource = channelSource;
            Clear(false);
        }

        /// <summary>
        /// Set once in the constructor; it is not part of the byte record, so loading and saving
        /// never change it.
        /// </summary>
        public ChannelSourceType ChannelSource { get; private set; }

        /// <summary>press1 min actual PMR units.</summary>
        public float Pmr1Minimum
        {
            get { return _pmr1Minimum; }
            // Each setter stores the value first and then raises OnDataChanged with the property's
            // name, so a handler that reads the property sees the new value; the event fires even
            // when the value is unchanged.
            set {
                _pmr1Minimum = value;
                DoDataChanged("Pmr1Minimum");
            }
        }

        /// <summary>press1 max actual PMR units.</summary>
        public float Pmr1Maximum
        {
            get { return _pmr1Maximum; }
            set {
                _pmr1Maximum = value;
                DoDataChanged("Pmr1Maximum");
            }
        }

        /// <summary>Returns or sets NOS1min actual CVM units.</summary>
        public float Nos1Minimum
        {
            get { return _nos1Minimum; }
            set {
                _nos1Minimum = value;
                DoDataChanged("Nos1Minimum");
            }
        }

        /// <summary>Returns or sets NOS1max actual CVM units.</summary>
        public float Nos1Maximum
        {
            get { return _nos1Maximum; }
            set {
                _nos1Maximum = value;
                DoDataChanged("Nos1Maximum");
            }
        }

        /// <summary>Returns or sets pres2min actual PMR units.</summary>
        public float Pmr2Minimum
        {
            get { return _pmr2Minimum; }
            set {
                _pmr2Minimum = value;
                DoDataChanged("Pmr2Minimum");
            }
        }

        /// <summary>Returns or sets pres2max actual PMR units.</summary>
        public float Pmr2Maximum
        {
            get { return _pmr2Maximum; }
            set {
                _pmr2Maximum = value;
                DoDataChanged("Pmr2Maximum");
            }
        }

        /// <summary>Returns or sets NOS2min actual CVM units.</summary>
        public float Nos2Minimum
        {
            get { return _nos2Minimum; }
            set {
                _nos2Minimum = value;
                DoDataChanged("Nos2Minimum");
            }
        }

        /// <summary>Returns or sets NOS2max actual CVM units.</summary>
        public float Nos2Maximum
        {
            get { return _nos2Maximum; }
            set {
                _nos2Maximum = value;
                DoDataChanged("Nos2Maximum");
            }
        }

        /// <summary>Returns or sets NOH.</summary>
        public ushort Noh
        {
            get { return _noh; }
            set {
                _noh = value;
                DoDataChanged("Noh");
            }
        }

        /// <summary>Returns or sets NOL.</summary>
        public byte Nol
        {
            get { return _nol; }
            set {
                _nol = value;
                DoDataChanged("Nol");
            }
        }

        /// <summary>Returns or sets velocity median signal filter size.</summary>
        public MedianFilterSizeType VelocityMedianFilter
        {
            get { return _velocityMedianFilter; }
            set {
                _velocityMedianFilter = value;
                DoDataChanged("VelocityMedianFilter");
            }
        }

        /// <summary>Returns or sets depth media signal filter size.</summary>
        public MedianFilterSizeType LevelMedianFilter
        {
            get { return _levelMedianFilter; }
            set {
                _levelMedianFilter = value;
                DoDataChanged("LevelMedianFilter");
            }
        }

        /// <summary>Returns or sets the method used to calculate the velocity.</summary>
        public FloDarVelocityMethodType VelocityMethod
        {
            get { return _velocityMethod; }
            set {
                _velocityMethod = value;
                DoDataChanged("VelocityMethod");
            }
        }

        /// <summary>Returns or sets velocity multiplier.</summary>
        public float SiteMultiplier
        {
            get { return _siteMultiplier; }
            // Saved as a signed 16-bit count of hundredths, which gives a range of about -327.68
            // to 327.67 with two decimals; for example, 1.5 is written as 150.
            set {
                _siteMultiplier = value;
                DoDataChanged("SiteMultiplier");
            }
        }

        /// <summary>Returns or sets the minimum frequency in the units of feet per second used in calculating FFT velocity</summary>
        public float MinimumFftLimit
        {
            get { return _minimumFftLimit; }
            set {
                _minimumFftLimit = value;
                DoDataChanged("MinimumFftLimit");
            }
        }

        /// <summary>Returns or sets the maximum frequency in the units of feet per second used in calculating FFT velocity</summary>
        public float MaximumFftLimit
        {
            get { return _maximumFftLimit; }
            set {
                _maximumFftLimit = value;
                DoDataChanged("MaximumFftLimit");
            }
        }

        /// <summary>Returns or sets minimum velocity where readings below are ignored.</summary>
        public float MinimumVelocityCutout
        {
            get { return _minimumVelocityCutout; }
            set {
                _minimumVelocityCutout = value;
                DoDataChanged("MinimumVelocityCutout");
            }
        }

        /// <summary>Returns or sets maximum velocity where readings above are ignored.</summary>
        public float MaximumVelocityCutout
        {
            get { return _maximumVelocityCutout; }
            set {
                _maximumVelocityCutout = value;
                DoDataChanged("MaximumVelocityCutout");
            }
        }

        /// <summary>Returns or sets low level cutout vaule</summary>
        public float LowLevelCutout
        {
            get { return _lowLevelCutout; }
            set {
                _lowLevelCutout = value;
                DoDataChanged("LowLevelCutout");
            }
        }

        /// <summary>Returns or sets the velocity substitute value used velocity isn't useable.</summary>
        public float SubstituteVelocity
        {
            get { return _substituteVelocity; }
            set {
                _substituteVelocity = value;
                DoDataChanged("SubstituteVelocity");
            }
        }

        /// <summary>Returns or sets sensor 1 SVS source.</summary>
        public FloDarSvsSourceType SvsSource
        {
            get { return _svsSource; }
            set {
                _svsSource = value;
                DoDataChanged("SvsSource");
            }
        }

        /// <summary>Returns or sets the ultrasonic sensor type.</summary>
        public FloDarUltrasonicSensorType UltrasonicSensor
        {
            get { return _ultrasonicSensor; }
            set {
                _ultrasonicSensor = value;
                DoDataChanged("UltrasonicSensor");
            }
        }

        /// <summary>Returns or sets the distance between the sensor and the zero point.</summary>
        public float SensorHeight
        {
            get { return _sensorHeight; }
            set {
                _sensorHeight = value;
                DoDataChanged("SensorHeight");
            }
        }

        /// <summary>Returns or sets the sediment height.</summary>
        public float SedimentHeight
        {
            get { return _sedimentHeight; }
            set {
                _sedimentHeight = value;
                DoDataChanged("SedimentHeight");
            }
        }

        /// <summary>Returns or sets sensor 1 level calibration offset.</summary>
        public float LevelCalibration
        {
            get { return _levelCalibration; }
            set {
                _levelCalibration = value;
                DoDataChanged("LevelCalibration");
            }
        }

        /// <summary>Returns or sets surcharge flow auto-cal enabled.</summary>
        public bool IsSurchargeLevelAutoCalibrationEnabled
        {
            get { return _isSurchargeLevelAutoCalibrationEnabled; }
            set {
                _isSurchargeLevelAutoCalibrationEnabled = value;
                DoDataChanged("IsSurchargeLevelAutoCalibrationEnabled");
            }
        }

        /// <summary>Returns or sets surcharge flow depth current calibration offset.</summary>
        public float SurchargeLevelCalibration
        {
            get { return _surchargeLevelCalibration; }
            set {
                _surchargeLevelCalibration = value;
                DoDataChanged("SurchargeLevelCalibration");
            }
        }

        /// <summary>Returns or sets surcharge flow depth stability variance.</summary>
        public float SurchargeLevelStabilityVariance
        {
            get { return _surchargeLevelStabilityVariance; }
            set {
                _surchargeLevelStabilityVariance = value;
                DoDataChanged("SurchargeLevelStabilityVariance");
            }
        }

        /// <summary>Returns or sets surcharge flow depth number of consecutive stable points required.</summary>
        public byte SurchargeLevelTriggerCount
        {
            get { return _surchargeLevelTriggerCount; }
            set {
                _surchargeLevelTriggerCount = value;
                DoDataChanged("SurchargeLevelTriggerCount");
            }
        }

        /// <summary>Returns or sets surcharge flow auto calibration minimum limit.</summary>
        public float SurchargeLevelAutoCalMinimum
        {
            get { return _surchargeLevelAutoCalMinimum; }
            set {
                _surchargeLevelAutoCalMinimum = value;
                DoDataChanged("SurchargeLevelAutoCalMinimum");
            }
        }

        /// <summary>Returns or sets surcharge flow auto calibration maximum limit.</summary>
        public float SurchargeLevelAutoCalMaximum
        {
            get { return _surchargeLevelAutoCalMaximum; }
            set {
                _surchargeLevelAutoCalMaximum = value;
                DoDataChanged("SurchargeLevelAutoCalMaximum");
            }
        }

        /// <summary>Returns or sets whether SVS is reversed (0 Conductivity = normal SVS).</summary>
        public bool IsSvsSensorReversed
        {
            get { return _isSvsSensorReversed; }
            set {
                _isSvsSensorReversed = value;
                DoDataChanged("IsSvsSensorReversed");
            }
        }

        /// <summary>Returns or sets sensor 1 SVS conductivity trigger magnitude.</summary>
        public float SvsConductivityTrigger
        {
            get { return _svsConductivityTrigger; }
            // Saved in hundredths in a two-byte field; the default 50 is written as 5000.
            set {
                _svsConductivityTrigger = value;
                DoDataChanged("SvsConductivityTrigger");
            }
        }

        /// <summary>Returns or sets sensor 1 SVS turn-on distance.</summary>
        public float SvsTurnOnDistance
        {
            get { return _svsTurnOnDistance; }
            set {
                _svsTurnOnDistance = value;
                DoDataChanged("SvsTurnOnDistance");
            }
        }

        /// <summary>Returns or sets sensor 1 SVS switch-over distance.</summary>
        public float SvsSwitchoverDistance
        {
            get { return _svsSwitchoverDistance; }
            set {
                _svsSwitchoverDistance = value;
                DoDataChanged("SvsSwitchoverDistance");
            }
        }

        /// <summary>Returns or sets the Surcharge Trigger Height to establish submerge.</summary>
        public float SurchargeLevelTrigger
        {
            get { return _surchargeLevelTrigger; }
            set {
                _surchargeLevelTrigger = value;
                DoDataChanged("SurchargeLevelTrigger");
            }
        }

        /// <summary>Returns or sets the Surcharge velocity multiplier.</summary>
        public float SurchargeVelocityMultiplier
        {
            get { return _surchargeVelocityMultiplier; }
            // Stored like SiteMultiplier, as signed hundredths, at offset 95, the last field of
            // the record.
            set {
                _surchargeVelocityMultiplier = value;
                DoDataChanged("SurchargeVelocityMultiplier");
            }
        }

        /// <summary>
        /// The event is internal, so only code in this assembly can subscribe; an empty dataName
        /// means any value may have changed.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// Does nothing when no handler is attached; derived classes can override it to intercept
        /// every notification.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        /// <summary>
        /// Public reset: restores every default, then raises one OnDataChanged with an empty name
        /// instead of one event per property.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Sets every field directly, bypassing the setters, so no per-property events fire; the
        /// flag decides whether one summary event follows. The constructor, Clear and LoadFromBytes
        /// all share this single list of defaults.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            // These defaults fit the hundredths encoding; for example, 95 is saved as 9500 and
            // reads back as 95.
            _pmr1Minimum = 2;
            _pmr1Maximum = 95;
            _nos1Minimum = 3;
            _nos1Maximum = 99.99f;
            _pmr2Minimum = 3;
            _pmr2Maximum = 95;
            _nos2Minimum = 3;
            _nos2Maximum = 29;
            _noh = 10;
            _nol = 5;
            // The median filter sizes and the velocity method have no field initializer, so these
            // lines are their only defaults.
            _velocityMedianFilter = MedianFilterSizeType.Filter5;
            _levelMedianFilter = MedianFilterSizeType.Filter5;
            _velocityMethod = FloDarVelocityMethodType.DirectMean;
            _siteMultiplier = 1f;
            _minimumFftLimit = 0.06f;
            _maximumFftLimit = 20.0f;
            _minimumVelocityCutout = 0.4f;
            _maximumVelocityCutout = 20;
            _lowLevelCutout = 0.1f;
            _substituteVelocity = 0;
            _svsSource = FloDarSvsSourceType.NotAssigned;
            _ultrasonicSensor = FloDarUltrasonicSensorType.Standard;
            _sensorHeight = 12;
            _sedimentHeight = 0;
            _levelCalibration = 0;
            _isSurchargeLevelAutoCalibrationEnabled = true;
            _surchargeLevelCalibration = 0;
            _surchargeLevelStabilityVariance = 0.2f;
            _surchargeLevelTriggerCount = 10;
            _surchargeLevelAutoCalMinimum = -4f;
            _surchargeLevelAutoCalMaximum = 4f;
            _isSvsSensorReversed = false;
            _svsConductivityTrigger = 50f;
            _svsTurnOnDistance = 8;
            _svsSwitchoverDistance = 7f;
            _surchargeLevelTrigger = 1f;
            _surchargeVelocityMultiplier = 1f;

            if (callDataChangedEvent)
                DoDataChanged("");
        }

        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // The reset happens before the version check, so an unsupported version throws with
            // the object already at its defaults and without an event. On success, the loader then
            // overwrites every field.
            Clear(false);

            switch (programTemplateVersion)
            {
                // Template versions 1 to 3 share the version 1 layout for this block; any other
                // value throws ArgumentOutOfRangeException.
                case 1:
                case 2:
                case 3:
                    LoadFromBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }

            // One event is raised only after all fields are read, so handlers are not called while
            // the object is partly loaded.
            DoDataChanged("");
        }

        /// <summary>
        /// Writes into the caller's buffer at dataPos and raises no event, since the settings
        /// themselves do not change.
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
        /// Reads offsets 0 to 96 relative to dataPos with BitConverter, which follows the machine's
        /// byte order. The 2505-byte check compares only the whole buffer length and does not
        /// include dataPos; a read past the end of the array throws.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");

            // Unsigned hundredths become floats: a stored 9500 reads back as 95.0.
            _pmr1Minimum = BitConverter.ToUInt16(data, 0 + dataPos) / 100f;
            _pmr1Maximum = BitConverter.ToUInt16(data, 2 + dataPos) / 100f;
            _nos1Minimum = BitConverter.ToUInt16(data, 4 + dataPos) / 100f;
            _nos1Maximum = BitConverter.ToUInt16(data, 6 + dataPos) / 100f;
            _pmr2Minimum = BitConverter.ToUInt16(data, 8 + dataPos) / 100f;
            _pmr2Maximum = BitConverter.ToUInt16(data, 10 + dataPos) / 100f;
            _nos2Minimum = BitConverter.ToUInt16(data, 12 + dataPos) / 100f;
            _nos2Maximum = BitConverter.ToUInt16(data, 14 + dataPos) / 100f;
            // Read unscaled, at their natural widths of two bytes and one byte.
            _noh = BitConverter.ToUInt16(data, 16 + dataPos);
            _nol = data[18 + dataPos];
            // Enum bytes are cast without a range check, so a byte that matches no named member
            // still loads as that number.
            _velocityMedianFilter = (MedianFilterSizeType)data[19 + dataPos];
            _levelMedianFilter = (MedianFilterSizeType)data[20 + dataPos];
            _velocityMethod = (FloDarVelocityMethodType)data[21 + dataPos];
            // Read as signed hundredths, as the save writes it, so a negative (reversed)
            // multiplier comes back as written.
            _siteMultiplier = BitConverter.ToInt16(data, 22 + dataPos) / 100f;
            // From here, most values are four-byte single-precision floats copied bit for bit, so
            // they round-trip exactly.
            _minimumFftLimit = BitConverter.ToSingle(data, 24 + dataPos);
            _maximumFftLimit = BitConverter.ToSingle(data, 28 + dataPos);
            _minimumVelocityCutout = BitConverter.ToSingle(data, 32 + dataPos);
            _maximumVelocityCutout = BitConverter.ToSingle(data, 36 + dataPos);
            _lowLevelCutout = BitConverter.ToSingle(data, 40 + dataPos);
            _substituteVelocity = BitConverter.ToSingle(data, 44 + dataPos);
            _svsSource = (FloDarSvsSourceType)data[48 + dataPos];
            _ultrasonicSensor = (FloDarUltrasonicSensorType)data[49 + dataPos];
            _sensorHeight = BitConverter.ToSingle(data, 50 + dataPos);
            _sedimentHeight = BitConverter.ToSingle(data, 54 + dataPos);
            _levelCalibration = BitConverter.ToSingle(data, 58 + dataPos);
            // Any nonzero byte reads as true; the saver writes 1 or 0.
            _isSurchargeLevelAutoCalibrationEnabled = (data[62 + dataPos] != 0);
            // Offset 63 follows the one-byte flag at 62, so the later floats sit at odd offsets;
            // the block is packed with no padding.
            _surchargeLevelCalibration = BitConverter.ToSingle(data, 63 + dataPos);
            _surchargeLevelStabilityVariance = BitConverter.ToSingle(data, 67 + dataPos);
            _surchargeLevelTriggerCount = data[71 + dataPos];
            _surchargeLevelAutoCalMinimum = BitConverter.ToSingle(data, 72 + dataPos);
            _surchargeLevelAutoCalMaximum = BitConverter.ToSingle(data, 76 + dataPos);
            _isSvsSensorReversed = (data[80 + dataPos] != 0);
            // Read as hundredths: a stored 5000 reads back as 50.
            _svsConductivityTrigger = BitConverter.ToInt16(data, 81 + dataPos) / 100f;
            _svsTurnOnDistance = BitConverter.ToSingle(data, 83 + dataPos);
            _svsSwitchoverDistance = BitConverter.ToSingle(data, 87 + dataPos);
            _surchargeLevelTrigger = BitConverter.ToSingle(data, 91 + dataPos);
            _surchargeVelocityMultiplier = BitConverter.ToInt16(data, 95 + dataPos) / 100f;
        }

        /// <summary>
        /// Mirrors LoadFromBytesVersion1: each field goes to the same offset with the same width,
        /// and bytes outside dataPos to dataPos+96 are left untouched.
        /// </summary>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");

            // Multiplying by 100 and casting truncates toward zero, so 1.257 is written as 125 and
            // later loads as 1.25.
            Array.Copy(BitConverter.GetBytes((ushort)(_pmr1Minimum * 100f)), 0, data, 0 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_pmr1Maximum * 100f)), 0, data, 2 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_nos1Minimum * 100f)), 0, data, 4 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_nos1Maximum * 100f)), 0, data, 6 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_pmr2Minimum * 100f)), 0, data, 8 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_pmr2Maximum * 100f)), 0, data, 10 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_nos2Minimum * 100f)), 0, data, 12 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_nos2Maximum * 100f)), 0, data, 14 + dataPos, 2);
            // GetBytes on a ushort yields two bytes, matching the ToUInt16 read at offset 16.
            Array.Copy(BitConverter.GetBytes(_noh), 0, data, 16 + dataPos, 2);
            data[18 + dataPos] = _nol;
            data[19 + dataPos] = (byte)_velocityMedianFilter;
            data[20 + dataPos] = (byte)_levelMedianFilter;
            data[21 + dataPos] = (byte)_velocityMethod;
            // Cast to short rather than ushort, so a negative multiplier keeps its sign; for
            // example, 1.5 is written as 150.
            Array.Copy(BitConverter.GetBytes((short)(_siteMultiplier * 100f)), 0, data, 22 + dataPos, 2);
            // GetBytes on a float returns four bytes, which are copied whole to match the ToSingle
            // read.
            Array.Copy(BitConverter.GetBytes(_minimumFftLimit), 0, data, 24 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_maximumFftLimit), 0, data, 28 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_minimumVelocityCutout), 0, data, 32 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_maximumVelocityCutout), 0, data, 36 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_lowLevelCutout), 0, data, 40 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_substituteVelocity), 0, data, 44 + dataPos, 4);
            data[48 + dataPos] = (byte)_svsSource;
            data[49 + dataPos] = (byte)_ultrasonicSensor;
            Array.Copy(BitConverter.GetBytes(_sensorHeight), 0, data, 50 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_sedimentHeight), 0, data, 54 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_levelCalibration), 0, data, 58 + dataPos, 4);
            // The boolean becomes one byte holding 1 or 0.
            data[62 + dataPos] = (byte)(_isSurchargeLevelAutoCalibrationEnabled ? 1 : 0);
            Array.Copy(BitConverter.GetBytes(_surchargeLevelCalibration), 0, data, 63 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_surchargeLevelStabilityVariance), 0, data, 67 + dataPos, 4);
            data[71 + dataPos] = _surchargeLevelTriggerCount;
            Array.Copy(BitConverter.GetBytes(_surchargeLevelAutoCalMinimum), 0, data, 72 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_surchargeLevelAutoCalMaximum), 0, data, 76 + dataPos, 4);
            data[80 + dataPos] = (byte)(_isSvsSensorReversed ? 1 : 0);
            // Written as two bytes of hundredths; the default 50 becomes 5000.
            Array.Copy(BitConverter.GetBytes((ushort)(_svsConductivityTrigger * 100f)), 0, data, 81 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_svsTurnOnDistance), 0, data, 83 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_svsSwitchoverDistance), 0, data, 87 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_surchargeLevelTrigger), 0, data, 91 + dataPos, 4);
            // The final two bytes of the block, ending at dataPos+96.
            Array.Copy(BitConverter.GetBytes((short)(_surchargeVelocityMultiplier * 100f)), 0, data, 95 + dataPos, 2);
        }
    }
}
