/*
 * Gives system alarm sources byte codes 0 to 8 in declaration order; NotAssigned takes 0xFF,
 * outside that run.
 */
using System.Diagnostics.CodeAnalysis;

namespace Modbus.Garlavia.FS950.Enumerations
{
    [SuppressMessage("Microsoft.Naming", "CA1720")]
    public enum SystemAlarmSourceType : byte
    {
        LowMainPower,
        SensorTimeout,
        SensorIdError,
        InternalDigitalInput1,
        InternalDigitalInput2,
        Io9000DigitalInput1,
        Io9000DigitalInput2,
        Io9000DigitalInput3,
        Io9000DigitalInput4,
        NotAssigned = 0xFF
    }
}
