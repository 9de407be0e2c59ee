using System.IO;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.FileLog
{
    /// <summary>
    /// Record body base interface.
    /// </summary>
    public interface IRecordBodyBase
    {
        #region Properties

        #region Constant Properties

        /// <summary>
        /// Gets the record type.
        /// </summary>
        FileLogRecordType RecordType { get; }

        #endregion

        #region File Body Properties

        /// <summary>
        /// Gets the body version.
        /// </summary>
        ushort BodyVersion { get; }

        #endregion

        #endregion
    }
}
