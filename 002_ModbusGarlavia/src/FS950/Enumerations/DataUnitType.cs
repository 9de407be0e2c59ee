namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible types of MELMEDOR's data unit type.
    /// </summary>
    public enum DataUnitType
    {
        /// <summary>
        /// BaseUnit is 0 and UserUnit is 1, matching the BaseUnit and UserUnit members of
        /// IChannelInformation.
        /// </summary>
        BaseUnit,
        UserUnit
    }
}
