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
    }
}
