/*
 * View model for a port-settings dialog: it lists ports from a PortList, tracks one selected
 * PortSettings and edits that port's Modbus address. SelectedPortName and SelectedModbusAddress
 * read and write through SelectedPort, and they are announced again whenever it changes.
 * Rebuilding the port list clears the selection first. Save and cancel both raise RequestClose,
 * and only save sets IsEditComplete, which lets the dialog's owner tell them apart.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace BrariDex.Infrastructure
{
    public class PortSettingsDlgViewModel : ViewModelBase, IDialogViewModel
    {
        #region Fields
        bool _isEditComplete;
        PortList _portList;
        PortSettings _selectedPort;
        /// <summary>
        /// Range(1, 247) means start 1 and count 247, which gives 1 through 247; the array is
        /// static, so every instance shares it.
        /// </summary>
        static readonly byte[] _addressList = Enumerable.Range(1, 247).Select(a => (byte)a).ToArray();
        #endregion Fields

        #region Constructor
        public PortSettingsDlgViewModel()
        {
            _portList = new PortList(true);
            // The ports are copied into a new collection, so changes to _portList reach the view
            // only when this collection is rebuilt.
            AvailablePorts = new ObservableCollection<PortSettings>(_portList);
            // With exactly one port, that port is preselected by setting the field directly, so no
            // change notification is raised.
            if (AvailablePorts.Count == 1)
            {
                _selectedPort = AvailablePorts[0];
            }
        }
        #endregion Constructor

        #region Properties
        public ObservableCollection<PortSettings> AvailablePorts { get; private set; }
        /// <summary>
        /// The Modbus addresses an instrument can have, 1 to 247.
        /// </summary>
        public byte[] AddressList { get { return _addressList; } }
        public bool ShowOnlyUSBPorts 
        { 
            get { return _portList.USBPortsOnly; }
            set 
            {
                if (_portList.USBPortsOnly != value)
                {
                    // The selection is cleared first because the selected port may not be in the
                    // filtered list.
                    SelectedPort = null;
                    _portList.USBPortsOnly = value;
                    // AvailablePorts is replaced rather than edited, so its change has to be
                    // announced by hand.
                    AvailablePorts = new ObservableCollection<PortSettings>(_portList);
                    OnPropertyChanged("AvailablePorts");
                }
            }
        }

        public PortSettings SelectedPort
        {
            get 
            { 
                return _selectedPort; 
            }
            set
            {
                if (_selectedPort != value)
                {
                    _selectedPort = value;
                    // SelectedPortName and SelectedModbusAddress are derived from this value, so
                    // all three are announced.
                    OnPropertyChanged("SelectedPort");
                    OnPropertyChanged("SelectedPortName");
                    OnPropertyChanged("SelectedModbusAddress");
                }
            }
        }

        public byte SelectedModbusAddress
        {
            get
            {
                if (SelectedPort != null)
                    return SelectedPort.ModbusAddress;
                // With no port selected, the getter falls back to the default address.
                return PortList.DefaultModbusAddress;
            }
            set
            {
                // The setter does nothing when no port is selected; otherwise the new address is
                // written into the PortSettings item itself.
                if (_selectedPort != null && _selectedPort.ModbusAddress != value)
                {
                    _selectedPort.ModbusAddress = value;
                    OnPropertyChanged("SelectedModbusAddress");
                }
            }
        }

        public string SelectedPortName 
        {
            get 
            {
                if (SelectedPort != null)
                    return SelectedPort.PortName;
                return string.Empty;
            }
            set
            {
                // A null or empty name clears the selection; any other name is looked up by exact
                // string match, and a name that matches no port leaves the current selection in
                // place.
                if ((value == null) || (value.Length < 1))
                    SelectedPort = null;

                foreach (var p in AvailablePorts)
                {
                    if (p.PortName == value)
                    {
                        SelectedPort = p;
                        return;
                    }
                }
            }
        }

        // implement dialog mechanic
        public bool IsEditComplete 
        {
            get
            {
                return _isEditComplete;
            }
            set
            {
                _isEditComplete = value;
                OnPropertyChanged("IsEditComplete");
            }
        }
        #endregion Properties

        #region Commands
        ICommand _refreshPortsCommand = null;
        public ICommand RefreshPortsCommand
        {
            get
            {
                if (_refreshPortsCommand == null)
                {
                    _refreshPortsCommand = new RelayCommand(
                        () => DoRefreshPorts(),
                        () => CanRefreshPorts());
                }
                return _refreshPortsCommand;
            }
        }
        void DoRefreshPorts()
        {
            // Clears the selection, re-reads the ports and rebuilds the collection; as in the
            // constructor, a lone port is preselected without notification.
            SelectedPort = null;
            _portList.Refresh();
            AvailablePorts = new ObservableCollection<PortSettings>(_portList);
            OnPropertyChanged("AvailablePorts");
            if (AvailablePorts.Count == 1)
            {
                _selectedPort = AvailablePorts[0];
            }
        }
        bool CanRefreshPorts()
        {
            return true;
        }

        ICommand _saveChangesCommand = null;
        public ICommand SaveChangesCommand
        {
            get
            {
                if (_saveChangesCommand == null)
                {
                    _saveChangesCommand = new RelayCommand(
                        () => DoSaveChanges(),
                        () => CanSaveChanges());
                }                
                return _saveChangesCommand;
            }
        }
        void DoSaveChanges()
        {
            // IsEditComplete is set before RequestClose, so the close handler already sees a
            // completed edit.
            IsEditComplete = true;
            OnRequestClose();
        }
        bool CanSaveChanges()
        {
            // Save is enabled only while a port is selected.
            return _selectedPort != null;
        }

        ICommand _cancelDialogCommand = null;
        public ICommand CancelDialogCommand
        {
            get
            {
                if (_cancelDialogCommand == null)
                {
                    // Cancel only raises RequestClose and leaves IsEditComplete unchanged, which
                    // is false unless it was set elsewhere.
                    _cancelDialogCommand = new RelayCommand(
                        () => OnRequestClose());
                }
                return _cancelDialogCommand;
            }            
        }
        #endregion Commands

        #region IDialogViewModel interface
        public event EventHandler RequestClose;
        private void OnRequestClose()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException; with no subscribers, nothing happens.
            EventHandler handler = RequestClose;
            if (handler != null)
            { handler(this, EventArgs.Empty); }
        }
        #endregion IDialogViewModel interface
    }
}
