namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's FloDar velocity calculation methods.
    /// </summary>
    public enum FloDarVelocityMethodType : byte
    {
        /// <summary>
        /// DirectMean is 0 and VelocityMultiplier is 1.
        /// </summary>
        DirectMean          = 0,
        VelocityMultiplier  = 1
    }
}
