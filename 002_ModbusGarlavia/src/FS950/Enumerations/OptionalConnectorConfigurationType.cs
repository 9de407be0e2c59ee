namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all Optional Connector Configured types.
    /// </summary>
    public enum OptionalConnectorConfigurationType : byte
    {
        /// <summary>
        /// Rain is 0 and Rs485 is 1.
        /// </summary>
        Rain = 0,
        Rs485
    }
}
