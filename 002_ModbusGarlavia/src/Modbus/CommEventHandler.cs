/*
 * Delegate for communication events, passing a byte count and the data as a string.
 */
namespace Modbus
{
    public delegate void CommEventHandler(object sender, int bytes, string data);
}
