
/*
 * Declares a callback reporting an FS950 master's buffer size before and after a change.
 */
namespace Modbus.Garlavia.FS950
{
    public delegate void BufferResizedHandler(ModbusGarlaviaFS950Master sender, ushort oldBufferSize, ushort newBufferSize);
}
