namespace Modbus.Garlavia.BL9000.Diagnostics
{
    /// <summary>
    /// Chunk identifiers for the BL9000 RIFF diagnostic format, matching the AV9000 set.
    /// </summary>
    internal static class RiffChunkIDs
    {
        public const int IDSize = 4;
        /// <summary>
        /// RIFF marks a little-endian file and RIFX a big-endian one, so readers pick byte order
        /// from this ID.
        /// </summary>
        public const string IDLittleEndian = "RIFF";
        public const string IDBigEndian = "RIFX";
        /// <summary>
        /// Eight characters, so unlike the chunk IDs it does not fit IDSize.
        /// </summary>
        public const string RiffTypeFormat1 = "MELMEDOR";

        public const string STAT = "STAT"; // Diagnostics State Chunk
        public const string SPEC = "SPEC"; // Spectrum Chunk
        public const string MTBL = "MTBL"; // Spectrum Multi-Table Chunk
        /// <summary>
        /// The trailing space pads the ID to four characters; dropping it breaks matching.
        /// </summary>
        public const string FMT = "FMT "; // Spectrum Format Chunk
        public const string DATA = "DATA"; // Spectrum Data Chunk
        public const string SVAL = "SVAL"; // Spectrum Values Chunk 
        public const string SLBL = "SLBL"; // Spectrum Labels Chunk
        public const string HDR = "HDR "; // Scalar Header Chunk
        public const string MDAT = "MDAT"; // Scalar Data Chunk
        public const string MLBL = "MLBL"; // Scalar Labels Chunk

    }

}
