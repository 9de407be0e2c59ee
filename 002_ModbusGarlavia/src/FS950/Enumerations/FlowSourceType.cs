namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible flow source to calculate mechanical totalizer.
    /// </summary>
    public enum FlowSourceType : byte
    {
        /// <summary>
        /// None is 0. Flow1 to Flow4 are 1 to 4, followed by the analog-input flows at 5 to 7.
        /// </summary>
        None                    = 0,
        Flow1                   = 1,
        Flow2                   = 2,
        Flow3                   = 3,
        Flow4                   = 4,
        AnalogInputInternalFlow = 5,
        AnalogInputExternalFlow1= 6,
        AnalogInputExternalFlow2= 7
    }
}
