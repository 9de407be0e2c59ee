namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's water level detector on the sample station.
    /// </summary>
    public enum LiquidDetectType
    {
        /// <summary>
        /// NonContact is 1 and Contact is 0, so a default value reads as Contact.
        /// </summary>
        NonContact = 1,
        Contact = 0
    }
}
