namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible values of MELMEDOR's UART communication baud rate.
    /// </summary>
    public enum BaudRateType
    {
        /// <summary>
        /// Each value equals the rate in bits per second, so casting to int gives the rate
        /// directly.
        /// </summary>
        Baud9600 = 9600,
        Baud19200 = 19200,
        Baud38400 = 38400,
        Baud57600 = 57600,
        Baud115200 = 115200
    }
}
