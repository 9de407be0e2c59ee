namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's memory modes.
    /// </summary>
    public enum MemoryMode
    {
        /// <summary>
        /// Slate is 0 and Wrap is 1.
        /// </summary>
        Slate,      // Logging stops if memory full
        Wrap        // Keep logging and erasing the data
    }
}
