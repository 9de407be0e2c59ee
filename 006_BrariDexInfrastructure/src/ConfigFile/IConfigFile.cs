/*
 * Read-only settings: whether the communication log is visible and whether only USB ports are
 * listed.
 */
namespace BrariDex.Infrastructure.ConfigFile
{
    public interface IConfigFile
    {
        bool CommLogVisible { get; }
        bool ShowOnlyUSBPorts { get; }
    }
}
