/*
 * pHSensorSettings keeps the pH sensor settings for one sensor port: AC frequency and power mode.
 * Each setter raises OnDataChanged with the property name, and Clear restores 60 Hz and
 * power-cycled mode. The byte methods move the two values as two consecutive bytes at dataPos.
 */
using System;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public class pHSensorSettings : IpHSensorSettings
    {
        private pHAcFrequencyType _acFrequency;
        private pHPowerModeType _powerMode;

        /// <summary>
        /// Only the two sensor ports are accepted; any other channel source throws before anything
        /// is stored.
        /// </summary>
        public pHSensorSettings(ChannelSourceType channelSource)
        {
            if (channelSource != ChannelSourceType.SensorPort1 &&
                channelSource != ChannelSourceType.SensorPort2) throw new ArgumentOutOfRangeException("channelSource");
            ChannelSource = channelSource;
            Clear(false);
        }

        public ChannelSourceType ChannelSource { get; private set; }

        public pHAcFrequencyType AcFrequency
        {
            get { return _acFrequency; }
            set
            {
                _acFrequency = value;
                DoDataChanged("AcFrequency");
            }
        }

        public pHPowerModeType PowerMode
        {
            get { return _powerMode; }
            set
            {
                _powerMode = value;
                DoDataChanged("PowerMode");
            }
        }

        #region Event Handlers

        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        /// <summary>
        /// The delegate is copied to a local first, so an unsubscribe between the null test and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected virtual void DoDataChanged(string dataName)
        {
            EventHandler<DataChangedEventArgs> handler = OnDataChanged;
            if (handler != null) handler(this, new DataChangedEventArgs(dataName));
        }

        #endregion Event Handlers

        #region Private

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Writes the fields directly, so the reset raises at most one event, and none when called
        /// from the constructor or a load.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _acFrequency = pHAcFrequencyType.Hz60;
            _powerMode = pHPowerModeType.PowerCycled;
            if (callDataChangedEvent) DoDataChanged("");
        }

        #endregion Private

        #region Modbus Data Conversion

        /// <summary>
        /// Resets silently before reading, and raises one empty-name event afterwards. Template
        /// versions outside 1 to 3 throw after the reset.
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
            DoDataChanged("");
        }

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
            // The length test covers the whole buffer and does not depend on dataPos. The bytes
            // are cast to the enums without checking them against defined values.
            if (data.Length < 2505) throw new ArgumentException("Size incorrect.", "data");
            int p = dataPos;
            _acFrequency = (pHAcFrequencyType)data[p++];
            _powerMode = (pHPowerModeType)data[p];
        }

        /// <summary>
        /// Writes the same two-byte order the loader reads, and raises no event.
        /// </summary>
        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            if (data.Length < 2505) throw new ArgumentException("Size incorrect.", "data");
            int p = dataPos;
            data[p++] = (byte)AcFrequency;
            data[p] = (byte)PowerMode;
        }

        #endregion Modbus Data Conversion
    }
}
