/*
 * Enumerations describing spectrum kind, sample data type and word width.
 */
namespace Modbus.Garlavia.AV9000.Diagnostics
{
    public enum eSpectrumType
    {
        Raw,
        Smoothed,
        Differential
    }

    public enum eDataType
    {
        /// <summary>
        /// Explicit values, so eInt16 casts to 2 and eFloat32 to 20, not 0 to 4.
        /// </summary>
        eInt16=2,
        eInt32=4,
        eUInt16=10,
        eUInt32=12,
        eFloat32=20
    }

    public enum eWordWidth
    {
        Bytes_16=16,
        Bytes_32=32
    }
}
