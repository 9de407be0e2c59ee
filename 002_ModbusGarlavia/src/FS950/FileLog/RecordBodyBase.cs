using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.FileLog
{
    /// <summary>
    /// File log body record class, providing base support.
    /// </summary>
    public abstract class RecordBodyBase : IRecordBodyBase
    {
        /// <summary>
        /// Gets the body record type enumeration value.
        /// </summary>
        public abstract FileLogRecordType RecordType { get; }

        /// <summary>
        /// Version of the body record format.
        /// </summary>
        public abstract ushort BodyVersion { get; protected set; }

        /// <summary>
        /// Helper method loading record specific data from a record.
        /// </summary>
        /// <param name="data">Record body specific byte array data.</param>
        internal abstract void LoadFromBytes(byte[] data);

        /// <summary>
        /// Gets the record body as a byte array.
        /// </summary>
        /// <returns></returns>
        internal abstract byte[] GetRecordBodyBytes();

    }
}
