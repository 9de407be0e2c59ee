/*
 * Wraps WPF message boxes, with optional buttons and icon, plus a folder browser that returns a
 * Windows Forms DialogResult.
 */
using System.Windows;    // for MessageBoxResult
using System.Windows.Forms;     // for DialogResults

namespace BrariDex.Infrastructure.ModalDialog
{
    public interface IStandardDialogService
    {
        MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton button);
        MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton button, MessageBoxImage image);
        void ShowMessageBox(string message, string caption);
        void ShowMessageBox(string message, string caption, MessageBoxImage image);
        /// <summary>
        /// The folder is passed by ref, so it can go in and come back changed.
        /// </summary>
        System.Windows.Forms.DialogResult BrowseForFolderDialog(
            ref string selectedFolder);
    }
}
