namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define the various operation modes of MELMEDOR's Analog Output.
    /// </summary>
    public enum AnalogOutputOperationModeType
    {
        /// <summary>
        /// Numbering starts at 1, so a zero value is neither mode.
        /// </summary>
        Calibration = 1,
        Verify = 2
    }
}
