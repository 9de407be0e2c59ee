using IODevice;
using Modbus.Garlavia.BL9000;

namespace Modbus.Garlavia.AV9000
{
    /// <summary>
    /// The AV9000 keeps its diagnostics file under the BL9000's file ID (22) and runs the same
    /// measure program sequences, so it reads its diagnostics the same way.
    /// </summary>
    public class ModbusGarlaviaAV9000Master : ModbusGarlaviaBL9000Master
    {
        public ModbusGarlaviaAV9000Master(IIODevice IODevice) : base(IODevice)
        {
        }
    }
}
