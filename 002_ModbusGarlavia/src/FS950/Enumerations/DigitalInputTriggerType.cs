namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's external digital input trigger types.
    /// </summary>
    public enum DigitalInputTriggerType : byte
    {
        /// <summary>
        /// LowToHigh is 0 and HighToLow is 1.
        /// </summary>
        LowToHigh,
        HighToLow
    }
}
