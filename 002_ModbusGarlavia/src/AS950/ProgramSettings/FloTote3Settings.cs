/*
 * Holds the settings of one FloTote3 channel, bound to sensor port 1 or 2, and converts them to
 * and from a packed 33-byte block at a given position in a program buffer. Setters store a value
 * and raise OnDataChanged with the property's name, while Clear and a finished load raise one
 * event with an empty name. LoadFromBytes resets to defaults and then uses the version 1 layout
 * for template versions 1 to 3. SaveToBytes writes the same offsets back.
 */
using System;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public class FloTote3Settings: IFloTote3Settings
    {
        /// <summary>
        /// The constructor runs Clear(false), which repeats these initializers, so Clear decides
        /// the starting values; the two median filters get theirs only there.
        /// </summary>
        private byte _numberOfSamples = 2;
        /// <summary>
        /// The site coefficient keeps four decimals in the record: 0.011 is saved as 110
        /// ten-thousandths.
        /// </summary>
        private float _siteCoefficient = 0.011f;
        private float _lowLevelCutout = 1.1f;
        private float _badVelocityMinimum = -0.1f;
        private float _badVelocityMaximum = 0.1f;
        private float _substituteVelocity;
        private MedianFilterSizeType _velocityMedianFilter;
        private MedianFilterSizeType _levelMedianFilter;
        private float _levelCalibration;
        private float _sensorOffset = 0.4f;
        private float _sedimentHeight;

        /// <summary>
        /// Only sensor ports 1 and 2 are accepted. Defaults are then applied without an event,
        /// since nothing can be subscribed yet.
        /// </summary>
        public FloTote3Settings(ChannelSourceType channelSource)
        {
            if (channelSource != ChannelSourceType.SensorPort1 && channelSource != ChannelSourceType.SensorPort2)
                throw new ArgumentOutOfRangeException("channelSource");

            ChannelSource = channelSource;
            Clear(false);
        }

        public ChannelSourceType ChannelSource { get; private set; }

        /// <summary>Returns or sets the number of samples.</summary>
        public byte NumberOfSamples
        {
            get { return _numberOfSamples; }
            // Stored as one raw byte, so values run from 0 to 255.
            set {
                _numberOfSamples = value;
                DoDataChanged("NumberOfSamples");
            }
        }

        /// <summary>Returns or sets site coefficient.</summary>
        public float SiteCoefficient
        {
            get { return _siteCoefficient; }
            set {
                _siteCoefficient = value;
                DoDataChanged("SiteCoefficient");
            }
        }

        /// <summary>Returns or sets low signal cutout.</summary>
        public float LowLevelCutout
        {
            get { return _lowLevelCutout; }
            set {
                _lowLevelCutout = value;
                DoDataChanged("LowLevelCutout");
            }
        }

        /// <summary>Returns or sets bad velocity min.</summary>
        public float BadVelocityMinimum
        {
            get { return _badVelocityMinimum; }
            set {
                _badVelocityMinimum = value;
                DoDataChanged("BadVelocityMinimum");
            }
        }

        /// <summary>Returns or sets bad velocity max.</summary>
        public float BadVelocityMaximum
        {
            get { return _badVelocityMaximum; }
            set {
                _badVelocityMaximum = value;
                DoDataChanged("BadVelocityMaximum");
            }
        }

        /// <summary>Returns or sets substitute velocity.</summary>
        public float SubstituteVelocity
        {
            get { return _substituteVelocity; }
            set {
                _substituteVelocity = value;
                DoDataChanged("SubstituteVelocity");
            }
        }

        /// <summary>Returns or sets the velocity median filter size.</summary>
        public MedianFilterSizeType VelocityMedianFilter
        {
            get { return _velocityMedianFilter; }
            set {
                _velocityMedianFilter = value;
                DoDataChanged("VelocityMedianFilter");
            }
        }

        /// <summary>Returns or sets the level median filter size.</summary>
        public MedianFilterSizeType LevelMedianFilter
        {
            get { return _levelMedianFilter; }
            set {
                _levelMedianFilter = value;
                DoDataChanged("LevelMedianFilter");
            }
        }
        
        /// <summary>Returns or sets level calibration.</summary>
        public float LevelCalibration
        {
            get { return _levelCalibration; }
            set {
                _levelCalibration = value;
                DoDataChanged("LevelCalibration");
            }
        }

        /// <summary>Returns or sets sensor offset.</summary>
        public float SensorOffset
        {
            get { return _sensorOffset; }
            set {
                _sensorOffset = value;
                DoDataChanged("SensorOffset");
            }
        }

        /// <summary>Returns or sets sediment height.</summary>
        public float SedimentHeight
        {
            get { return _sedimentHeight; }
            set {
                _sedimentHeight = value;
                DoDataChanged("SedimentHeight");
            }
        }

        /// <summary>
        /// Internal event; an empty name signals a reset or a full load rather than one property.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
                OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Assigns fields directly so no per-property events fire; with the flag set, one summary
        /// event follows.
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
                DoDataChanged("");
        }

        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            // The reset comes before the version check, so an unknown version throws with the
            // defaults already in place and no event raised.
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

            DoDataChanged("");
        }

        /// <summary>
        /// Only writes to the buffer; no event, since the object is unchanged.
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
        /// Reads offsets 0 to 32 relative to dataPos. The 2505-byte check covers the whole buffer,
        /// not dataPos.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");

            _numberOfSamples = data[0 + dataPos];
            // Unsigned ten-thousandths: a stored 110 reads back as 0.011.
            _siteCoefficient = BitConverter.ToUInt16(data, 1 + dataPos) / 10000f;
            _lowLevelCutout = BitConverter.ToSingle(data, 3 + dataPos);
            _badVelocityMinimum = BitConverter.ToSingle(data, 7 + dataPos);
            _badVelocityMaximum = BitConverter.ToSingle(data, 11 + dataPos);
            _substituteVelocity = BitConverter.ToSingle(data, 15 + dataPos);
            // The velocity filter byte sits at 19, but the level filter is at 32, after the
            // floats, so the byte order differs from the field declarations; the saver uses the
            // same positions.
            _velocityMedianFilter = (MedianFilterSizeType)data[19 + dataPos];
            _levelCalibration = BitConverter.ToSingle(data, 20 + dataPos);
            _sensorOffset = BitConverter.ToSingle(data, 24 + dataPos);
            _sedimentHeight = BitConverter.ToSingle(data, 28 + dataPos);
            // Enum bytes are cast as they are, with no check that they name a member.
            _levelMedianFilter = (MedianFilterSizeType)data[32 + dataPos];
        }

        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2505)
                throw new ArgumentException("Size incorrect.", "data");

            // One raw byte, matching the read at offset 0.
            data[0 + dataPos] = _numberOfSamples;
            // Rounded to the nearest ten-thousandth; the conversion to ushort saturates, so the
            // stored value lies between 0 and 6.5535.
            Array.Copy(BitConverter.GetBytes((ushort)Math.Round((double)_siteCoefficient * 10000d)), 0, data, 1 + dataPos, 2);
            Array.Copy(BitConverter.GetBytes(_lowLevelCutout), 0, data, 3 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_badVelocityMinimum), 0, data, 7 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_badVelocityMaximum), 0, data, 11 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_substituteVelocity), 0, data, 15 + dataPos, 4);
            data[19 + dataPos] = (byte)_velocityMedianFilter;
            Array.Copy(BitConverter.GetBytes(_levelCalibration), 0, data, 20 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_sensorOffset), 0, data, 24 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_sedimentHeight), 0, data, 28 + dataPos, 4);
            // The last byte of the block, at dataPos+32.
            data[32 + dataPos] = (byte)_levelMedianFilter;
        }
    }
}
