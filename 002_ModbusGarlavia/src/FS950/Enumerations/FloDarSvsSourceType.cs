namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's FloDar SVS source types.
    /// </summary>
    public enum FloDarSvsSourceType : byte
    {
        /// <summary>
        /// Unknown is 0xFF and NotAssigned is 0. Ports 1 to 4 use their own port number.
        /// </summary>
        Unknown     = 0xFF,
        SensorPort1 = 0x01,
        SensorPort2 = 0x02,
        SensorPort3 = 0x03,
        SensorPort4 = 0x04,
        NotAssigned = 0
    }
}
