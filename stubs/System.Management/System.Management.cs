// Stand-in for System.Management (WMI), used only when not building on Windows. WMI is a Windows
// service that this machine lacks: a query finds no WMI objects and a watcher raises no events.
// Only the members that WmiVPortMonitor (004) and PortList (006) call are here.
using System;
using System.Collections.Generic;

namespace System.Management
{
	public class ConnectionOptions
	{
		public bool EnablePrivileges { get; set; }
	}

	public class ManagementScope
	{
		public ManagementScope(string path)
		{
			Path = path;
		}

		public string Path { get; private set; }
		public ConnectionOptions Options { get; set; } = new ConnectionOptions();
	}

	public class ObjectQuery
	{
		public ObjectQuery(string queryString)
		{
			QueryString = queryString;
		}

		public string QueryString { get; private set; }
	}

	public class WqlEventQuery : ObjectQuery
	{
		public WqlEventQuery(string eventClassName, string condition)
			: base("SELECT * FROM " + eventClassName + " WHERE " + condition)
		{
		}

		public TimeSpan WithinInterval { get; set; }
	}

	public class PropertyData
	{
		public object Value { get; set; }
	}

	public class ManagementBaseObject
	{
		public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>();

		public object GetPropertyValue(string propertyName)
		{
			return Properties[propertyName].Value;
		}
	}

	public class ManagementObjectSearcher
	{
		public ManagementObjectSearcher(string queryString)
		{
		}

		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
		{
		}

		/// <summary>Without WMI no object matches.</summary>
		public IEnumerable<ManagementBaseObject> Get()
		{
			return new ManagementBaseObject[0];
		}
	}

	public class EventArrivedEventArgs : EventArgs
	{
		public ManagementBaseObject NewEvent { get; set; }
	}

	public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

	public class ManagementEventWatcher : IDisposable
	{
		public ManagementEventWatcher(ManagementScope scope, WqlEventQuery query)
		{
		}

		/// <summary>Without WMI no event arrives.</summary>
		public event EventArrivedEventHandler EventArrived { add { } remove { } }

		public void Start()
		{
		}

		public void Stop()
		{
		}

		public void Dispose()
		{
		}
	}
}
