using System;

namespace BrariDex.Infrastructure.ModalDialog
{
    /* Background:
     *  The key to the design pattern is the IModalDialog interface; 
     *  the parent instantiates a view model, a new window (in WPF), and sets the DataContext property to the view model;
     *  note the pattern allows for many possible pre-determined or as-need ViewModels; 
     *  the window is show with method Show() and method Close();
     *  the code can examine the ViewModels properties
     *  the view model can get/set properties and throw RequestClose event to self
     */

    public interface IModalDialogService
    {
        /// <summary>
        /// onDialogClose receives the view model after the dialog closes so the caller can read
        /// results.
        /// </summary>
        void ShowDialog<TViewModel>(IModalDialog view, TViewModel viewModel, Action<TViewModel> onDialogClose);
        void ShowDialog<TDialogViewModel>(IModalDialog view, TDialogViewModel viewModel);
    }
}
