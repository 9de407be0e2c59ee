using System.Windows.Controls;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// View of the instrument language dialog; its director's view model is its DataContext, and
    /// its labels come from Resources.
    /// </summary>
    public partial class SelectInstLanguageDialogView : UserControl
    {
        public SelectInstLanguageDialogView(SelectInstLanguageDialogDirector director)
        {
            InitializeComponent();
            DataContext = director.Result;
            ToLanguageLabel.Content = Infrastructure.Resources.LanguageLabel;
            SaveChanges.Content = Infrastructure.Resources.OK;
            CancelDlg.Content = Infrastructure.Resources.Cancel;
        }
    }
}
