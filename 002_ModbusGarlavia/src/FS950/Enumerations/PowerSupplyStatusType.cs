namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's power supply status.
    /// </summary>
    public enum PowerSupplyStatusType
    {
        /// <summary>
        /// ACPower is 0. The battery states follow in falling charge, ending with
        /// BatteryCriticalLow at 5.
        /// </summary>
        ACPower,
        Battery100Percent,
        Battery75Percent,
        Battery50Percent,
        Battery25Percent,
        BatteryCriticalLow
    }
}
