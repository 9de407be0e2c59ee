namespace Modbus.Garlavia.FS950
{
    using System;
    using System.Linq;

    /// <summary>
    /// Serial connection to the instrument. It owns one Modbus master that is bound to this port.
    /// </summary>
    public class FS950ModbusSerial : IODevice.IOSerial.TIOSerial
    {
        #region Constructors and Destructors

        public FS950ModbusSerial()
        {
            // The master receives this instance as its transport, so it exists for the whole life
            // of the connection object.
            this.FS950Modbus = new ModbusGarlaviaFS950Master(this);
        }

        #endregion

        #region Public Properties

        public ModbusGarlaviaFS950Master FS950Modbus { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Names of all ports in PortList, whatever their type.
        /// </summary>
        public string[] GetPortNameList()
        {
            return this.PortList.Select(s => s.PortName).ToArray();
        }
        /// <summary>
        /// Gets list of serial port name that could be a virtual serial port setup via USB drive.
        /// 
        /// Note: This implementation uses: inf.DeviceDesc.IndexOf("FS950", System.StringComparison.InvariantCulture) >= 0)
        /// 
        /// </summary>
        /// <returns>array of device Port names for direct connect bridge.</returns>
        public string[] GetVirtualPortList()
        {
            // Keeps only USB-serial ports whose device description contains "FS950", using a
            // case-sensitive match. A device whose description spells that text in a different
            // case is not listed.
            return this.PortList.Where(inf => inf.IsUSBSER)
                .Where(inf => inf.DeviceDesc.IndexOf("FS950", System.StringComparison.InvariantCulture) >= 0)
                .Select(inf => inf.PortName).ToArray();
        }

        #endregion
    }
}
