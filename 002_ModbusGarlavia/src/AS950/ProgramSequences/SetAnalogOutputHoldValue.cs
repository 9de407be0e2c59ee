using System;

namespace Modbus.Garlavia.AS950.ProgramSequences
{
	/// <summary>
	/// Builds the 16-bit parameter for the analog output hold-value sequence.
	/// </summary>
	public static class SetAnalogOutputHoldValue
	{
		/// <summary>
		/// Sequence code.
		/// </summary>
		public const ushort Code = 0x8013;

		public const ushort ResultFail = 0;
		public const ushort ResultSuccess = 1;

		/// <summary>
		/// Create the sequence parameter.
		/// </summary>
		public static ushort CreateParameter(Enumerations.AnalogOutputChannelType channel,
				Enumerations.AnalogOutputOperationModeType mode, float loopHoldValue)
		{
			// Hold value range is 25.0 to 409.5.
			if (loopHoldValue < 25 || loopHoldValue > 409.5)
				throw new ArgumentOutOfRangeException("loopHoldValue",
					string.Format("Valid range: 25.0 to 409.5"));

			// Layout: channel in bits 0-1, mode in bits 2-3, and the value in tenths from bit
			// 4. For example, 120.5 gives 1205, shifted to 19280. The value is rounded to the nearest tenth.
			return (ushort)(
				(ushort)channel |
				((ushort)mode << 2) |
				((ushort)Math.Round(loopHoldValue * 10) << 4));
		}
	}
}
