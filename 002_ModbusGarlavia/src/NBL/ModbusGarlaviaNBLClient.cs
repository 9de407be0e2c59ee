namespace Modbus.Garlavia.NBL
{
	using System;

	using IODevice;

	using Modbus;

	/// <summary>
	/// Class representing an instance of the GARLAVIA Modbus Client
	/// </summary>
	public class ModbusGarlaviaNBLClient : ModbusGarlaviaClient
	{
		/// <summary>
		/// Starting size of both variable block buffers, in bytes, until something reallocates
		/// them.
		/// </summary>
		private const uint DefaultVarBlockBufferSize = 512;		//default variable block buffer size

		#region --- Protected Members ---
		protected byte[] VarBlockRX;
		protected byte[] VarBlockTX;
		#endregion

		#region --- Protected Member Variables ---
		protected bool m_UseModbusProtocolExtensions;
		#endregion

		#region -- Public Methods ---
		/// <summary>
		/// This default ModbusGarlaviaClient constructor.
		/// </summary>
        public ModbusGarlaviaNBLClient(IIODevice IODevice)
            : base(IODevice)
		{
			m_UseModbusProtocolExtensions = false; //Use the NBL Modbus protocol by default

			m_PurgeIOBuffersBeforeSendCmd = true; //Explicitly set Purge Buffers Before Send

			//Default Buffer Size
			VarBlockRX = new byte[DefaultVarBlockBufferSize];
			// RX and TX get separate arrays of the same size, so a received frame never overwrites
			// the query being sent.
			VarBlockTX = new byte[DefaultVarBlockBufferSize];
		}

        #endregion

        }
}
