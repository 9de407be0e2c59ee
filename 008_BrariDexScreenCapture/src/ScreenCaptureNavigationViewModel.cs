/*
 * A menu-side view model exported to MEF. It receives the Prism region manager through its
 * constructor and exposes one command that navigates the main region to the view registered as
 * ScreenCaptureView. The command's parameter is ignored.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

using BrariDex.Infrastructure;

namespace BrariDex.ScreenCapture
{
   [Export]
   public class ScreenCaptureNavigationViewModel : ViewModelBase
   {
      #region Fields

      private readonly IRegionManager _regionManager;

      #endregion // Fields

      #region Constructor
      [ImportingConstructor]
      public ScreenCaptureNavigationViewModel(IRegionManager regionManager)
      {
         this._regionManager = regionManager;

         this.ShowViewCommand = new DelegateCommand<object>(this.OnShowView);
      }

      #endregion // Constructor
      #region Commands

      public ICommand ShowViewCommand
      {
         get;
         private set;
      }

      #endregion
      private void OnShowView(object obj)
      {
          // A relative URI holding only the target view's name, which region navigation resolves
          // by that name.
          Uri uri = new Uri("ScreenCaptureView", UriKind.Relative);
          this._regionManager.RequestNavigate(RegionNames.MainRegion, uri);
      }
   }
}
