using System;
using System.Windows;
using System.Windows.Controls;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// Shows Dialog, a view of _vm, in a modal window. The window closes when the view model
    /// asks, and ShowDialog returns true only when the edit was completed; Result is the view model.
    /// </summary>
    public class DialogDirector<T> : IDialogDirector<T> where T : IDialogViewModel, new()
    {
        protected T _vm = new T();

        public UserControl Dialog { get; set; }

        public T Result
        {
            get { return _vm; }
        }

        public bool? ShowDialog()
        {
            Window window = new Window();
            window.Title = Resources.AppTitle;
            window.Content = Dialog;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowInTaskbar = false;
            if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                window.Owner = Application.Current.MainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            EventHandler onRequestClose = (s, e) => window.DialogResult = _vm.IsEditComplete;
            _vm.RequestClose += onRequestClose;
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                _vm.RequestClose -= onRequestClose;
                window.Content = null;
            }
        }
    }
}
