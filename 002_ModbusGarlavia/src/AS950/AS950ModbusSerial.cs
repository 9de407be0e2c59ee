//-----------------------------------------------------------------------------
// Name        : AS950ModbusSerial
//-----------------------------------------------------------------------------
// 
// Desription:	This class is the master TIOSerial object for the AS950.
//				It holds the modbus master used to communicate with the analyzer.
//				
// 
//-----------------------------------------------------------------------------
using System;
using System.Linq;

namespace Modbus.Garlavia.AS950
{
	public class AS950ModbusSerial : IODevice.IOSerial.TIOSerial
	{
		#region - constructors 

		// Create a new instance of an AS950ModbusSerial object.
		public AS950ModbusSerial()
		{
            // The master is given this port object, so every modbus request it makes goes through
            // this serial connection.
            AS950Modbus = new ModbusGarlaviaAS950Master(this);
		}
		#endregion



		#region - properties    

		// this property returns the underlying Master device
        // interface that implements all of the primitive modbus communications
        // to the analyzer.
        public ModbusGarlaviaAS950Master AS950Modbus { get; private set; }

		#endregion



        #region - public methods

        /// <summary>
        /// Lists every serial port from PortList, whether or not an AS950 is attached to it.
        /// </summary>
        public string[] GetPortNameList()
        {
            return PortList.Select(s=>s.PortName).ToArray();
        }

        public string[] GetVirtualPortList()
        {
            // Keeps only USB serial ports whose device description contains "AS950"; the match is
            // case-sensitive, and an empty array means no such port was found.
            return (from inf in PortList
                    where inf.IsUSBSER
                    where inf.DeviceDesc.IndexOf("AS950", StringComparison.InvariantCulture) >= 0
                    select inf.PortName).ToArray();
        }

        
        #endregion
	}
}
