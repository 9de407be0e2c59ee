namespace Modbus.Garlavia.AV9000
{
    /// <summary>
    /// AV9000 Modbus Device File ID codes
    /// </summary>
    public static class AV9000FileID
    {
        /// <summary>
        /// 22 - Diagnostics
        /// </summary>
        public static ushort Diagnostics = 22;
    }
}
