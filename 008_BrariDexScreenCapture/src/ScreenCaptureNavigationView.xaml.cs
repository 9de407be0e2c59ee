/*
 * A menu-region view, created once and shared. When MEF sets its write-only ViewModel import, that
 * view model becomes the DataContext its bindings use.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using BrariDex.Infrastructure;

namespace BrariDex.ScreenCapture
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ViewExport(RegionName = RegionNames.MenuRegion)]
    public partial class ScreenCaptureNavigationView : UserControl
    {
        public ScreenCaptureNavigationView()
        {
            InitializeComponent();
        }

        [Import]
        public ScreenCaptureNavigationViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
