namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible MELMEDOR's channel source types. 
    /// </summary>
    public enum LogChannelSourceType : byte
    {
        /// <summary>
        /// Values are zero-based, so LogChannelN is N minus 1; for example, LogChannel16 is 15.
        /// NotAssigned is 255, the top of the byte range.
        /// </summary>
        LogChannel1     =  0,
        LogChannel2     =  1,
        LogChannel3     =  2,
        LogChannel4     =  3,
        LogChannel5     =  4,
        LogChannel6     =  5,
        LogChannel7     =  6,
        LogChannel8     =  7,
        LogChannel9     =  8,
        LogChannel10    =  9,
        LogChannel11    = 10,
        LogChannel12    = 11,
        LogChannel13    = 12,
        LogChannel14    = 13,
        LogChannel15    = 14,
        LogChannel16    = 15,
        NotAssigned     =255
    }
}
