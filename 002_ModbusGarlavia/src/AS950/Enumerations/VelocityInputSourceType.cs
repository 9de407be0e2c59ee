/*
 * Byte codes naming sensor port 1 or 2; zero has no member.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration VelocityInputSourceType.
    /// </summary>
    public enum VelocityInputSourceType : byte
    {
        SensorPort1 = 1,
        SensorPort2 = 2
    }
}
