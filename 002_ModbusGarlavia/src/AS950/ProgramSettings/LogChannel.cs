/*
 * LogChannel stores one logging channel's setup: which channel source is logged, its sensor, the
 * measured parameter, and a primary and secondary logging interval. Each setter raises
 * OnDataChanged with the property name, and Clear restores fixed defaults. The byte methods move
 * the five values as five consecutive single bytes at dataPos. Loading first resets silently, and
 * then raises one empty-name event.
 */
using System;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.ProgramSettings
{
    public class LogChannel : ILogChannel
    {
        private ChannelSourceType _logChannelSource;
        private SensorType _logChannelSensor;
        private ChannelType _logChannelParameter;
        private LoggingIntervalType _logChannelPrimaryInterval;
        private LoggingIntervalType _logChannelSecondaryInterval;

        /// <summary>
        /// Sets the defaults without raising an event, since no listener can be attached yet.
        /// </summary>
        public LogChannel()
        {
            Clear(false);
        }

        public ChannelSourceType LogChannelSource
        {
            get { return _logChannelSource; }
            set
            {
                _logChannelSource = value;
                DoDataChanged("LogChannelSource");
            }
        }

        public SensorType LogChannelSensor
        {
            get { return _logChannelSensor; }
            set
            {
                _logChannelSensor = value;
                DoDataChanged("LogChannelSensor");
            }
        }

        public ChannelType LogChannelParameter
        {
            get { return _logChannelParameter; }
            set
            {
                _logChannelParameter = value;
                DoDataChanged("LogChannelParameter");
            }
        }

        public LoggingIntervalType LogChannelPrimaryInterval
        {
            get { return _logChannelPrimaryInterval; }
            set
            {
                _logChannelPrimaryInterval = value;
                DoDataChanged("LogChannelPrimaryInterval");
            }
        }

        public LoggingIntervalType LogChannelSecondaryInterval
        {
            get { return _logChannelSecondaryInterval; }
            set
            {
                _logChannelSecondaryInterval = value;
                DoDataChanged("LogChannelSecondaryInterval");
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
        /// Defaults: source NotLogged, sensor NotDetected, parameter PowerSupply, and both
        /// intervals at 15 minutes.
        /// </summary>
        private void Clear(bool callDataChangedEvent)
        {
            _logChannelSource = ChannelSourceType.NotLogged;
            _logChannelSensor = SensorType.NotDetected;
            _logChannelParameter = ChannelType.PowerSupply;
            _logChannelPrimaryInterval = LoggingIntervalType.Minutes15;
            _logChannelSecondaryInterval = LoggingIntervalType.Minutes15;
            if (callDataChangedEvent) DoDataChanged("");
        }

        #endregion Private

        #region Modbus Data Conversion

        /// <summary>
        /// Template versions 1 to 3 share a layout; any other version throws after the reset has
        /// already happened.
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
            // The length test covers the whole buffer and does not depend on dataPos.
            if (data.Length < 2505) throw new ArgumentException("Size incorrect.", "data");
            int p = dataPos;
            // Each byte is cast straight to its enum; the value is not checked against the enum's
            // defined members.
            _logChannelSource = (ChannelSourceType)data[p++];
            _logChannelSensor = (SensorType)data[p++];
            _logChannelParameter = (ChannelType)data[p++];
            _logChannelPrimaryInterval = (LoggingIntervalType)data[p++];
            // The last field reads at dataPos + 4 without advancing p, so the record is exactly
            // five bytes.
            _logChannelSecondaryInterval = (LoggingIntervalType)data[p];
        }

        internal void SaveToBytesVersion1(byte[] data, int dataPos)
        {
            // Writes the same five-byte order that LoadFromBytesVersion1 reads, through the public
            // getters, and raises no event.
            if (data.Length < 2505) throw new ArgumentException("Size incorrect.", "data");
            int p = dataPos;
            data[p++] = (byte)LogChannelSource;
            data[p++] = (byte)LogChannelSensor;
            data[p++] = (byte)LogChannelParameter;
            data[p++] = (byte)LogChannelPrimaryInterval;
            data[p] = (byte)LogChannelSecondaryInterval;
        }

        #endregion Modbus Data Conversion
    }
}
