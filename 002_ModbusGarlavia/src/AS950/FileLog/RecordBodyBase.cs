using System;

namespace Modbus.Garlavia.AS950.FileLog
{
	/// <summary>
	/// base class for file log record bodies.
	/// </summary>
	public abstract class RecordBodyBase : IRecordBodyBase
	{
		/// <summary>
		/// Gets the file log record type for this instance.
		/// </summary>
		public abstract Enumerations.FileLogRecordType RecordType { get; }
		
		/// <summary>
		/// Gets or sets the record body version associated with this instance.
		/// </summary>
		public abstract UInt16 BodyVersion { get; protected set; }

		/// <summary>
		/// Loads settings from the specified data.
		/// </summary>
		internal abstract void LoadFromBytes(byte[] data);
		
		/// <summary>
		/// Gets the record body bytes.
		/// </summary>
		internal abstract byte[] GetRecordBodyBytes();
	}
}
