/*
 * Manufacturer identifiers; the only member has the value 0.
 */
namespace Modbus.Garlavia
{
    public enum ManufacturerIdType
    {
        Garlavia = 0x00000000,
    }
}
