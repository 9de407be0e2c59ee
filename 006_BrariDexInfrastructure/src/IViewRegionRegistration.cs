/*
 * MEF export metadata naming the Prism region a view belongs in.
 */
namespace BrariDex.Infrastructure
{
    public interface IViewRegionRegistration
    {
        string RegionName { get; }
    }
}
