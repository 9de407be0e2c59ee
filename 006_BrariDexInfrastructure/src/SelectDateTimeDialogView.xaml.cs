using System.Windows.Controls;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// View of the time dialog; its director's view model is its DataContext.
    /// </summary>
    public partial class SelectDateTimeDialogView : UserControl
    {
        public SelectDateTimeDialogView(SelectDateTimeDialogDirector director)
        {
            InitializeComponent();
            DataContext = director.Result;
        }
    }
}
