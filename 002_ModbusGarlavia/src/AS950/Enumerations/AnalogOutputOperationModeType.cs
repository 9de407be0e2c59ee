/*
 * Analog output operation modes; numbering starts at 1, so 0 is undefined.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
    public enum AnalogOutputOperationModeType
    {
        Calibration = 1,
        Verify = 2,
    }
}
