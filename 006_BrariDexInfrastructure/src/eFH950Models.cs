/*
 * Instrument model codes stored as ushort; zero, the enum default, means Unknown.
 */
namespace BrariDex.Infrastructure
{
    public enum eFH950Models : ushort
    {
        Unknown = 0,
        Garlavia_FH950 = 1,
        Belronor_MFPro = 2
    }
}
