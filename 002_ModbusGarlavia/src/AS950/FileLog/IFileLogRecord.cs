using System;
using System.IO;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// File log record interface.
    /// </summary>
    public interface IFileLogRecord
    {
        #region Properties

        #region Record Properties

        /// <summary>
        /// Gets the record time.
        /// </summary>
        DateTime RecordTime { get; }

        /// <summary>
        /// Gets the record type.
        /// </summary>
        FileLogRecordType RecordType { get; }

        /// <summary>
        /// Gets the channel source.
        /// </summary>
        ChannelSourceType DataSource { get; }

        /// <summary>
        /// Gets the body size.
        /// </summary>
        ushort BodySize { get; }

        /// <summary>
        /// Gets the body crc.
        /// </summary>
        ushort BodyCrc { get; }

        /// <summary>
        /// Gets the header crc.
        /// </summary>
        ushort HeaderCrc { get; }

        /// <summary>
        /// Gets each record body.
        /// </summary>
        IRecordBodyBase RecordBody { get; }

        #endregion

        #endregion
    }
}
