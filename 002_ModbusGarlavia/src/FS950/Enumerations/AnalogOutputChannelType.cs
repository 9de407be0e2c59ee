namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all Analog Output Channels.
    /// </summary>
    public enum AnalogOutputChannelType
    {
        /// <summary>
        /// ChannelA is 0, B is 1 and C is 2, in the same order as the Ao register blocks.
        /// </summary>
        ChannelA,
        ChannelB,
        ChannelC
    }
}
