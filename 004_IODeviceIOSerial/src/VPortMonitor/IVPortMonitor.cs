using System;

namespace IODevice.IOSerial.VPortMonitor
{
	public enum VPortEventType { Added, Removed }

	public delegate void VPortEvent(object sender, VPortEventType eventType, PortInfo portInfo);

	/// <summary>
	/// Reports serial ports that are plugged in or removed, and lists the ports there are.
	/// </summary>
	public interface IVPortMonitor : IDisposable
	{
		event VPortEvent OnVPortEvent;
		void Start();
		void Stop();
		PortInfo[] GetPortList();
	}
}
