/*
 * Backlight levels whose numeric value is the percentage itself, in steps of 10 from Off at 0 up
 * to 100, so casting Percent30 to int gives 30.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
    public enum BacklightIntensityLevelType
    {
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
    };
}
