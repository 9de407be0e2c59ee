using System.Windows.Controls;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// View of the port settings dialog; its director's view model is its DataContext, and its
    /// labels come from Resources.
    /// </summary>
    public partial class PortSettingsDlg : UserControl
    {
        public PortSettingsDlg(PortSettingsDlgDirector director)
        {
            InitializeComponent();
            DataContext = director.Result;
            PortLabel.Content = Infrastructure.Resources.PortLabel;
            Modbus_Address.Content = Infrastructure.Resources.Modbus_AddressLabel;
            OkBtn.Content = Infrastructure.Resources.OK;
            CancelBtn.Content = Infrastructure.Resources.Cancel;
        }
    }
}
