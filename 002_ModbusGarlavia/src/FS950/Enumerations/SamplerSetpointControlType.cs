namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible sample program's setpoint control types.
    /// </summary>
    public enum SamplerSetpointControlType : byte
    {
        /// <summary>
        /// StartOnly is 0 and StartAndStop is 1.
        /// </summary>
        StartOnly,
        StartAndStop
    }
}
