namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's channel source name types.
    /// </summary>
    public enum ChannelSourceType : byte
    {
        /// <summary>
        /// Values 1 to 4 match the sensor port numbers. NotLogged is 255, the top of the byte
        /// range.
        /// </summary>
        Logger = 0,
        SensorPort1 = 1,
        SensorPort2 = 2,
        SensorPort3 = 3,
        SensorPort4 = 4,
        IoPort = 5,
        NotLogged = 255
    }
}
