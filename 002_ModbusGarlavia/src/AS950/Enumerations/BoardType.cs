/*
 * Byte codes for the board variant: basic (0) or full (1).
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
    public enum BoardType : byte
    {
        Basic       = 0,
        Full        = 1
    };
}
