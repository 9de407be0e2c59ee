/*
 * Watches WMI for Plug and Play devices being created or deleted and raises OnVPortEvent with a
 * PortInfo whenever the device caption names a COM port. It also builds a sorted port list by
 * merging Win32_SerialPort entries with the names SerialPort.GetPortNames reports. The constructor
 * only prepares the two watchers: events arrive after Start, Stop halts both, and Dispose stops
 * and releases them.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;

namespace IODevice.IOSerial.VPortMonitor
{
	public class WmiVPortMonitor : IVPortMonitor
	{
		private ManagementEventWatcher _vPortAdded;
		private ManagementEventWatcher _vPortRemoved;
		private bool _disposed;
		private bool _isStarted;

		public WmiVPortMonitor()
		{
			var scope = new ManagementScope("root\\CIMV2")
			{
				Options = { EnablePrivileges = true }
			};
			// A WithinInterval of one second makes WMI check for new instances about once a
			// second, so a change can be reported up to that late.
			var evntQry = new WqlEventQuery("__InstanceCreationEvent", "TargetInstance ISA 'Win32_PnPEntity' ")
			{
				WithinInterval = TimeSpan.FromSeconds(1)
			};
			_vPortAdded = new ManagementEventWatcher(scope, evntQry);
			_vPortAdded.EventArrived += OnVPortAdded;
			evntQry = new WqlEventQuery("__InstanceDeletionEvent", "TargetInstance ISA 'Win32_PnPEntity' ")
			{
				WithinInterval = TimeSpan.FromSeconds(1)
			};
			_vPortRemoved = new ManagementEventWatcher(scope, evntQry);
			_vPortRemoved.EventArrived += OnVPortRemoved;
		}

		private void OnVPortAdded(object sender, EventArrivedEventArgs e)
		{
			PortInfo portInfo = null;
			try
			{
				if (e.NewEvent == null)
				{
					return;
				}
				var mbo = e.NewEvent.Properties["TargetInstance"].Value as ManagementBaseObject;
				if (mbo == null)
				{
					return;
				}
				var descStr = mbo.Properties["Description"].Value as string;
				var captionStr = mbo.Properties["Caption"].Value as string;
				// Only captions containing "(COM" count; other devices return early with portInfo
				// still null, so the finally block raises no event.
				if (captionStr == null || !captionStr.Contains("(COM"))
				{
					return;
				}
				var startPos = captionStr.IndexOf("(COM", StringComparison.Ordinal);
				var endPos = captionStr.IndexOf(")", startPos, StringComparison.Ordinal);
				// Cuts the text between "(" and the next ")", so a caption "USB Serial Device
				// (COM7)" yields "COM7".
				portInfo = new PortInfo(captionStr.Substring(startPos + 1, endPos - startPos - 1), true, descStr);
			}
			finally
			{
				if (OnVPortEvent != null && portInfo != null)
				{
					OnVPortEvent(this, VPortEventType.Added, portInfo);
				}
			}
		}

		private void OnVPortRemoved(object sender, EventArrivedEventArgs e)
		{
			PortInfo portInfo = null;
			try
			{
				if (e.NewEvent == null)
				{
					return;
				}
				var mbo = e.NewEvent.Properties["TargetInstance"].Value as ManagementBaseObject;
				if (mbo == null)
				{
					return;
				}
				var descStr = mbo.Properties["Description"].Value as string;
				var captionStr = mbo.Properties["Caption"].Value as string;
				if (captionStr == null || !captionStr.Contains("(COM"))
				{
					return;
				}
				var startPos = captionStr.IndexOf("(COM", StringComparison.Ordinal);
				var endPos = captionStr.IndexOf(")", startPos, StringComparison.Ordinal);
				// Same parsing as the added handler; a match here is what lets the owner close a
				// port whose device was unplugged.
				portInfo = new PortInfo(captionStr.Substring(startPos + 1, endPos - startPos - 1), true, descStr);
			}
			finally
			{
				if (OnVPortEvent != null && portInfo != null)
				{
					OnVPortEvent(this, VPortEventType.Removed, portInfo);
				}
			}
		}

		~WmiVPortMonitor()
		{
			// do not re-create Dispose clean-up code here.
			// calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only an explicit Dispose stops and releases the watchers; from the finalizer just the
		/// flag is set, and any later call does nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					Stop();
					_vPortAdded.Dispose(); // dispose managed resources
					_vPortAdded = null;
					_vPortRemoved.Dispose();
					_vPortRemoved = null;
				}
				_disposed = true;
			}
		}

		public event VPortEvent OnVPortEvent;

		/// <summary>
		/// Both watchers start together, and _isStarted makes repeated Start or Stop calls do
		/// nothing.
		/// </summary>
		public void Start()
		{
			if (_isStarted)
			{
				return;
			}
			_vPortAdded.Start();
			_vPortRemoved.Start();
			_isStarted = true;
		}

		public void Stop()
		{
			if (!_isStarted)
			{
				return;
			}
			_vPortAdded.Stop();
			_vPortRemoved.Stop();
			_isStarted = false;
		}

		public bool IsStarted
		{
			get { return _isStarted; }
		}

		public PortInfo[] GetPortList()
		{
			var portInfoList = new List<PortInfo>();
			try
			{
				// Starts from every name SerialPort reports; names matched by a WMI entry are
				// removed below so the leftovers can be appended without duplicates.
				var portList = new List<string>(SerialPort.GetPortNames());
				var scope = new ManagementScope("root\\CIMV2");
				scope.Options.EnablePrivileges = true;
				var query = new ObjectQuery("SELECT * FROM Win32_SerialPort");
				var searcher = new ManagementObjectSearcher(scope, query);
				foreach (ManagementBaseObject mbo in searcher.Get())
				{
					try
					{
						// Entries with a null ProviderType or one mentioning RS232 are skipped, so
						// such ports appear only among the leftover names with IsUSBSER false.
						var provType = mbo.GetPropertyValue("ProviderType") as string;
						if (provType == null) { continue; }
						if (provType.IndexOf("RS232", StringComparison.OrdinalIgnoreCase) >= 0) { continue; }
						var devDesc = mbo.GetPropertyValue("PNPDeviceID") as string;
						// For this vendor ID, known product IDs replace the PNP device ID with a
						// model name and unknown ones give an empty description; other devices
						// keep the raw PNP device ID.
						if (devDesc.IndexOf("VID_1670") >= 0)
						{
							if (devDesc.IndexOf("PID_025B") >= 0) { devDesc = "FL1500"; }
							else if (devDesc.IndexOf("PID_0258") >= 0) { devDesc = "FL-9XX"; }
							else if (devDesc.IndexOf("PID_025A") >= 0) { devDesc = "AS950"; }
							else if (devDesc.IndexOf("PID_0259") >= 0) { devDesc = "ZALLATRO"; }
							else { devDesc = string.Empty; }
						}
						var devID = mbo.GetPropertyValue("DeviceID") as string; // extract device ID (COMx)
						// Remove ignores a name not in the list, so a port known only to WMI is
						// still added.
						portList.Remove(devID);
						portInfoList.Add(new PortInfo(devID, true, devDesc));
					}
					catch
					{
						// do nothing
					}
				}
				// if there are any remaining items on the port list, append them (likely in-built COM ports)
				portInfoList.AddRange(portList.Select(s => new PortInfo(s, false, string.Empty)));
			}
			catch
			{
				// do nothing
			}
			// Sort uses PortInfo.CompareTo, ordering by COM number; if the query fails, whatever
			// was gathered before the failure is still returned.
			portInfoList.Sort();
			return portInfoList.ToArray();
		}
	}
}
