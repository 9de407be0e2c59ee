// Stand-in for Prism 4 modularity (Microsoft.Practices.Prism.Modularity and its MEF extensions),
// which is not served as a package. A module is an MEF export of IModule; the shell imports every
// such export and calls Initialize on each.
using System;
using System.ComponentModel.Composition;

namespace Microsoft.Practices.Prism.Modularity
{
	public interface IModule
	{
		void Initialize();
	}
}

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class ModuleExportAttribute : ExportAttribute
	{
		public ModuleExportAttribute(Type moduleType)
			: base(typeof(Microsoft.Practices.Prism.Modularity.IModule))
		{
			ModuleType = moduleType;
		}

		public Type ModuleType { get; private set; }
	}
}
