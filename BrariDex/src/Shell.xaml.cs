using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using BrariDex.Infrastructure;
using BrariDex.Infrastructure.ConfigFile;
using BrariDex.Infrastructure.ModalDialog;
using BrariDex.ModbusCommService;

namespace BrariDex
{
    /// <summary>
    /// The main window: the regions of RegionNames, and the connection of the comm service to the
    /// port chosen in the port settings dialog. Closing asks the modules through the application's
    /// shutdown command, and any of them may veto it.
    /// </summary>
    [Export]
    public partial class Shell : Window
    {
        private readonly IModbusComm _modbusComm;
        private readonly IConfigFile _configFile;
        private readonly IStandardDialogService _standardDialogService;

        [ImportingConstructor]
        public Shell(IRegionManager regionManager, IModbusComm modbusComm, IConfigFile configFile, IStandardDialogService standardDialogService)
        {
            InitializeComponent();
            _modbusComm = modbusComm;
            _configFile = configFile;
            _standardDialogService = standardDialogService;

            regionManager.Regions.Add(new ItemsControlRegionAdapter().Initialize(MenuRegion, RegionNames.MenuRegion));
            regionManager.Regions.Add(new ContentControlRegionAdapter().Initialize(MainRegion, RegionNames.MainRegion));
            regionManager.Regions.Add(new ItemsControlRegionAdapter().Initialize(CommRegion, RegionNames.CommRegion));

            ConnectCommand = new RelayCommand(DoConnect, () => !_modbusComm.IsPortOpen);
            DisconnectCommand = new RelayCommand(DoDisconnect, () => _modbusComm.IsPortOpen);
            CommunicationSettingsCommand = new RelayCommand(() => SelectPort(), () => !_modbusComm.IsPortOpen);
            DataContext = this;
        }

        public ICommand ConnectCommand { get; private set; }
        public ICommand DisconnectCommand { get; private set; }
        public ICommand CommunicationSettingsCommand { get; private set; }

        /// <summary>
        /// Opens the port; with no port chosen yet the port settings dialog comes first. When the
        /// port does not open, the error is shown and the dialog opens on the current selection;
        /// its OK tries again and Cancel gives up.
        /// </summary>
        private void DoConnect()
        {
            if (string.IsNullOrEmpty(_modbusComm.PortName) && !SelectPort())
                return;
            while (true)
            {
                try
                {
                    _modbusComm.OpenPort();
                    return;
                }
                catch (IOException ex)
                {
                    _standardDialogService.ShowMessageBox(ex.Message + Infrastructure.Resources.PortOpenErrorMessage, Infrastructure.Resources.Error, MessageBoxImage.Error);
                    if (!SelectPort())
                        return;
                }
            }
        }

        private void DoDisconnect()
        {
            try
            {
                _modbusComm.ClosePort();
            }
            catch (IOException ex)
            {
                _standardDialogService.ShowMessageBox(ex.Message, Infrastructure.Resources.Error, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The port settings dialog, opened on the comm service's port and address and with the
        /// configured port filter; OK sets the chosen port and address on the comm service.
        /// </summary>
        private bool SelectPort()
        {
            PortSettingsDlgDirector director = new PortSettingsDlgDirector(_modbusComm.PortName, _modbusComm.ModbusAddress);
            if (director.ShowOnlyUSBPorts != _configFile.ShowOnlyUSBPorts)
            {
                // The filter rebuilds the list and clears the selection, so the port is chosen again.
                director.ShowOnlyUSBPorts = _configFile.ShowOnlyUSBPorts;
                director.Result.SelectedPortName = _modbusComm.PortName;
                director.Result.SelectedModbusAddress = _modbusComm.ModbusAddress;
            }
            if (director.ShowDialog() != true)
                return false;
            _modbusComm.PortName = director.Result.SelectedPortName;
            _modbusComm.ModbusAddress = director.Result.SelectedModbusAddress;
            return true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            ICommand shutdownCommand = Infrastructure.ApplicationCommands.ShutdownCommand;
            if (shutdownCommand.CanExecute(e))
                shutdownCommand.Execute(e);
            else
                e.Cancel = true;
        }
    }
}
