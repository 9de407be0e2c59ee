//-----------------------------------------------------------------------------
// Name        : MeasureLevel
//-----------------------------------------------------------------------------
// 
// Desription: This object models the program command for controlling the
//				measurement process for Level.
// 
//-----------------------------------------------------------------------------

namespace Modbus.Garlavia.AV9000.ProgramSequenceCodes
{
	// This class has a number of publicly-accessable constant fields which
	// provide information about control codes that may be used by other
	// classes as method arguments and to check returned control error codes.
	public static class MeasureLevel
	{
		// Control code for Level control
		public static ushort Code = 0x8002;

        // Result Codes
        public static ushort Result_Failed		 = 0;
        /// <summary>
        /// The result values match the other measure commands, so code that checks results can be
        /// shared if Code is kept apart.
        /// </summary>
        public static ushort Result_Successful	 = 1;
        public static ushort Result_InProgress	 = 2;

        // Params
        public static ushort Param_Start = 0;
        /// <summary>
        /// Param_Start begins the level measurement under Code 0x8002; Param_QueryStatus reads back
        /// one of the result values.
        /// </summary>
        public static ushort Param_QueryStatus = 1;
    }
}
