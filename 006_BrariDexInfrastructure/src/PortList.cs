using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Management;

namespace BrariDex.Infrastructure
{

    /// <summary>
    /// Lists ports that WMI names as ZALLATRO, plus every other serial port unless USB-only is set. Each
    /// entry starts at DefaultModbusAddress.
    /// </summary>
    public class PortList : List<PortSettings>
    {
        public static byte DefaultModbusAddress = 2;

        private bool _USBPortsOnly;

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="onlyUSBPorts"></param>
        public PortList(Boolean onlyUSBPorts)
        {
            // The constructor builds the list at once, which runs a WMI query.
            _USBPortsOnly = onlyUSBPorts;
            BuildPortList();
        }

        #endregion Constructors

        #region Properties

        public Boolean USBPortsOnly
        {
            get { return _USBPortsOnly; }
            set
            {
                if (_USBPortsOnly != value)
                {
                    _USBPortsOnly = value;
                    // Changing the filter rebuilds the list immediately.
                    Refresh();
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Refresh the list of ports
        /// </summary>
        public void Refresh()
        {
            // Clear the contents and rebuild the list
            Clear();
            BuildPortList();
        }


        /// <summary>
        /// Build a port list based on the USBPortsOnly property
        /// </summary>
        private void BuildPortList()
        {
            // Any failure, such as WMI being unavailable, keeps whatever was added so far, so the
            // list may be empty.
            try
            {
                List<string> portNameList;
                // In USB-only mode the list holds only the ZALLATRO ports found through WMI.
                if (USBPortsOnly)
                {
                    portNameList = new List<string>();
                }
                else
                {
                    portNameList = new List<string>(SerialPort.GetPortNames());
                }

                // Get a list of all the serial ports known to WMI
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_SerialPort");
                foreach (var device in searcher.Get())
                {
                    // A failure on one device skips only that device. A null Name also ends up
                    // here.
                    try
                    {
                        String desc = (String)device.GetPropertyValue("Name");
                        // The match is case-sensitive: only names containing "ZALLATRO" in capitals
                        // count.
                        if (desc.IndexOf("ZALLATRO") >= 0)
                        {
                            // we found a ZALLATRO serial port
                            String deviceID = (String)device.GetPropertyValue("DeviceID");

                            // We have enough information to build a port entry.
                            portNameList.Remove(deviceID);
                            // The port was removed from the plain name list just above, so it
                            // appears once, under its descriptive name.
                            Add(new PortSettings(desc, deviceID, DefaultModbusAddress));
                        }
                    }
                    catch
                    {
                        // Suppress any exceptions so we can add other ports to the list
                    }
                }
                // Now add any ports we might have left over in the portNameList
                foreach (String portName in portNameList)
                {
                    Add(new PortSettings(portName, portName, DefaultModbusAddress));
                }
            }
            catch
            {
                // Suppress any exceptions to avoid hang up the app while 
                // trying to show the ports settings dialog.
            }
            // This runs even after a failure. The order comes from the comparison that
            // PortSettings defines.
            Sort();
        }

        #endregion Methods
    }
}
