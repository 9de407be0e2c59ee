namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define the total decimal places displays for mechanical totalizer's different units system for reference.
    /// </summary>
    public enum TotalizerScalingFactorType : byte
    {
        /// <summary>
        /// Value n stands for a multiplier of 10 to the power n, for n from 0 to 6; for example,
        /// x1000 is 3.
        /// </summary>
        x1 = 0,				
        x10,				
        x100,				
        x1000,				
        x10000,				
        x100000,			
        x1000000,			
        /// <summary>
        /// Value 7 stands for 0.1 and lies outside the power-of-ten run.
        /// </summary>
        xPointOne			

    }
}
