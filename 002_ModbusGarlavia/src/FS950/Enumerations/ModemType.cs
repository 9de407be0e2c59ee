namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's modem type.
    /// </summary>
    public enum ModemType
    {
        /// <summary>
        /// Codes 0 to 5 are set explicitly. The last two members continue implicitly as 6 and 7.
        /// </summary>
        Detecting           = 0,    // Unsure what kind of modem is connected
        MultiTech_GPRS      = 1,    // MultiModem connected to an GSM network
        MultiTech_Verizon   = 2,    // MultiModem connected to an EVDO Verizon network
        MultiTech_Sprint    = 3,    // MultiModem connected to an EVDO Sprint network
        MultiTech_Dialup    = 4,    // MultiModem connected to a POTS network
        NotDetected         = 5,    // No modem detected
        /// <summary>
        /// Takes the value 6, one more than NotDetected.
        /// </summary>
        MultiTech_EV3_Verizon,      // MultiModem connected to an EV3 Verizon network
        MultiTech_H5_GPRS           // MultiModem connected to an H5 GPRS network
    }
}
