/*
 * Defines a serializable exception whose message always reads "Timeout waiting for lock".
 */
using System;

namespace BrariDex.Infrastructure {
    #region Std -- LockTimeoutException

    [Serializable()]
    public class LockTimeoutException : Exception {
        public LockTimeoutException() : base("Timeout waiting for lock") { }
    }

    #endregion Std -- LockTimeoutException
}
