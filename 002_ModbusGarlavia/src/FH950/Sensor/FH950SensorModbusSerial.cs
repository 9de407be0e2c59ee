using System;
using System.Collections.Generic;
using IODevice.IOSerial;

namespace Modbus.Garlavia.FH950.Sensor
{
    /// <summary>
    /// Device which provides serial IO on which modbus devices may be added
    /// </summary>
    public class FH950SensorModbusSerial : TIOSerial
    {
        private FH950SensorModbusMaster m_FH950SensorModbusMaster;

        /// <summary>
        /// Creates a new master device on this serial port.
        /// </summary>
        public FH950SensorModbusSerial()
        {
            // The master sends and receives through this port object, so the port owns its master
            // for its whole lifetime.
            m_FH950SensorModbusMaster = new FH950SensorModbusMaster(this);
            // Delay values passed to the master; file transfers use no extra delay between
            // commands.
            m_FH950SensorModbusMaster.CommandDelay = 5;
            m_FH950SensorModbusMaster.FileXferCommandDelay = 0;
            m_FH950SensorModbusMaster.RetryDelay = 25;
            
        }

        /// <summary>
        /// Gets the Modbus Master on this serial port
        /// </summary>
        public FH950SensorModbusMaster FH950SensorModbusMaster
        {
            get { return m_FH950SensorModbusMaster; }
        }

        /// <summary>
        /// Returns an array of available port names
        /// </summary>
        /// <returns></returns>
        public string[] GetPortNameList()
        {
            List<string> ports = new List<string>();

            // PortList is queried fresh on each call, so the result reflects ports present at that
            // moment.
            foreach (PortInfo p in this.PortList)
            {
                ports.Add(p.PortName);
            }

            return ports.ToArray();
        }

        /// <summary>
        /// Returns an array of ports which are USBSER devices with "ZALLATRO" in their device description
        /// </summary>
        /// <returns></returns>
        public string[] GetVirtualPortList()
        {
            // Take a single snapshot so the filter below works on one consistent list.
            PortInfo[] pil = this.PortList;
            List<string> portnames = new List<string>();

            foreach (PortInfo pi in pil)
            {
                // Case-sensitive match: a description holding "zallatro" in lower case is not included.
                if (pi.IsUSBSER && (pi.DeviceDesc.IndexOf("ZALLATRO") >= 0))
                {
                    portnames.Add(pi.PortName);
                }
            }

            return portnames.ToArray();
        }

    }
}
