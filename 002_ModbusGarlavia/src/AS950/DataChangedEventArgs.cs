//-----------------------------------------------------------------------------
// Name        : DataChangedEventArgs
//-----------------------------------------------------------------------------
using System;


namespace Modbus.Garlavia.AS950
{
	// This class is used as an argument to the conditional event handler delegate
	public class DataChangedEventArgs : EventArgs
	{
		public DataChangedEventArgs(string dataName)
		{
			// The argument names the data item that changed; null is stored as given.
			DataName = dataName;
		}

		public string DataName { get; private set; }
	}
}
