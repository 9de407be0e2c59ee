namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration Us9000SensorType.
    /// </summary>
    public enum Us9000SensorType
    {
        /// <summary>
        ///  Downlooking
        /// </summary>
        Downlooking = 0,

        /// <summary>
        /// InPipe
        /// </summary>
        InPipe = 1
    }
}
