/*
 * Navigation-menu view model whose ShowViewCommand asks Prism's region manager to navigate the
 * main region to the view named GeneralInfoView.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using BrariDex.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;


namespace BrariDex.GeneralInfo
{
    [Export]
    public class GeneralInfoNavigationViewModel : ViewModelBase
    {
        #region Private Fields
        private readonly IRegionManager _regionManager;
        #endregion

        #region Constructor
        [ImportingConstructor]
        public GeneralInfoNavigationViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            ShowViewCommand = new DelegateCommand<object>(OnShowView);
        }
        #endregion
  
        #region Public Commands
        public ICommand ShowViewCommand { get; private set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// The command parameter is ignored, so every execution requests the same relative Uri, and
        /// the region manager decides what navigating to it again does.
        /// </summary>
        private void OnShowView(object obj)
        {
            Uri uri = new Uri("GeneralInfoView", UriKind.Relative);
            _regionManager.RequestNavigate(RegionNames.MainRegion, uri);
        } 
        #endregion
    }
}
