namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible pacing modes for the MELMEDOR's sample configuration.
    /// </summary>
    public enum SamplePacingModeType : byte
    {
        /// <summary>
        /// FixedTime is 0 through Event at 4.
        /// </summary>
        FixedTime,	  
        FixedFlow,
        VariableTime,
        VariableFlow,
        Event
    }
}
