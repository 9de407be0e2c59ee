namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible sample template programs.
    /// </summary>
    public enum SampleProgramTemplateType : byte
    {
        /// <summary>
        /// CustomSingle is 0 through Setpoint at 4.
        /// </summary>
        CustomSingle,
        CustomDual,
        Ctvv,
        Storm,
        Setpoint
    }
}
