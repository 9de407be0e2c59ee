namespace Modbus.Garlavia.FS950.Enumerations
{
    /// <summary>
    /// This enumeration type is to define all possible backlight's intensity levels.
    /// </summary>
    public enum BacklightIntensityLevelType
    {
        /// <summary>
        /// Each value equals its percentage, so the number can be used directly as a level from 0
        /// to 100 in steps of 10.
        /// </summary>
        Off = 0,
        Percent10 = 10,
        Percent20 = 20,
        Percent30 = 30,
        Percent40 = 40,
        Percent50 = 50,
        Percent60 = 60,
        Percent70 = 70,
        Percent80 = 80,
        Percent90 = 90,
        Percent100 = 100
    }
}
