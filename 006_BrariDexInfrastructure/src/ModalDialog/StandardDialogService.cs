/*
 * Wraps the WPF MessageBox and the Windows Forms FolderBrowserDialog behind
 * IStandardDialogService, exported to MEF as one shared instance. The two void overloads always
 * show an OK button only and discard the result, while the other two return the user's choice.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace BrariDex.Infrastructure.ModalDialog
{
    [Export(typeof(IStandardDialogService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StandardDialogService : IStandardDialogService
    {
        #region IStandardDialogService Members

        public MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(message, caption, button);
        }

        public MessageBoxResult ShowMessageBox(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(message, caption, button, image);
        }

        public void ShowMessageBox(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK);
        }

        public void ShowMessageBox(string message, string caption, MessageBoxImage image)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, image);
        }

        public DialogResult BrowseForFolderDialog(ref string selectedFolder) {

          FolderBrowserDialog fbd = new FolderBrowserDialog();

          // Pre-selects the caller's folder when the dialog opens.
          fbd.SelectedPath = selectedFolder;

          DialogResult dlgResult = fbd.ShowDialog();

          // Only OK writes the new path back through the ref parameter; on any other result the
          // caller's folder stays unchanged, and the returned result tells them which case
          // happened.
          if (dlgResult == DialogResult.OK)
          {
            selectedFolder = fbd.SelectedPath;
          }

          return dlgResult;
        }

        #endregion
    }
}
