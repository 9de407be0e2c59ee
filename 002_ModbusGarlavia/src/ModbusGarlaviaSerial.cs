/*
 * Serial I/O device that builds its Modbus master with itself as the device, so the master is tied
 * to this port for its whole life. Callers reach that master through the ModbusGarlavia property
 * and can read the available port names.
 */
using System.Collections.Generic;
using System.Linq;
using IODevice;

namespace Modbus.Garlavia
{
    public class ModbusGarlaviaSerial : IODevice.IOSerial.TIOSerial
    {
        #region members

        private ModbusGarlaviaMaster m_ModbusMaster;

        #endregion

        #region ctor

        public ModbusGarlaviaSerial()
        {
            m_ModbusMaster = new ModbusGarlaviaMaster(this);
        }

        #endregion

        #region properties

        public ModbusGarlaviaMaster ModbusGarlavia
        {
            get { return m_ModbusMaster; }
        }

        /// <summary>
        /// Copies just the PortName of each inherited PortList entry, in list order; an empty list
        /// yields an empty array.
        /// </summary>
        public string[] GetPortNameList()
        {
            List<string> oPorts = new List<string>();
            foreach (IODevice.IOSerial.PortInfo oInfo in this.PortList)
            {
                oPorts.Add(oInfo.PortName);
            }

            return (oPorts.ToArray());
        }

        #endregion
    }
}
