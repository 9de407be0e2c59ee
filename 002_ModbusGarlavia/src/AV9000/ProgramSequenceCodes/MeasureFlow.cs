//-----------------------------------------------------------------------------
// Name        : MeasureFlow
//-----------------------------------------------------------------------------
// 
// Desription: This object models the program command for controlling the
//				measurement process for Flow.
// 
//-----------------------------------------------------------------------------

namespace Modbus.Garlavia.AV9000.ProgramSequenceCodes
{
    // This class has a number of publicly-accessable constant fields which
    // provide information about control codes that may be used by other
    // classes as method arguments and to check returned control error codes.
    public static class MeasureFlow
    {
        // Control code for Flow control
        public static ushort Code = 0x8003;

        // Result Codes
        public static ushort Result_Failed = 0;
        /// <summary>
        /// The flow result values match the other three commands; a result of 2 means the status
        /// must be queried again.
        /// </summary>
        public static ushort Result_Successful = 1;
        public static ushort Result_InProgress = 2;

        // Params
        public static ushort Param_Start = 0;
        /// <summary>
        /// Param_Start begins the flow measurement under Code 0x8003; Param_QueryStatus reads its
        /// progress.
        /// </summary>
        public static ushort Param_QueryStatus = 1;
    }
}
