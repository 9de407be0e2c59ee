/*
 * Main-region view of the general-info screen, shared as one MEF instance, whose DataContext is
 * the imported GeneralInfoViewModel set through the ViewModel setter.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using BrariDex.Infrastructure;

namespace BrariDex.GeneralInfo
{
    [ViewExport(RegionName = RegionNames.MainRegion)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class GeneralInfoView : UserControl
    {
        #region Constructor
        public GeneralInfoView()
        {
            InitializeComponent();
        }
        #endregion

        #region ViewModel Import
        [Import]
        public GeneralInfoViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
        #endregion
    }
}
