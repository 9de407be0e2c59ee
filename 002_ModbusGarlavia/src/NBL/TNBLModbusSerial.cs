/*
 * Serial device that creates a ModbusGarlaviaNBLMaster bound to itself at construction. It also
 * lists the port names found in the base class's PortList.
 */
using System.Linq;
using Garlavia.Melmedor.PrimaryDevice;

namespace Modbus.Garlavia.NBL
{
    public class TNBLModbusSerial : IODevice.IOSerial.TIOSerial
    {
        private readonly ModbusGarlaviaNBLMaster m_ModbusGarlaviaNBLMaster;

        public TNBLModbusSerial() : base()
        {
            m_ModbusGarlaviaNBLMaster = new ModbusGarlaviaNBLMaster(this);
        }

        public ModbusGarlaviaNBLMaster NBLModbus
        {
            get { return m_ModbusGarlaviaNBLMaster; }
        }

        public string[] GetPortNameList()
        {
            return PortList.Select(s => s.PortName).ToArray();
        }
    }
}
