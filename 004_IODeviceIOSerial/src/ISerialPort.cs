using System;

namespace IODevice.IOSerial
{
	public enum eParity { Even, Odd, None, Mark, Space }

	public enum eStopBits { One, OnePointFive, Two, None }

	/// <summary>
	/// The port object that TIOSerial configures, opens and reads and writes through.
	/// </summary>
	public interface ISerialPort
	{
		string PortName { get; set; }
		int BaudRate { get; set; }
		eParity Parity { get; set; }
		int DataBits { get; set; }
		eStopBits StopBits { get; set; }
		bool DtrEnable { get; set; }
		bool RtsEnable { get; set; }
		bool DiscardNull { get; set; }
		bool Connected { get; }
		uint ReadTimeout { get; set; }
		uint WriteTimeout { get; set; }
		bool Open();
		void Close();
		bool WaitForDSR(int iTimeout);
		bool WaitForDCD(int iTimeout);
		void Purge(bool bPurgeRX, bool bPurgeTX);
		uint Write(byte[] data, uint uiBytes);
		/// <summary>Throws when no byte arrives within ReadTimeout.</summary>
		byte ReadByte();
	}
}
