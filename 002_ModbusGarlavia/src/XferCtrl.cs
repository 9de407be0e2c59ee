namespace Modbus.Garlavia
{
	/// <summary>
	/// Values of the large file transfer control register (Registers.LargeFileXferCtrl). Writing
	/// Abort (none) ends a transfer; a device that supports large transfers then reads Nack.
	/// </summary>
	public enum LargeFileXferCtrl : ushort
	{
		Mode_None = 0,
		Mode_Read = 1,
		Mode_Write = 2,
		ModeAcitve = 3,
		Xfer_Nack = 4,
		Abort = Mode_None,
		Nack = Xfer_Nack,
	}

	/// <summary>
	/// Values of the small file transfer control register (Registers.SmallFileXferCtrl).
	/// </summary>
	public enum SmallFileXferCtrl : ushort
	{
		Mode_None = 0,
		Mode_Read = 1,
		Mode_Write = 2,
		ModeAcitve = 3,
		Xfer_Nack = 4,
	}
}
