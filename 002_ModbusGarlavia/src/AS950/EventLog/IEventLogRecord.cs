using System;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.EventLog
{
    /// <summary>
    /// Event log record interface.
    /// </summary>
    public interface IEventLogRecord
    {
        #region Properties

        #region Time

        /// <summary>
        /// Gets the seconds by since Y2K.
        /// </summary>
        uint SecondsSinceY2K { get; }

        /// <summary>
        /// Gets the logged record time.
        /// </summary>
        DateTime RecordTime { get; }

        #endregion

        /// <summary>
        /// Gets the event id.
        /// </summary>
        ushort EventId { get; }

        /// <summary>
        /// Gets the parameter 1 data type.
        /// </summary>
        EventDataType Param1DataType { get; }

        /// <summary>
        /// Gets the parameter 1 precision.
        /// </summary>
        byte Param1Precision { get; }

        /// <summary>
        /// Gets the parameter 1 data.
        /// </summary>
        object Parmeter1Data { get; }

        /// <summary>
        /// Gets the parameter 2 data type.
        /// </summary>
        EventDataType Param2DataType { get; }

        /// <summary>
        /// Gets the parameter 2 precision.
        /// </summary>
        byte Param2Precision { get; }

        /// <summary>
        /// Gets the parameter 2 data.
        /// </summary>
        object Parmeter2Data { get; }

        /// <summary>
        /// Gets the crc.
        /// </summary>
        ushort Crc { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the event id text.
        /// </summary>
        /// <returns></returns>
        string GetEventIdText();

        /// <summary>
        /// Gets the formatted strings for parameters 1 and 2.
        /// </summary>
        /// <param name="parameter1">Formatted parameter 1.</param>
        /// <param name="parameter2">Formatted parameter 2.</param>
        void GetFormattedParameterDataStrings(out string parameter1, out string parameter2);
        
        #endregion
    }
}
