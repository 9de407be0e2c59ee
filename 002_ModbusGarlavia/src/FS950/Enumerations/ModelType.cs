namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's instrument model types.
    /// </summary>
    public enum ModelType : byte
    {
        /// <summary>
        /// Fs950Basic is 0 and Fs950Advanced is 1.
        /// </summary>
        Fs950Basic      = 0,
        Fs950Advanced   = 1
    }
}
