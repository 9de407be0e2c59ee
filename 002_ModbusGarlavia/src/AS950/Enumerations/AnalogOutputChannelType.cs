/*
 * Indexes 0 to 2 for analog output channels A, B and C.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
    public enum AnalogOutputChannelType
    {
        ChannelA = 0,
        ChannelB = 1,
        ChannelC = 2,
    }
}
