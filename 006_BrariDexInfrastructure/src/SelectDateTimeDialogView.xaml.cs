using System.Windows;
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

        // Click comes before the command, so OK sees the typed time even when the box keeps focus (Enter).
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            TimeBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }
    }
}
