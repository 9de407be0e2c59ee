// Stand-in for Prism 4 (Microsoft.Practices.Prism), which is not served as a package. Only the
// members this program calls are here. A region sets IsActive on the views it activates.
using System;

namespace Microsoft.Practices.Prism
{
	public interface IActiveAware
	{
		bool IsActive { get; set; }
		event EventHandler IsActiveChanged;
	}
}
