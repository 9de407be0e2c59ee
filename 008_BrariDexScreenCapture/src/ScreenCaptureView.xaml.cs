/*
 * A main-region view, created once and shared. When MEF sets the write-only ViewModel import, that
 * ScreenCaptureViewModel becomes the DataContext the XAML bindings use.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

using BrariDex.Infrastructure;

namespace BrariDex.ScreenCapture
{
    /// <summary>
    /// The Screen Capture View
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ViewExport(RegionName = RegionNames.MainRegion)]
    public partial class ScreenCaptureView : UserControl
    {
        public ScreenCaptureView()
        {
            InitializeComponent();
        }

        [Import]
        public ScreenCaptureViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
