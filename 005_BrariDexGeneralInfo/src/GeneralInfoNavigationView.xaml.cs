/*
 * Menu-region entry for the general-info screen; MEF creates one shared instance and sets its
 * DataContext through the imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using BrariDex.Infrastructure;

namespace BrariDex.GeneralInfo
{
    [ViewExport(RegionName = RegionNames.MenuRegion)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class GeneralInfoNavigationView : UserControl
    {
        #region Constructor
        public GeneralInfoNavigationView()
        {
            InitializeComponent();
        }
        #endregion

        #region ViewModel Import
        /// <summary>
        /// Setter only: MEF assigns the view model here, and it becomes the binding source.
        /// </summary>
        [Import]
        public GeneralInfoNavigationViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
        #endregion
    }
}
