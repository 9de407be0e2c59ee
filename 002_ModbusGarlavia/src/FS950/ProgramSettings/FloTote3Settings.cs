/*
 * Holds one sensor port's FloTote3 program settings and converts them to and from a packed 33-byte
 * block inside a larger program buffer. Setters store a value and raise OnDataChanged with the
 * property name; Clear and LoadFromBytes write the fields directly and raise one empty-name
 * notification instead. The constructor fixes the port and loads defaults silently, and
 * LoadFromBytes resets to those defaults before parsing, so a version or size failure leaves
 * defaults with no event. Template versions 1 to 3 share one layout.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class FloTote3Settings : IFloTote3Settings
    {
        #region Private Fields

        /// <summary>
        /// In the byte layout _numberOfSamples is one byte, _siteCoefficient is unsigned
        /// ten-thousandths, the two median filters are single bytes, and the remaining floats are
        /// raw 4-byte values.
        /// </summary>
        private byte _numberOfSamples;
        private float _siteCoefficient;
        private float _lowLevelCutout;
        private float _badVelocityMinimum;
        private float _badVelocityMaximum;
        private float _substituteVelocity;
        private MedianFilterSizeType _velocityMedianFilter;
        private MedianFilterSizeType _levelMedianFilter;
        private float _levelCalibration;
        private float _sensorOffset;
        private float _sedimentHeight;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Accepts only SensorPort1 to SensorPort4 and throws for any other port; defaults then
        /// load without notifying.
        /// </summary>
        public FloTote3Settings(ChannelSourceType channelSource)
        {
            if ((channelSource != ChannelSourceType.SensorPort1) &&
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

        public ChannelSourceType ChannelSource { get; private set; }


        /// <summary>
        /// Every setter here stores the value and raises OnDataChanged with its name on each
        /// assignment, with no range check.
        /// </summary>
        public byte NumberOfSamples
        {
            get { return _numberOfSamples; }
            set 
            { 
                _numberOfSamples = value;
                DoDataChanged("NumberOfSamples");
            }
        }


        public float SiteCoefficient
        {
            get { return _siteCoefficient; }
            set 
            { 
                _siteCoefficient = value;
                DoDataChanged("SiteCoefficient"); 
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


        public float BadVelocityMinimum 
        {
            get { return _badVelocityMinimum; }
            set 
            { 
                _badVelocityMinimum = value;
                DoDataChanged("BadVelocityMinimum"); 
            }
        }


        public float BadVelocityMaximum 
        {
            get { return _badVelocityMaximum; }
            set 
            { 
                _badVelocityMaximum = value;
                DoDataChanged("BadVelocityMaximum"); 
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


        public float LevelCalibration 
        {
            get { return _levelCalibration; }
            set 
            { 
                _levelCalibration = value;
                DoDataChanged("LevelCalibration"); 
            }
        }


        public float SensorOffset 
        {
            get { return _sensorOffset; }
            set 
            { 
                _sensorOffset = value;
                DoDataChanged("SensorOffset"); 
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
        #endregion
 
        #region Delegates

        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        #endregion

        #region Protected 

        /// <summary>
        /// Does nothing without handlers; a subclass can override it to act on every notification.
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

        public void Clear()
        {
            Clear(true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fields are written directly so no per-field events fire; only the public Clear passes
        /// true and gets the single summary event.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _numberOfSamples = 2;
            _siteCoefficient = 0.011f;
            _lowLevelCutout = 1.1f;
            _badVelocityMinimum = -0.1f;
            _badVelocityMaximum = 0.1f;
            _substituteVelocity = 0;
            _velocityMedianFilter = MedianFilterSizeType.Filter5;
            _levelMedianFilter = MedianFilterSizeType.Filter5;
            _levelCalibration = 0;
            _sensorOffset = 0.4f;
            _sedimentHeight = 0;

            if (callDataChangedEvent)
            {
                DoDataChanged(string.Empty);
            }
        }

        /// <summary>
        /// Same order as the FloDar loader: silent reset, parse, then one empty-name event only
        /// after a successful parse.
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

            DoDataChanged(string.Empty);
        }

        /// <summary>
        /// Writes only the 33 bytes from dataPos and raises no event; an unknown version throws
        /// before anything is written.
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
        /// Offsets run 0 to 32 past dataPos with no padding. The level median filter sits last at
        /// 32, apart from the velocity filter at 19, so the byte order differs from the field
        /// order. The length test covers the whole buffer, not the span from dataPos.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }
            
            _numberOfSamples = data[0 + dataPos];
            // Ten-thousandths: a stored 110 reads back as 0.011, a stored 10000 as 1.0.
            _siteCoefficient = BitConverter.ToUInt16(data, 1 + dataPos) / 10000f;
            _lowLevelCutout = BitConverter.ToSingle(data, 3 + dataPos);
            _badVelocityMinimum = BitConverter.ToSingle(data, 7 + dataPos);
            _badVelocityMaximum = BitConverter.ToSingle(data, 11 + dataPos);
            _substituteVelocity = BitConverter.ToSingle(data, 15 + dataPos);
            // Any byte is cast to the enum without checking it against the named members.
            _velocityMedianFilter = (MedianFilterSizeType)data[19 + dataPos];
            _levelCalibration = BitConverter.ToSingle(data, 20 + dataPos);
            _sensorOffset = BitConverter.ToSingle(data, 24 + dataPos);
            _sedimentHeight = BitConverter.ToSingle(data, 28 + dataPos);
            _levelMedianFilter = (MedianFilterSizeType)data[32 + dataPos];
        }

        /// <summary>
        /// Mirrors LoadFromBytesVersion1 offset for offset; the site coefficient is the only scaled
        /// field, so it is the only one rounded.
        /// </summary>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }
          
            data[0 + dataPos] = _numberOfSamples;
            // Rounded after scaling, so float error does not drop one unit: 0.011 times 10000
            // gives 110. Negative values do not fit in the unsigned word.
            Array.Copy(BitConverter.GetBytes((ushort)Math.Round(_siteCoefficient * 10000)), 0, data, 1 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_lowLevelCutout), 0, data, 3 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_badVelocityMinimum), 0, data, 7 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_badVelocityMaximum), 0, data, 11 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_substituteVelocity), 0, data, 15 + dataPos, 4);
            data[19 + dataPos] = (byte)_velocityMedianFilter;
            Array.Copy(BitConverter.GetBytes(_levelCalibration), 0, data, 20 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_sensorOffset), 0, data, 24 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_sedimentHeight), 0, data, 28 + dataPos, 4);
            // Last byte of the block, at offset 32, giving the 33-byte size.
            data[32 + dataPos] = (byte)_levelMedianFilter;
        }
        #endregion
    }
}
