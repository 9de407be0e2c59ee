/*
 * Holds one sensor port's FloDar program settings and converts them to and from a packed 97-byte
 * block inside a larger program buffer. Each property setter stores its value and raises
 * OnDataChanged with the property name. Clear and LoadFromBytes instead write the backing fields
 * directly and then raise a single notification with an empty name. The constructor fixes the port
 * and loads defaults without notifying, and LoadFromBytes resets to those same defaults before
 * parsing, so a load stopped by the version or size check leaves defaults and no event. Template
 * versions 1 to 3 share one layout, read by LoadFromBytesVersion1 and written by
 * SaveToBytesVersion1.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class FloDarSettings : IFloDarSettings
    {
        #region Private Fields

        /// <summary>
        /// These eight min/max pairs are floats in memory but are saved as unsigned 16-bit counts
        /// of hundredths, so the stored word holds only 0 to 655.35 at two decimals.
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
        /// _noh is saved as a raw 16-bit word and _nol as one raw byte, with no scaling, so their
        /// ranges are those of the C# types.
        /// </summary>
        private ushort _noh;
        private byte _nol;
        /// <summary>
        /// The enum-typed fields are each saved as a single byte holding the enum's numeric value.
        /// </summary>
        private MedianFilterSizeType _velocityMedianFilter;
        private MedianFilterSizeType _levelMedianFilter;
        private FloDarVelocityMethodType _velocityMethod;
        /// <summary>
        /// Saved as a signed 16-bit count of hundredths, so it holds -327.68 to 327.67 at two
        /// decimals, unlike the unsigned pairs above.
        /// </summary>
        private float _siteMultiplier;
        /// <summary>
        /// Most float fields from here on are saved as raw 4-byte values and round-trip bit for
        /// bit; _svsConductivityTrigger and _surchargeVelocityMultiplier are the two that are
        /// scaled to hundredths.
        /// </summary>
        private float _minimumFftLimit;
        private float _maximumFftLimit;
        private float _minimumVelocityCutout;
        private float _maximumVelocityCutout;
        private float _lowLevelCutout;
        private float _substituteVelocity;
        private FloDarSvsSourceType _svsSource;
        private FloDarUltrasonicSensorType _ultrasonicSensor;
        private float _sensorHeight;
        private float _sedimentHeight;
        private float _levelCalibration;
        /// <summary>
        /// Saved as one byte, 1 for true and 0 for false.
        /// </summary>
        private bool _isSurchargeLevelAutoCalibrationEnabled;
        private float _surchargeLevelCalibration;
        private float _surchargeLevelStabilityVariance;
        /// <summary>
        /// A single byte, so the count runs 0 to 255.
        /// </summary>
        private byte _surchargeLevelTriggerCount;
        private float _surchargeLevelAutoCalMinimum;
        private float _surchargeLevelAutoCalMaximum;
        private bool _isSvsSensorReversed;
        private float _svsConductivityTrigger;
        private float _svsTurnOnDistance;
        private float _svsSwitchoverDistance;
        private float _surchargeLevelTrigger;
        private float _surchargeVelocityMultiplier;
        
        #endregion	

        #region Public Constructors

        /// <summary>
        /// Only the four sensor ports are accepted; any other ChannelSourceType throws before a
        /// field is set. Clear(false) then fills every default without raising OnDataChanged.
        /// </summary>
        public FloDarSettings(ChannelSourceType channelSource)
        {
            if((channelSource != ChannelSourceType.SensorPort1) && 
                (channelSource != ChannelSourceType.SensorPort2) && 
                    (channelSource != ChannelSourceType.SensorPort3) && 
                        (channelSource != ChannelSourceType.SensorPort4))
            {
                throw new ArgumentOutOfRangeException("channelSource");
            }

            ChannelSource = channelSource;
            Clear(false);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Only the constructor assigns it, so the port stays fixed for the object's life and is
        /// not part of the byte layout.
        /// </summary>
        public ChannelSourceType ChannelSource { get; private set; }

        
        /// <summary>
        /// Every setter in this class follows this pattern: store the value, then raise
        /// OnDataChanged with the property's name, even when the new value equals the old one.
        /// Setters do no range checks, so the limits of the byte layout apply only when
        /// SaveToBytesVersion1 converts the value.
        /// </summary>
        public float Pmr1Minimum 
        {
            get { return _pmr1Minimum; }
            set 
            { 
                _pmr1Minimum = value;
                DoDataChanged("Pmr1Minimum");
            }
        }


        public float Pmr1Maximum 
        {
            get { return _pmr1Maximum; }
            set 
            { 
                _pmr1Maximum = value;
                DoDataChanged("Pmr1Maximum");
            }
        }


        public float Nos1Minimum 
        {
            get { return _nos1Minimum; }
            set 
            { 
                _nos1Minimum = value;
                DoDataChanged("Nos1Minimum");
            }
        }


        public float Nos1Maximum 
        {
            get { return _nos1Maximum; }
            set 
            { 
                _nos1Maximum = value;
                DoDataChanged("Nos1Maximum");
            }
        }


        public float Pmr2Minimum 
        {
            get { return _pmr2Minimum; }
            set 
            { 
                _pmr2Minimum = value;
                DoDataChanged("Pmr2Minimum");
            }
        }


        public float Pmr2Maximum 
        {
            get { return _pmr2Maximum; }
            set 
            { 
                _pmr2Maximum = value;
                DoDataChanged("Pmr2Maximum");
            }
        }


        public float Nos2Minimum 
        {
            get { return _nos2Minimum; }
            set 
            { 
                _nos2Minimum = value;
                DoDataChanged("Nos2Minimum");
            }
        }


        public float Nos2Maximum 
        {
            get { return _nos2Maximum; }
            set 
            { 
                _nos2Maximum = value;
                DoDataChanged("Nos2Maximum");
            }
        }


        public ushort Noh 
        {
            get { return _noh; }
            set 
            { 
                _noh = value;
                DoDataChanged("Noh");
            }
        }


        public byte Nol 
        {
            get { return _nol; }
            set 
            { 
                _nol = value;
                DoDataChanged("Nol");
            }
        }


        /// <summary>
        /// The median filter and method values are not checked against the enum's named members.
        /// </summary>
        public MedianFilterSizeType VelocityMedianFilter 
        {
            get { return _velocityMedianFilter; }
            set 
            { 
                _velocityMedianFilter = value;
                DoDataChanged("VelocityMedianFilter");
            }
        }


        public MedianFilterSizeType LevelMedianFilter 
        {
            get { return _levelMedianFilter; }
            set 
            { 
                _levelMedianFilter = value;
                DoDataChanged("LevelMedianFilter");
            }
        }


        public FloDarVelocityMethodType VelocityMethod 
        {
            get { return _velocityMethod; }
            set 
            { 
                _velocityMethod = value;
                DoDataChanged("VelocityMethod");
            }
        }


        public float SiteMultiplier 
        {
            get { return _siteMultiplier; }
            set 
            { 
                _siteMultiplier = value;
                DoDataChanged("SiteMultiplier");
            }
        }


        public float MinimumFftLimit
        {
            get { return _minimumFftLimit; }
            set 
            { 
                _minimumFftLimit = value;
                DoDataChanged("MinimumFftLimit");
            }
        }


        public float MaximumFftLimit 
        {
            get { return _maximumFftLimit; }
            set 
            { 
                _maximumFftLimit = value;
                DoDataChanged("MaximumFftLimit");
            }
        }


        public float MinimumVelocityCutout 
        {
            get { return _minimumVelocityCutout; }
            set 
            { 
                _minimumVelocityCutout = value;
                DoDataChanged("MinimumVelocityCutout");
            }
        }


        public float MaximumVelocityCutout 
        {
            get { return _maximumVelocityCutout; }
            set 
            { 
                _maximumVelocityCutout = value;
                DoDataChanged("MaximumVelocityCutout");
            }
        }


        public float LowLevelCutout 
        {
            get { return _lowLevelCutout; }
            set 
            { 
                _lowLevelCutout = value;
                DoDataChanged("LowLevelCutout");
            }
        }


        public float SubstituteVelocity 
        {
            get { return _substituteVelocity; }
            set 
            { 
                _substituteVelocity = value;
                DoDataChanged("SubstituteVelocity");
            }
        }


        public FloDarSvsSourceType SvsSource 
        {
            get { return _svsSource; }
            set 
            { 
                _svsSource = value;
                DoDataChanged("SvsSource");
            }
        }


        public FloDarUltrasonicSensorType UltrasonicSensor 
        {
            get { return _ultrasonicSensor; }
            set 
            { 
                _ultrasonicSensor = value;
                DoDataChanged("UltrasonicSensor");
            }
        }


        public float SensorHeight 
        {
            get { return _sensorHeight; }
            set 
            { 
                _sensorHeight = value;
                DoDataChanged("SensorHeight");
            }
        }


        public float SedimentHeight 
        {
            get { return _sedimentHeight; }
            set 
            { 
                _sedimentHeight = value;
                DoDataChanged("SedimentHeight");
            }
        }


        public float LevelCalibration 
        {
            get { return _levelCalibration; }
            set 
            { 
                _levelCalibration = value;
                DoDataChanged("LevelCalibration");
            }
        }


        public bool IsSurchargeLevelAutoCalibrationEnabled 
        {
            get { return _isSurchargeLevelAutoCalibrationEnabled; }
            set 
            { 
                _isSurchargeLevelAutoCalibrationEnabled = value;
                DoDataChanged("IsSurchargeLevelAutoCalibrationEnabled");
            }
        }


        public float SurchargeLevelCalibration 
        {
            get { return _surchargeLevelCalibration; }
            set 
            { 
                _surchargeLevelCalibration = value;
                DoDataChanged("SurchargeLevelCalibration");
            }
        }


        public float SurchargeLevelStabilityVariance 
        {
            get { return _surchargeLevelStabilityVariance; }
            set 
            { 
                _surchargeLevelStabilityVariance = value;
                DoDataChanged("SurchargeLevelStabilityVariance");
            }
        }


        public byte SurchargeLevelTriggerCount 
        {
            get { return _surchargeLevelTriggerCount; }
            set 
            { 
                _surchargeLevelTriggerCount = value;
                DoDataChanged("SurchargeLevelTriggerCount");
            }
        }


        public float SurchargeLevelAutoCalMinimum 
        {
            get { return _surchargeLevelAutoCalMinimum; }
            set 
            { 
                _surchargeLevelAutoCalMinimum = value;
                DoDataChanged("SurchargeLevelAutoCalMinimum");
            }
        }


        public float SurchargeLevelAutoCalMaximum 
        {
            get { return _surchargeLevelAutoCalMaximum; }
            set 
            { 
                _surchargeLevelAutoCalMaximum = value;
                DoDataChanged("SurchargeLevelAutoCalMaximum");
            }
        }


        public bool IsSvsSensorReversed 
        {
            get { return _isSvsSensorReversed; }
            set 
            { 
                _isSvsSensorReversed = value;
                DoDataChanged("IsSvsSensorReversed");
            }
        }


        public float SvsConductivityTrigger 
        {
            get { return _svsConductivityTrigger; }
            set 
            { 
                _svsConductivityTrigger = value;
                DoDataChanged("SvsConductivityTrigger");
            }
        }


        public float SvsTurnOnDistance 
        {
            get { return _svsTurnOnDistance; }
            set 
            { 
                _svsTurnOnDistance = value;
                DoDataChanged("SvsTurnOnDistance");
            }
        }


        public float SvsSwitchoverDistance 
        {
            get { return _svsSwitchoverDistance; }
            set 
            { 
                _svsSwitchoverDistance = value;
                DoDataChanged("SvsSwitchoverDistance");
            }
        }


        public float SurchargeLevelTrigger 
        {
            get { return _surchargeLevelTrigger; }
            set 
            { 
                _surchargeLevelTrigger = value;
                DoDataChanged("SurchargeLevelTrigger");
            }
        }


        public float SurchargeVelocityMultiplier 
        {
            get { return _surchargeVelocityMultiplier; }
            set 
            { 
                _surchargeVelocityMultiplier = value;
                DoDataChanged("SurchargeVelocityMultiplier");
            }
        }
        #endregion

        #region Delegates

        /// <summary>
        /// Raised with a property name after a single setter runs, or with an empty name after
        /// Clear() or a successful LoadFromBytes, when all fields were written at once.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        #endregion

        #region Protected 

        /// <summary>
        /// Does nothing when no handler is attached. Being protected virtual, it can be overridden
        /// by a subclass to act on every notification, including the empty-name ones from Clear and
        /// LoadFromBytes.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
            {
                OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Public reset: restores every default and raises one empty-name notification rather than
        /// one per field.
        /// </summary>
        public void Clear()
        {
            Clear(true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes the backing fields directly, bypassing the setters, so no per-field events fire;
        /// the flag decides whether one summary event follows. The constructor and LoadFromBytes
        /// pass false, the public Clear passes true.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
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
            _velocityMedianFilter =  MedianFilterSizeType.Filter5;
            _levelMedianFilter = MedianFilterSizeType.Filter5;
            _velocityMethod = FloDarVelocityMethodType.DirectMean;
            _siteMultiplier = 1;
            _minimumFftLimit = 0.06f;
            _maximumFftLimit = 20;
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
            _surchargeLevelAutoCalMinimum = -4;
            _surchargeLevelAutoCalMaximum = 4f;
            _isSvsSensorReversed = false;
            _svsConductivityTrigger = 50;
            _svsTurnOnDistance = 8f;
            _svsSwitchoverDistance = 7f;
            _surchargeLevelTrigger = 1f;
            _surchargeVelocityMultiplier = 1f;

            if (callDataChangedEvent)
            {
                DoDataChanged(string.Empty);
            }
        }

        /// <summary>
        /// The silent reset comes first so that if the version or size check throws, the object
        /// holds defaults and no event has fired. After a successful parse a single empty-name
        /// event reports the new values.
        /// </summary>
        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            Clear(false);
            // Versions 1, 2 and 3 share one layout for this block; any other version throws
            // ArgumentOutOfRangeException after the reset has already happened.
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

            DoDataChanged(string.Empty);
        }

        /// <summary>
        /// Writes in place into the caller's buffer and touches only the 97 bytes from dataPos; it
        /// changes no field and raises no event. An unknown version throws before any byte is
        /// written.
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
        /// Reads a packed, unaligned block: offsets run 0 to 96 past dataPos with no padding, so
        /// 4-byte floats sit at odd offsets such as 63 and 67. BitConverter reads in the host byte
        /// order. The length test covers the whole buffer, not the span from dataPos, so a dataPos
        /// too near the end raises BitConverter's own exception instead.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            // Unsigned hundredths: a stored 9500 reads back as 95.00 and a stored 200 as 2.00.
            _pmr1Minimum = BitConverter.ToUInt16(data, 0 + dataPos) / 100f;
            _pmr1Maximum = BitConverter.ToUInt16(data, 2 + dataPos) / 100f;
            _nos1Minimum = BitConverter.ToUInt16(data, 4 + dataPos) / 100f;
            _nos1Maximum = BitConverter.ToUInt16(data, 6 + dataPos) / 100f;
            _pmr2Minimum = BitConverter.ToUInt16(data, 8 + dataPos) / 100f;
            _pmr2Maximum = BitConverter.ToUInt16(data, 10 + dataPos) / 100f;
            _nos2Minimum = BitConverter.ToUInt16(data, 12 + dataPos) / 100f;
            _nos2Maximum = BitConverter.ToUInt16(data, 14 + dataPos) / 100f;
            // Raw values with no scaling: _noh from a 16-bit word, _nol from the single byte at
            // offset 18.
            _noh = BitConverter.ToUInt16(data, 16 + dataPos);
            _nol = data[18 + dataPos];
            // Any byte is cast to the enum, including values the enum does not name; no check
            // follows.
            _velocityMedianFilter = (MedianFilterSizeType)data[19 + dataPos];
            _levelMedianFilter = (MedianFilterSizeType)data[20 + dataPos];
            _velocityMethod = (FloDarVelocityMethodType)data[21 + dataPos];
            // Read as signed hundredths, as the save writes it, so a negative (reversed)
            // multiplier comes back as written.
            _siteMultiplier = BitConverter.ToInt16(data, 22 + dataPos) / 100f;
            // Raw 4-byte floats are copied bit for bit, so no scaling or rounding applies.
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
            // Any nonzero byte reads as true; the save side writes exactly 1 or 0.
            _isSurchargeLevelAutoCalibrationEnabled = data[62 + dataPos] != 0;
            _surchargeLevelCalibration = BitConverter.ToSingle(data, 63 + dataPos);
            _surchargeLevelStabilityVariance = BitConverter.ToSingle(data, 67 + dataPos);
            _surchargeLevelTriggerCount = data[71 + dataPos];
            _surchargeLevelAutoCalMinimum = BitConverter.ToSingle(data, 72 + dataPos);
            _surchargeLevelAutoCalMaximum = BitConverter.ToSingle(data, 76 + dataPos);
            _isSvsSensorReversed = data[80 + dataPos] != 0;
            _svsConductivityTrigger = BitConverter.ToInt16(data, 81 + dataPos) / 100f;
            _svsTurnOnDistance = BitConverter.ToSingle(data, 83 + dataPos);
            _svsSwitchoverDistance = BitConverter.ToSingle(data, 87 + dataPos);
            _surchargeLevelTrigger = BitConverter.ToSingle(data, 91 + dataPos);
            // Signed hundredths like the site multiplier at offset 22: a stored 100 reads back as
            // 1.00 and a stored -150 as -1.50.
            _surchargeVelocityMultiplier = BitConverter.ToInt16(data, 95 + dataPos) / 100f;
        }

        /// <summary>
        /// Mirrors LoadFromBytesVersion1 offset for offset and width for width; a change to one
        /// side needs the same change on the other, or saved programs read back shifted.
        /// </summary>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }
            
            // Stored as unsigned hundredths: 95 becomes 9500 and 2 becomes 200, each written as
            // two bytes in host order.
            Array.Copy(BitConverter.GetBytes((ushort)(_pmr1Minimum * 100)), 0, data, 0 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_pmr1Maximum * 100)), 0, data, 2 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_nos1Minimum * 100)), 0, data, 4 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_nos1Maximum * 100)), 0, data, 6 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_pmr2Minimum * 100)), 0, data, 8 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_pmr2Maximum * 100)), 0, data, 10 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_nos2Minimum * 100)), 0, data, 12 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(_nos2Maximum * 100)), 0, data, 14 + dataPos, 2);
            // _noh goes out unscaled in two bytes and _nol as the single byte at offset 18.
            Array.Copy(BitConverter.GetBytes(_noh), 0, data, 16 + dataPos, 2);
            data[18 + dataPos] = _nol;
            data[19 + dataPos] = (byte)_velocityMedianFilter;
            data[20 + dataPos] = (byte)_levelMedianFilter;
            data[21 + dataPos] = (byte)_velocityMethod;
            // The signed cast keeps a negative multiplier: -1.5 becomes -150, written as its
            // 16-bit two's-complement pattern.
            Array.Copy(BitConverter.GetBytes((short)(_siteMultiplier * 100)), 0, data, 22 + dataPos, 2);
            // Raw 4-byte floats, the same bits the loader reads back.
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
            // Booleans become exactly 1 or 0.
            data[62 + dataPos] = (byte)(_isSurchargeLevelAutoCalibrationEnabled ? 1 : 0);
            Array.Copy(BitConverter.GetBytes(_surchargeLevelCalibration), 0, data, 63 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_surchargeLevelStabilityVariance), 0, data, 67 + dataPos, 4);
            data[71 + dataPos] = _surchargeLevelTriggerCount;
            Array.Copy(BitConverter.GetBytes(_surchargeLevelAutoCalMinimum), 0, data, 72 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_surchargeLevelAutoCalMaximum), 0, data, 76 + dataPos, 4);
            data[80 + dataPos] = (byte)(_isSvsSensorReversed ? 1 : 0);
            Array.Copy(BitConverter.GetBytes((ushort)(_svsConductivityTrigger * 100)), 0, data, 81 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_svsTurnOnDistance), 0, data, 83 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_svsSwitchoverDistance), 0, data, 87 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_surchargeLevelTrigger), 0, data, 91 + dataPos, 4);
            // Last field of the block; its two bytes end at offset 96, which gives the 97-byte
            // block size.
            Array.Copy(BitConverter.GetBytes((short)(_surchargeVelocityMultiplier * 100)), 0, data, 95 + dataPos, 2);
        }

        #endregion
    }
}
