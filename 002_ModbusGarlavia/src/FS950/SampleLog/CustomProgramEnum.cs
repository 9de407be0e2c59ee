namespace Modbus.Garlavia.FS950.SampleLog
{
    /// <summary>
    /// Enumerated type for Sample Log data order.
    /// </summary>
    public enum CustomProgramEnum
    {
        /// <summary>
        /// Members take implicit values starting at zero, so reordering or inserting changes their
        /// numbers.
        /// </summary>
        CustomProgramA,
        CustomProgramB,
    }
}
