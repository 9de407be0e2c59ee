namespace IODevice
{
	/// <summary>
	/// Raised for each block of bytes sent or received; data is the text or hex dump of them.
	/// </summary>
	public delegate void CommEventHandler(object sender, int bytes, string data);

	/// <summary>
	/// A byte device that the Modbus masters talk through.
	/// </summary>
	public interface IIODevice : System.IDisposable
	{
		bool Connected { get; }
		void Purge(bool bPurgeRx, bool bPurgeTx);
		uint Write(byte[] data, uint uiBytes);
		uint Write(string data, uint uiBytes);
		uint Read(ref byte[] data, uint uiBytes);
		uint ReadDelim(out string data, char delim);
	}
}
