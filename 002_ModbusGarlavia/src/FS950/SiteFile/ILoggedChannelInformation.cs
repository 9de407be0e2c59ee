/*
 * Extends the channel information with the logged data channel behind it.
 */
using Modbus.Garlavia.FS950.DataLog;

namespace Modbus.Garlavia.FS950.SiteFile
{
    public interface ILoggedChannelInformation : IChannelInformation
    {
        IDataChannel DataChannel { get; }
    }
}
