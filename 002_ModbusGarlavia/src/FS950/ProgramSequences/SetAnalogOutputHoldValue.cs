using System;
using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.ProgramSequences
{
    /// <summary>
    /// Program Sequence to set a particular analog output in “hold” either for a calibration output of 4.0 or 
    /// 20.0 milliamps or a Verification output between 2.0 and 22.0 milliamps.
    /// </summary>
    public static class SetAnalogOutputHoldValue
    {
        /// <summary>
        /// Program Sequence Code.
        /// </summary>
        public const ushort Code = 32779;

        private const float FloatCheck = 1e-8f;

        /// <summary>
        /// Error.
        /// </summary>
        public const ushort ResultFail = 0;

        /// <summary>
        /// Success.
        /// </summary>
        public const ushort ResultSuccess = 1;

        /// <summary>
        /// Creates program sequence parameter.
        /// </summary>
        /// <param name="channel">analog output channel.</param>
        /// <param name="mode">mode.</param>
        /// <param name="loopHoldValue">loop hold value [mA].</param>
        /// <returns>programSequenceParameter</returns>
        public static ushort CreateParameter(
            AnalogOutputChannelType channel,
            AnalogOutputOperationModeType mode,
            float loopHoldValue)
        {
            switch (mode)
            {
                case AnalogOutputOperationModeType.Calibration:
                    // Calibration accepts only 4.0 or 20.0 within FloatCheck. Any other value,
                    // including one just outside the tolerance, throws.
                    if (!(Math.Abs(loopHoldValue - 4d) < FloatCheck) && !(Math.Abs(loopHoldValue - 20d) < FloatCheck))
                    {
                        throw new ArgumentOutOfRangeException("loopHoldValue", "Valid range: 4.0 to 20.0 for calibration mode.");
                    }
                    break;
                case AnalogOutputOperationModeType.Verify:
                    // The check is written negated so that NaN fails both comparisons and is
                    // rejected rather than passed through.
                    if (!(loopHoldValue >= 2) || !(loopHoldValue <= 22))
                    {
                        throw new ArgumentOutOfRangeException("loopHoldValue", "Valid range: 2.0 to 22.0 for verify mode.");
                    }
                    break;
                // Any mode other than Calibration or Verify is rejected before any bits are
                // packed.
                default:
                    throw new ArgumentOutOfRangeException("mode");
            }

            // Bits 0-1 hold the channel, bits 2-3 the mode and bits 4 and up the hold value
            // in tenths of a milliamp, rounded to a whole number. For example 20.0 mA gives 200
            // and 4.0 mA gives 40.
            return (ushort)((ushort)channel | ((ushort)mode << 2) | ((ushort)Math.Round(loopHoldValue * 10d) << 4));
        }
    }
}
