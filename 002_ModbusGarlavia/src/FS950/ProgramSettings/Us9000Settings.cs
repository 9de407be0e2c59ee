/*
 * Holds the configuration of one US9000 sensor bound to a sensor port, and converts it to and from
 * a 29-byte record inside a larger buffer. The port is fixed at construction, and the instance
 * then starts at default values. Setters update single fields and raise the internal OnDataChanged
 * event with the property's name. LoadFromBytes clears, reads the version-1 layout for template
 * versions 1 to 3 and raises one event with an empty name, while SaveToBytes writes the same
 * layout. The bound port itself is never part of the record.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class Us9000Settings : IUs9000Settings
    {
        /// <summary>
        /// Only the four sensor-port channel sources are accepted; anything else throws
        /// ArgumentOutOfRangeException before any state is set.
        /// </summary>
        public Us9000Settings(ChannelSourceType channelSource)
        {
            switch (channelSource)
            {
                case ChannelSourceType.SensorPort1:
                case ChannelSourceType.SensorPort2:
                case ChannelSourceType.SensorPort3:
                case ChannelSourceType.SensorPort4:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("channelSource");
            }
            
            ChannelSource = channelSource;
            // Runs after the port is assigned; the silent form sets defaults without raising an
            // event.
            Clear(false);
        }

        #region Properties

        /// <summary>
        /// The private setter means the port cannot change after construction, and neither Clear
        /// nor a load touches it.
        /// </summary>
        public ChannelSourceType ChannelSource { get; private set; }

        #region Properties: US Settings

        /// <summary>
        /// Each setter below stores its value without validation and raises OnDataChanged with its
        /// own name, even when the value is unchanged.
        /// </summary>
        public Us9000SensorType SensorType 
        {
            get { return _sensorType; }
            set
            {
                _sensorType = value;
                DoDataChanged("SensorType");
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

        public float LevelOffset
        {
            get { return _levelOffset; }
            set
            {
                _levelOffset = value;
                DoDataChanged("LevelOffset");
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

        public byte InputRejectionFilterSize
        {
            get { return _inputRejectionFilterSize; }
            set
            {
                _inputRejectionFilterSize = value;
                DoDataChanged("InputRejectionFilterSize");
            }
        }

        public byte InputRejectionFilterUpper
        {
            get { return _inputRejectionFilterUpper; }
            set
            {
                _inputRejectionFilterUpper = value;
                DoDataChanged("InputRejectionFilterUpper");
            }
        }

        public byte InputRejectionFilterLower
        {
            get { return _inputRejectionFilterLower; }
            set
            {
                _inputRejectionFilterLower = value;
                DoDataChanged("InputRejectionFilterLower");
            }
        }

        public byte NumberOfHolds
        {
            get { return _numberOfHolds; }
            set
            {
                _numberOfHolds = value;
                DoDataChanged("NumberOfHolds");
            }
        }

        public float ZeroLevelDistance
        {
            get { return _zeroLevelDistance; }
            set
            {
                _zeroLevelDistance = value;
                DoDataChanged("ZeroLevelDistance");
            }
        }

        public byte SampleRate
        {
            get { return _sampleRate; }
            set
            {
                _sampleRate = value;
                DoDataChanged("SampleRate");
            }
        }

        public float MinimumDistance
        {
            get { return _minimumDistance; }
            set
            {
                _minimumDistance = value;
                DoDataChanged("MinimumDistance");
            }
        }

        public float MaximumDistance
        {
            get { return _maximumDistance; }
            set
            {
                _maximumDistance = value;
                DoDataChanged("MaximumDistance");
            }
        }

        public Us9000GainProfileType GainProfile
        {
            get { return _gainProfile; }
            set
            {
                _gainProfile = value;
                DoDataChanged("GainProfile");
            }
        }

        public byte TransmitPower
        {
            get { return _transmitPower; }
            set
            {
                _transmitPower = value;
                DoDataChanged("TransmitPower");
            }
        }

        #endregion Properties: US Settings
        #endregion Properties

        #region Private Fields
        
        private Us9000SensorType _sensorType;
        private float _sedimentHeight;
        private float _levelOffset;
        private MedianFilterSizeType _levelMedianFilter;
        private byte _inputRejectionFilterSize;
        private byte _inputRejectionFilterUpper;
        private byte _inputRejectionFilterLower;
        private byte _numberOfHolds;
        private float _zeroLevelDistance;
        private byte _sampleRate;
        private float _minimumDistance;
        private float _maximumDistance;
        private Us9000GainProfileType _gainProfile;
        private byte _transmitPower;

        #endregion Private Fields

        #region Events

        /// <summary>
        /// Internal, so only code in this assembly can subscribe. It is raised by the setters,
        /// Clear() and LoadFromBytes, but never by the constructor or SaveToBytes.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        #endregion Events

        #region Methods

        /// <summary>
        /// Skips the call when nothing is subscribed; a derived class can override it to change how
        /// every notification, including the empty-name ones, is delivered.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null) OnDataChanged(this, new DataChangedEventArgs(dataName));
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Writes fields directly and bypasses the setters, so at most the one empty-name event at
        /// the end is raised; ChannelSource keeps its constructed value.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _sensorType = Us9000SensorType.Downlooking;
            _sedimentHeight = 0f;
            _levelOffset = 0f;
            _levelMedianFilter = MedianFilterSizeType.None;
            _inputRejectionFilterSize = 16;
            _inputRejectionFilterUpper = 4;
            _inputRejectionFilterLower = 4;
            _numberOfHolds = 5;
            _zeroLevelDistance = 12f;
            _sampleRate = 4;
            _minimumDistance = 5.25f;
            _maximumDistance = 156f;
            _gainProfile = Us9000GainProfileType.FreeAirMid;
            _transmitPower = 10;
            
            if (callDataChangedEvent)
            {
                DoDataChanged("");
            }
        }

        #region Load/Save to bytes

        /// <summary>
        /// Clearing first means an unsupported version throws ArgumentOutOfRangeException with the
        /// settings already at defaults and no event raised; versions 1, 2 and 3 share one layout.
        /// </summary>
        internal void LoadFromBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            Clear(false);
            switch (programTemplateVersion)
            {
                case 3:
                case 2:
                case 1:
                    LoadFromBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
            // A single empty-name event announces that every field was replaced; it is skipped if
            // the read throws.
            DoDataChanged("");
        }

        /// <summary>
        /// Writes only into the caller's buffer, with no state change and no event; an unsupported
        /// version throws before any byte is written.
        /// </summary>
        internal void SaveToBytes(byte[] data, int dataPos, byte programTemplateVersion)
        {
            switch (programTemplateVersion)
            {
                case 3:
                case 2:
                case 1:
                    SaveToBytesVersion1(data, dataPos);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("programTemplateVersion");
            }
        }

        /// <summary>
        /// Reads the 29-byte record at offsets dataPos to dataPos + 28; the size check only
        /// requires the total buffer length to be at least 2750 bytes.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            // Enum casts accept any byte value, whether or not it names a member.
            _sensorType = (Us9000SensorType)data[0 + dataPos];
            // Floats take 4 bytes in the host's byte order: sediment height at 1, level offset at
            // 5, zero-level distance at 14, minimum distance at 19 and maximum distance at 23.
            // Single bytes fill offsets 9 to 13, 18, 27 and 28.
            _sedimentHeight = BitConverter.ToSingle(data, 1 + dataPos);
            _levelOffset = BitConverter.ToSingle(data, 5 + dataPos);
            _levelMedianFilter = (MedianFilterSizeType)data[9 + dataPos];
            _inputRejectionFilterSize = data[10 + dataPos];
            _inputRejectionFilterUpper = data[11 + dataPos];
            _inputRejectionFilterLower = data[12 + dataPos];
            _numberOfHolds = data[13 + dataPos];
            _zeroLevelDistance = BitConverter.ToSingle(data, 14 + dataPos);
            _sampleRate = data[18 + dataPos];
            _minimumDistance = BitConverter.ToSingle(data, 19 + dataPos);
            _maximumDistance = BitConverter.ToSingle(data, 23 + dataPos);
            _gainProfile = (Us9000GainProfileType)data[27 + dataPos];
            _transmitPower = data[28 + dataPos];
        }

        /// <summary>
        /// Mirrors LoadFromBytesVersion1 at the same offsets and copies each float as the four
        /// bytes BitConverter.GetBytes returns, so the two stay in step on the same machine.
        /// </summary>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            data[dataPos] = (byte)_sensorType;
            Array.Copy(BitConverter.GetBytes(_sedimentHeight), 0, data, 1 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_levelOffset), 0, data, 5 + dataPos, 4);
            data[9 + dataPos] = (byte)_levelMedianFilter;
            data[10 + dataPos] = _inputRejectionFilterSize;
            data[11 + dataPos] = _inputRejectionFilterUpper;
            data[12 + dataPos] = _inputRejectionFilterLower;
            data[13 + dataPos] = _numberOfHolds;
            Array.Copy(BitConverter.GetBytes(_zeroLevelDistance), 0, data, 14 + dataPos, 4);
            data[18 + dataPos] = _sampleRate;
            Array.Copy(BitConverter.GetBytes(_minimumDistance), 0, data, 19 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_maximumDistance), 0, data, 23 + dataPos, 4);
            data[27 + dataPos] = (byte)_gainProfile;
            data[28 + dataPos] = _transmitPower;
    }

        #endregion Load/Save to bytes

        #endregion Methods
    }
}
