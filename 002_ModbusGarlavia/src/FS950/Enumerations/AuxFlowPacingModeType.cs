namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's Aux-Flow Pacing Mode type.
    /// </summary>
    public enum AuxFlowPacingModeType
    {
        /// <summary>
        /// FlowPulse is 0 and AnalogFlow is 1.
        /// </summary>
        FlowPulse,
        AnalogFlow
    }
}
