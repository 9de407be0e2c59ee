using System.Collections.Generic;
using System.Linq;
using IODevice.IOSerial;


namespace Modbus.Garlavia.BL9000
{
    public static class BL9000Registers
    {
        /// <summary>
        /// Register numbers are given in Modbus 4xxxx holding-register notation.
        /// </summary>
        public static ushort LevelPressure = 40027;
        public static ushort TankPressure = 40029;
        public static ushort AmbientValve = 40031;
        public static ushort PurgeValve = 40032;
        public static ushort BubblerPump = 40033;
    }

    public static class BL9000FileID
    {
        /// <summary>
        /// File number the device uses for its diagnostics file in ReadFile.
        /// </summary>
        public static ushort Diagnostics = 0x16;
    }

    /// <summary>
    /// Device which provides serial IO on which modbus devices may be added
    /// </summary>
    public class BL9000ModbusSerial : TIOSerial
    {
        private ModbusGarlaviaBL9000Master m_ModbusGarlaviaBL9000Master;

        /// <summary>
        /// Creates a new master device on this serial port.
        /// </summary>
        public BL9000ModbusSerial()
        {
            // The master is created on this port and sends its commands through it.
            m_ModbusGarlaviaBL9000Master = new ModbusGarlaviaBL9000Master(this);
            
        }

        /// <summary>
        /// Gets the 9000 Protocol on this serial port
        /// </summary>
        public ModbusGarlaviaBL9000Master BL9000Modbus
        {
            get { return m_ModbusGarlaviaBL9000Master; }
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

    }
}
