using System.ComponentModel;
using System.Windows;

namespace ModemUpgradeFL900
{
    public partial class CustomMessageBox : Window
    {
        public CustomMessageBox()
        {
            this.InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        // The box has one answer: closed in any way, even with its title-bar X, it answers OK.
        protected override void OnClosing(CancelEventArgs e)
        {
            DialogResult = true;
            base.OnClosing(e);
        }
    }
}
