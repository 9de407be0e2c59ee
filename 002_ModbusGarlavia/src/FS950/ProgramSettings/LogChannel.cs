/*
 * Holds the settings of one logging channel: its source, sensor type, logged parameter, primary
 * and secondary intervals and a unit. Each property setter raises OnDataChanged with the property
 * name. LoadFromBytes resets the fields, reads five single-byte fields from the start of a block
 * and raises one event. SaveToBytes writes the same five bytes back.
 */
using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSettings
{
    #region Offset Constants

    /// <summary>
    /// Each field is one byte, at offsets 0 to 4 from dataPos.
    /// </summary>
    internal class LogChannelOffsets
    {
        /// <summary>
        /// Compared against the length of the whole array, not against the bytes left after
        /// dataPos.
        /// </summary>
        public const Int32 MinimumDataSize                      = 2750;
        public const Int32 LogChannelSourceOffset               = 0;  // Byte
        public const Int32 ChannelSensorTypeOffset              = 1;  // Byte
        public const Int32 LogChannelParameterOffset            = 2;  // Byte
        public const Int32 LogChannelPrimaryIntervalOffset      = 3;  // Byte
        public const Int32 LogChannelSecondaryIntervalOffset    = 4;  // Byte
    }

   #endregion Offset Constants

    #region Logging Channel class

    public class LogChannel : ILogChannel
    {
        /// <summary>
        /// Resets the fields to their defaults without raising an event, since nothing can be
        /// subscribed yet.
        /// </summary>
        public LogChannel()
        {
            Clear(false);
        }

        #region ILogChannel members

        internal event EventHandler<DataChangedEventArgs> OnDataChanged;

        private ChannelSourceType   _logChannelSource;
        private SensorType          _logChannelSensor;
        private ChannelType         _logChannelParameter;
        private LoggingIntervalType _logChannelPrimaryInterval;
        private LoggingIntervalType _logChannelSecondaryInterval;

        private UnitType _unit;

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

        public UnitType Unit 
        {
            get { return _unit; }
            set
            {
                _unit = value;
                DoDataChanged("Unit");
            }
        }

        #endregion ILogChannel members

        /// <summary>
        /// The handler is copied to a local so that a concurrent unsubscribe cannot turn it null
        /// after the check.
        /// </summary>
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
        private void Clear(Boolean callDataChangedEvent)
        {
            // The defaults are an unlogged source, no detected sensor, the power-supply parameter
            // and 15-minute primary and secondary intervals.
            _logChannelSource               = ChannelSourceType.NotLogged;
            _logChannelSensor               = SensorType.NotDetected;
            _logChannelParameter            = ChannelType.PowerSupply;
            _logChannelPrimaryInterval      = LoggingIntervalType.Minutes15;
            _logChannelSecondaryInterval    = LoggingIntervalType.Minutes15;

            if (callDataChangedEvent)
                DoDataChanged("");
        }

        /// <summary>
        /// Clears first, so an unsupported version leaves the defaults in place and throws;
        /// template versions 1 to 3 share one layout, and one empty-named event follows a
        /// successful load.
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
        /// Each byte is cast straight to its enum, so a byte with no named member still becomes
        /// that numeric enum value.
        /// </summary>
        internal void LoadFromBytesVersion1(Byte[] data, Int32 dataPos)
        {
            if (data.Length < LogChannelOffsets.MinimumDataSize)
                throw new ArgumentException("Size incorrect.", "data");

            _logChannelSource = (ChannelSourceType)data[dataPos + LogChannelOffsets.LogChannelSourceOffset];
            _logChannelSensor = (SensorType)data[dataPos + LogChannelOffsets.ChannelSensorTypeOffset];
            _logChannelParameter = (ChannelType)data[dataPos + LogChannelOffsets.LogChannelParameterOffset];
            _logChannelPrimaryInterval = (LoggingIntervalType)data[dataPos + LogChannelOffsets.LogChannelPrimaryIntervalOffset];
            _logChannelSecondaryInterval = (LoggingIntervalType)data[dataPos + LogChannelOffsets.LogChannelSecondaryIntervalOffset];
        }

        /// <summary>
        /// Writes exactly five bytes and touches nothing else in the block.
        /// </summary>
        internal void SaveToBytesVersion1(Byte[] data, Int32 dataPos)
        {
            if (data.Length < LogChannelOffsets.MinimumDataSize)
            {
                throw new ArgumentException("Size incorrect.", "data");
            }

            data[dataPos + LogChannelOffsets.LogChannelSourceOffset] = (Byte)_logChannelSource;
            data[dataPos + LogChannelOffsets.ChannelSensorTypeOffset] = (Byte)_logChannelSensor;
            data[dataPos + LogChannelOffsets.LogChannelParameterOffset] = (Byte)_logChannelParameter;
            data[dataPos + LogChannelOffsets.LogChannelPrimaryIntervalOffset] = (Byte)_logChannelPrimaryInterval;
            data[dataPos + LogChannelOffsets.LogChannelSecondaryIntervalOffset] = (Byte)_logChannelSecondaryInterval;
        }
    }

    #endregion Logging Channel class
}
