namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible median filter size types.
    /// </summary>
    public enum MedianFilterSizeType : byte
    {
        /// <summary>
        /// Each value equals the filter window size, which is always odd. None is 0.
        /// </summary>
        None    =  0,
        Filter3 =  3,
        Filter5 =  5,
        Filter7 =  7,
        Filter9 =  9,
        Filter11=  11
    }
}
