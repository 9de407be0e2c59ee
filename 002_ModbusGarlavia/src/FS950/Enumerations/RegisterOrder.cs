/*
 * Names the two register word orders; LittleEndian is 0 and BigEndian is 1.
 */
namespace Modbus.Garlavia.FS950.Enumerations
{
    public enum RegisterOrder
    {
        LittleEndian,
        BigEndian
    }
}
