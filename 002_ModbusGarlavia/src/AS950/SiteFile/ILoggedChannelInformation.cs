/*
 * Extends IChannelInformation with a read-only IDataChannel.
 */
using Modbus.Garlavia.AS950.DataLog;

namespace Modbus.Garlavia.AS950.SiteFile
{
    public interface ILoggedChannelInformation : IChannelInformation
    {
        IDataChannel DataChannel { get; }
    }
}
