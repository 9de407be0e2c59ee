namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// An enumerated type for the Aux Port mode.
    /// </summary>
    public enum AuxPortModeType
    {
        /// <summary>
        /// This mode provides a 1 second pulse whenever a sample has been fully distributed and is held indefinitely after the sample has been retrieved and the bottle returned to the distributor.
        /// </summary>
        SampleEvent,

        /// <summary>
        /// This mode provides a 1 second pulse when a program completes and the end programming record indicates activation of the port, otherwise, the port is unchanged.
        /// </summary>
        ProgramComplete
    }
}
