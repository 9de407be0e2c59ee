using System;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// A serial port as the port settings dialog lists it: the name shown, the port name and the
    /// Modbus address of the instrument on it. Ports sort by the name shown.
    /// </summary>
    public class PortSettings : IComparable
    {
        public PortSettings(string desc, string portName, byte addr)
        {
            MenuName = desc;
            PortName = portName;
            ModbusAddress = addr;
        }

        public string MenuName { get; private set; }
        public string PortName { get; private set; }
        public byte ModbusAddress { get; set; }

        public int CompareTo(object obj)
        {
            PortSettings other = obj as PortSettings;
            if (other == null)
                return 1;
            return string.Compare(MenuName, other.MenuName, StringComparison.CurrentCulture);
        }
    }
}
