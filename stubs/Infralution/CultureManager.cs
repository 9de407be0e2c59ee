// Stand-in for Infralution.Localization.Wpf, which is not served as a package. Only the member
// this program calls is here: the culture the user interface shows values in.
using System.Globalization;

namespace Infralution.Localization.Wpf
{
	public static class CultureManager
	{
		public static CultureInfo UICulture
		{
			get { return CultureInfo.CurrentUICulture; }
		}
	}
}
