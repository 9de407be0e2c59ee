using System;
using System.Collections.Generic;
using IODevice.IOSerial;

namespace Modbus.Garlavia.AV9000
{
    /// <summary>
    /// Serial port transport exposing the AV9000 Modbus API
    /// </summary>
    public class AV9000ModbusSerial : TIOSerial
    {
        /// <summary>
        /// Local instance of the API
        /// </summary>
        ModbusGarlaviaAV9000Master m_ModbusGarlaviaAV9000Master;

        /// <summary>
        /// Alter to suit your own needs. Niave example provided only.
        /// </summary>
        public AV9000ModbusSerial()
        {
            // The master is given this transport instance, so its calls go over this port.
            m_ModbusGarlaviaAV9000Master = new ModbusGarlaviaAV9000Master(this);
        }

        /// <summary>
        /// Public access to all exposed Garlavia API calls
        /// </summary>
        public ModbusGarlaviaAV9000Master AV9000Modbus { get { return m_ModbusGarlaviaAV9000Master; } }

        /// <summary>
        /// Retrieve a list of available ports on this host
        /// </summary>
        /// <returns>Array of port names, if any</returns>
        public string[] GetPortNameList()
        {
            List<string> list = new List<string>();
            // Only the names are kept, in PortList order. The result is an empty array when there
            // are no ports.
            foreach (PortInfo pInfo in this.PortList)
            {
                list.Add(pInfo.PortName);
            }
            return list.ToArray();
        }
    }
}
