//-----------------------------------------------------------------------------
// Name        : MeasureVelocity
//-----------------------------------------------------------------------------
// 
// Desription: This object models the program command for controlling the
//				measurement process for Velocity.
// 
//-----------------------------------------------------------------------------


namespace Modbus.Garlavia.AV9000.ProgramSequenceCodes
{
	// This class has a number of publicly-accessable constant fields which
	// provide information about control codes that may be used by other
	// classes as method arguments and to check returned control error codes.
	public static class MeasureVelocity
	{
		// Control code for Velocity control
		public static ushort Code = 0x8000;

        // Result Codes
        public static ushort Result_Failed = 0;
        /// <summary>
        /// A status query answers with one of these three values; 2 means the measurement started
        /// by Param_Start has not finished yet.
        /// </summary>
        public static ushort Result_Successful = 1;
        public static ushort Result_InProgress = 2;

        // Params
        public static ushort Param_Start = 0;
        /// <summary>
        /// Param_Start begins a velocity measurement and Param_QueryStatus asks how it is going;
        /// both are sent with Code 0x8000.
        /// </summary>
        public static ushort Param_QueryStatus = 1;
    }

}
