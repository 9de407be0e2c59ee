/*
 * Holds the settings for one sensor port as seven private fields and converts them to and from a
 * fixed 19-byte block inside a larger program byte buffer. Every property setter stores its value
 * and then raises OnDataChanged with the property's name. Clear and LoadFromBytes reset or replace
 * all fields directly, then raise the event once with an empty name. LoadFromBytes and SaveToBytes
 * accept program template versions 1 to 3, which all use the Version1 layout, and throw for any
 * other version.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public class Bl9000Settings : IBl9000Settings
    {
        /// <summary>
        /// Initial values come from Clear(false) in the constructor, not from field initialisers.
        /// </summary>
        private float _levelCalibration;
        private float _levelAdjust;
        private BubblerRateType _bubblerRate;
        private bool _isPurgeEnabled;
        private byte _purgeRate;
        private float _sediment;
        private float _sensorOffset;

        /// <summary>
        /// Rejects any channel source other than the four sensor ports, so the instance never holds
        /// another source.
        /// </summary>
        public Bl9000Settings(ChannelSourceType channelSource)
        {
            if (channelSource != ChannelSourceType.SensorPort1 &&
                channelSource != ChannelSourceType.SensorPort2 &&
                channelSource != ChannelSourceType.SensorPort3 &&
                channelSource != ChannelSourceType.SensorPort4)
            {
                throw new ArgumentOutOfRangeException("channelSource");
            }

            this.ChannelSource = channelSource;
            // No event is raised here because nothing can have subscribed before construction
            // finishes.
            Clear(false);
        }

        public ChannelSourceType ChannelSource { get; private set; }

        public float LevelCalibration
        {
            get { return _levelCalibration; }
            set
            {
                _levelCalibration = value;
                DoDataChanged("LevelCalibration");
            }
        }

        public float LevelAdjust
        {
            get { return _levelAdjust; }
            set
            {
                _levelAdjust = value;
                DoDataChanged("LevelAdjust");
            }
        }

        public BubblerRateType BubblerRate
        {
            get { return _bubblerRate; }
            set
            {
                _bubblerRate = value;
                this.DoDataChanged("BubblerRate");
            }
        }

        public bool IsPurgeEnabled
        {
            get { return _isPurgeEnabled; }
            set
            {
                _isPurgeEnabled = value;
                DoDataChanged("IsPurgeEnabled");
            }
        }

        public byte PurgeRate
        {
            get { return _purgeRate; }
            set
            {
                _purgeRate = value;
                DoDataChanged("PurgeRate");
            }
        }

        public float Sediment
        {
            get { return _sediment; }
            set
            {
                _sediment = value;
                DoDataChanged("Sediment");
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

        /// <summary>
        /// Setters raise this even when the new value equals the old one.
        /// </summary>
        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        protected virtual void DoDataChanged(string dataName)
        {
            if (OnDataChanged != null)
            {
                OnDataChanged(this, new DataChangedEventArgs(dataName));
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Restores the defaults: zero for the floats, Standard bubbler rate, purge enabled at rate
        /// 30. The event is only raised when the caller passes true.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _levelCalibration = 0;
            _levelAdjust = 0;
            _bubblerRate = BubblerRateType.Standard;
            _isPurgeEnabled = true;
            _purgeRate = 30;
            _sediment = 0;
            _sensorOffset = 0;

            if (callDataChangedEvent)
            {
                DoDataChanged("");
            }
        }

        /// <summary>
        /// Clears first so that every field starts from its default. If the version is rejected or
        /// a read throws, no event is raised and the object keeps whatever had been set by then.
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

            // A single event with an empty name follows the bulk load, rather than one event per
            // field.
            DoDataChanged("");
        }

        /// <summary>
        /// Writes into the caller's buffer only and raises no event.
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
        /// The layout starts at dataPos: calibration at 0–3, adjust at 4–7, bubbler rate at 8,
        /// purge flag at 9, purge rate at 10, sediment at 11–14 and offset at 15–18. For example,
        /// with dataPos 100 the offset is read from bytes 115–118.
        /// </summary>
        internal void LoadFromBytesVersion1(byte[] data, int dataPos)
        {
            // The check compares the buffer's total length against 2750 and does not take dataPos
            // into account.
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            _levelCalibration = BitConverter.ToSingle(data, dataPos);
            _levelAdjust = BitConverter.ToSingle(data, 4 + dataPos);
            _bubblerRate = (BubblerRateType)data[8 + dataPos];
            // Any nonzero byte reads as enabled, while saving always writes exactly 0 or 1.
            _isPurgeEnabled = data[9 + dataPos] != 0;
            _purgeRate = data[10 + dataPos];
            // The floats use BitConverter, so their byte order follows the machine's endianness.
            _sediment = BitConverter.ToSingle(data, 11 + dataPos);
            _sensorOffset = BitConverter.ToSingle(data, 15 + dataPos);
        }

        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2750)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            Array.Copy(BitConverter.GetBytes(_levelCalibration), 0, data, dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_levelAdjust), 0, data, 4 + dataPos, 4);
            // This must stay at the same offset that LoadFromBytesVersion1 reads, or a saved block
            // will not load back correctly.
            data[8 + dataPos] = (byte)_bubblerRate;
            data[9 + dataPos] = (byte)(_isPurgeEnabled ? 1 : 0);
            data[10 + dataPos] = _purgeRate;
            Array.Copy(BitConverter.GetBytes(_sediment), 0, data, 11 + dataPos, 4);
            Array.Copy(BitConverter.GetBytes(_sensorOffset), 0, data, 15 + dataPos, 4);
        }
    }
}
