namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible analog signal sources of AUX/Flow.
    /// </summary>
    public enum SamplerSetpointType : byte
    {
        /// <summary>
        /// ExternalAux is 0 and Setpoint is 1.
        /// </summary>
        ExternalAux,
        Setpoint
    }
}
