/*
 * Adds nothing to ModbusGarlaviaMaster; its constructor only hands the device to the base.
 */
namespace Modbus.Garlavia.SD900
{
    public class ModbusGarlaviaSD900Master : ModbusGarlaviaMaster
    {
        public ModbusGarlaviaSD900Master(IODevice.IIODevice IODevice)
            : base(IODevice)
        {
        }
    }
}
