namespace Modbus.Garlavia.NBL.NBLTimeZones
{
    /// <summary>
    /// Time zone of the logger, stored as one byte; the numbers are those of AS950's TimeZoneType.
    /// </summary>
    public enum TimeZoneID : byte
    {
        Mountain_Time = 8
    }
}
