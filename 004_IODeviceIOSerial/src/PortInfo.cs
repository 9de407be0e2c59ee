/*
 * Describes one serial port by name, an IsUSBSER flag and a device description, and orders ports
 * by the number after "COM", so COM2 sorts before COM10.
 */
using System;

namespace IODevice.IOSerial
{
	public class PortInfo : IComparable
	{
		internal PortInfo(string portName, bool isUSBSER, string deviceDesc)
		{
			PortName = portName;
			IsUSBSER = isUSBSER;
			DeviceDesc = deviceDesc;
		}

		public string PortName { get; private set; }
		public bool IsUSBSER { get; private set; }
		public string DeviceDesc { get; private set; }

		public int GetPortNum()
		{
			var num = 0;
			var n = PortName.IndexOf("COM", StringComparison.Ordinal);
			if (n >= 0)
			{
				// Takes the text after the first "COM", so "COM12" gives 12; a name without "COM"
				// gives 0.
				num = Convert.ToInt32(PortName.Substring(3 + n));
			}
			return num;
		}

		public override string ToString()
		{
			return PortName;
		}

		public int CompareTo(object obj)
		{
			if (obj is PortInfo)
			{
				if (GetPortNum() > (obj as PortInfo).GetPortNum())
				{
					return 1;
				}
				if (GetPortNum() < (obj as PortInfo).GetPortNum())
				{
					return -1;
				}
			}
			return 0;
		}
	}
}
