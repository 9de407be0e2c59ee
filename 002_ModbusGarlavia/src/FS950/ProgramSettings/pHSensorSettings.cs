/*
 * Holds the pH sensor settings of one sensor port, the AC frequency and the power mode. The
 * constructor accepts only the four sensor ports and then applies the defaults. Setters raise
 * OnDataChanged with the property name. The two settings load from and save to the first two bytes
 * of a block for template versions 1 to 3.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    #region Offset Constants

    /// <summary>
    /// AC frequency is at dataPos and power mode at dataPos + 1, one byte each.
    /// </summary>
    internal class pHSensorSettingsOffsets
    {
        public const int MinimumDataSize        = 2750;
        public const int AcFrequencyOffset      = 0;     // Byte
        public const int PowerModeOffset        = 1;     // Byte
    }

   #endregion Offset Constants

    #region pH Sensor Settings class

    public class pHSensorSettings : IpHSensorSettings
    {
        /// <summary>
        /// Rejects any source other than the four sensor ports before assigning anything.
        /// </summary>
        public pHSensorSettings(ChannelSourceType channelSource)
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

        #region IpHSensorSettings members

        public ChannelSourceType ChannelSource { get; private set; }

        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        private pHAcFrequencyType _acFrequency;
        private pHPowerModeType  _powerMode;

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

        #endregion IpHSensorSettings members

        protected virtual void DoDataChanged(String dataName)
        {
            var handler = OnDataChanged;
            if (handler != null)
                handler(this, new DataChangedEventArgs(dataName));
        }

        public void Clear()
        {
            Clear(true);
        }
        /// <summary>
        /// The defaults are 60 Hz and power-cycled mode; the public Clear also raises one
        /// empty-named event.
        /// </summary>
        private void Clear(Boolean callDataChangedEvent)
        {
            _acFrequency = pHAcFrequencyType.Hz60;
            _powerMode   = pHPowerModeType.PowerCycled;

            if (callDataChangedEvent)
                DoDataChanged("");
        }

        /// <summary>
        /// Resets before dispatching, so an unsupported version throws with the defaults already in
        /// place.
        /// </summary>
        internal void LoadFromBytes(Byte[] data, Int32 dataPos, Byte programTemplateVersion)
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

        internal void SaveToBytes(Byte[] data, Int32 dataPos, Byte programTemplateVersion)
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
        /// The size check compares the whole array length; both bytes are cast to their enums
        /// without validation.
        /// </summary>
        internal void LoadFromBytesVersion1(Byte[] data, Int32 dataPos)
        {
            if (data.Length < pHSensorSettingsOffsets.MinimumDataSize)
                throw new ArgumentException("Size incorrect.", "data");

            _acFrequency = (pHAcFrequencyType)data[dataPos + pHSensorSettingsOffsets.AcFrequencyOffset];
            _powerMode = (pHPowerModeType)data[dataPos + pHSensorSettingsOffsets.PowerModeOffset];
        }

        /// <summary>
        /// Writes only the two setting bytes; the rest of the block is left as it was.
        /// </summary>
        internal void SaveToBytesVersion1(Byte[] data, Int32 dataPos)
        {
            if (data.Length < pHSensorSettingsOffsets.MinimumDataSize)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            data[dataPos + pHSensorSettingsOffsets.AcFrequencyOffset] = (Byte)_acFrequency;
            data[dataPos + pHSensorSettingsOffsets.PowerModeOffset] = (Byte)_powerMode;
        }
    }

    #endregion pH Sensor Settings class
}
