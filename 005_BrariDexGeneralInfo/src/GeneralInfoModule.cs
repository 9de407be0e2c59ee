/*
 * Exports the general-info module for Prism's MEF loading; Initialize does nothing.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;

namespace BrariDex.GeneralInfo
{
    [ModuleExport(typeof(GeneralInfoModule))]
    public class GeneralInfoModule : IModule
    {
        public void Initialize()
        {
        }
    }
}
