/*
 * Median filter sizes whose byte value is the size, odd from 3 to 11; None is 0.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
    public enum MedianFilterSizeType : byte
    {
        None = 0,
        Filter3 = 3,
        Filter5 = 5,
        Filter7 = 7,
        Filter9 = 9,
        Filter11 = 11,
    }
}
