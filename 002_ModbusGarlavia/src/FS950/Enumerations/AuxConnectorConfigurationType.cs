namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// Describes the functionality of the aux connector.  Used to differentiate communication addresses.
    /// </summary>
    public enum AuxConnectorConfigurationType
    {
        /// <summary>
        /// Explicit values fix each member's underlying number, so reordering members does not
        /// change the stored value.
        /// </summary>
        AuxPort = 0,
        IoModule = 1,
    }
}
