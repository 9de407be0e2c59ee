//-----------------------------------------------------------------------------
// Name        : MeasureTemperature
//-----------------------------------------------------------------------------
// 
// Desription: This object models the program command for controlling the
//				measurement process for Temperature.
// 
//-----------------------------------------------------------------------------

namespace Modbus.Garlavia.AV9000.ProgramSequenceCodes
{
	// This class has a number of publicly-accessable constant fields which
	// provide information about control codes that may be used by other
	// classes as method arguments and to check returned control error codes.
	public static class MeasureTemperature
	{
		// Control code for Temperature control
		public static ushort Code = 0x8001;

        // Result Codes
        public static ushort Result_Failed = 0;
        /// <summary>
        /// The result values are the same as for velocity; only Code 0x8001 tells a temperature
        /// reply apart.
        /// </summary>
        public static ushort Result_Successful = 1;
        public static ushort Result_InProgress = 2;

        // Params
        public static ushort Param_Start = 0;
        /// <summary>
        /// Param_Start begins the temperature measurement; Param_QueryStatus then polls until the
        /// result is no longer 2.
        /// </summary>
        public static ushort Param_QueryStatus = 1;
    }

}
