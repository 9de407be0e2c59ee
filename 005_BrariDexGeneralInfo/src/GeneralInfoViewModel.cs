/*
 * View model of the general-info screen. It builds its own GeneralInfoModel, turns each
 * DataUpdated snapshot into display strings, and starts the poll thread only while the Modbus port
 * is connected and the view is active. The set-time and set-language commands stop polling, show a
 * selection dialog, write the choice through the model and restart polling, reporting any failure
 * in a message box. Its shutdown command, registered with the application-wide ShutdownCommand,
 * cancels shutdown when polling cannot be stopped.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Infralution.Localization.Wpf;
using Microsoft.Practices.Prism.Commands;
using BrariDex.Infrastructure;
using BrariDex.Infrastructure.ConfigFile;
using BrariDex.Infrastructure.ModalDialog;
using BrariDex.ModbusCommService;


namespace BrariDex.GeneralInfo
{
    [Export]
    public class GeneralInfoViewModel : ActiveViewModelBase
    {
        #region Private Fields
        private readonly GeneralInfoModel _generalInfoModel;

        private string _serialNumber;
        private string _bootVersion;
        private string _firmwareVersion;
        private string _instrumentTime;
        private string _InstrumentLanguage;

        private ICommand _setTimeCommand;
        private ICommand _setInstLanguageCommand;
  
        #endregion

        #region MEF Import
        /// <summary>
        /// Set by MEF after the importing constructor returns, so it is still null inside the
        /// constructor.
        /// </summary>
        [Import]
        private IStandardDialogService _standardDialogService { get; set; }
        #endregion

        #region Constructor
        [ImportingConstructor]
        public GeneralInfoViewModel(IModbusComm modbusComm, IConfigFile configFile)
        {
            // Instrument times earlier than this are shown as an empty string; an unset DateTime,
            // 0001-01-01, is one such value.
            MinAllowedDateTime = new DateTime(2000, 1, 1);

            _generalInfoModel = new GeneralInfoModel(modbusComm, configFile);
            _generalInfoModel.DataUpdated += OnDataUpdated;
            _generalInfoModel.ConnectedChanged += OnConnectedChanged;

            ShutdownCommand = new DelegateCommand<CancelEventArgs>(OnShutdown, CanShutdown);
            // Registering lets the application-wide shutdown command reach OnShutdown.
            Infrastructure.ApplicationCommands.ShutdownCommand.RegisterCommand(ShutdownCommand);
        }
        #endregion

        #region Public Properties
        public DelegateCommand<CancelEventArgs> ShutdownCommand { get; set; }

        void OnShutdown(CancelEventArgs args)
        {
            // Cancels the shutdown when StopPollThread reports the thread still running after its
            // 10 s wait.
            args.Cancel = !_generalInfoModel.StopPollThread();
        }

        private Boolean CanShutdown(CancelEventArgs args)
        {
            return true;
        }

        public DateTime MinAllowedDateTime { get; set; }

        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                if (_serialNumber != value)
                {
                    _serialNumber = value;
                    OnPropertyChanged("SerialNumber");
                }
            }
        }

        public string BootVersion
        {
            get
            {
                return _bootVersion;
            }
            set
            {
                if (_bootVersion != value)
                {
                    _bootVersion = value;
                    OnPropertyChanged("BootVersion");
                }
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }
            set
            {
                if (_firmwareVersion != value)
                {
                    _firmwareVersion = value;
                    OnPropertyChanged("FirmwareVersion");
                }
            }
        }

        public string InstrumentTime
        {
            get
            {
                return _instrumentTime;
            }
            set
            {
                if (_instrumentTime != value)
                {
                    _instrumentTime = value;
                    OnPropertyChanged("InstrumentTime");
                }
            }
        }

        public string InstrumentLanguage
        {
            get
            {
                return _InstrumentLanguage;
            }
            set
            {
                if (_InstrumentLanguage != value)
                {
                    _InstrumentLanguage = value;
                    OnPropertyChanged("InstrumentLanguage");
                }
            }
        }
        #endregion

        #region OnDataUpdated
        /// <summary>
        /// Runs on the poll thread, because the model forwards the thread's event directly.
        /// Versions are formatted with two decimals in the UI culture, so 1.5 becomes "1.50", or
        /// "1,50" in a culture that uses a decimal comma.
        /// </summary>
        private void OnDataUpdated(GeneralInfoData data)
        {
            SerialNumber = data.SerialNumber;
            BootVersion = data.BootVersion.ToString("F2", CultureManager.UICulture);
            FirmwareVersion = data.FirmwareVersion.ToString("F2", CultureManager.UICulture);
            // Casts the Int16 back to the enum to look up its display name.
            InstrumentLanguage = FH950Languages.GetName((FH950Languages.eLanguageID)data.InstrumentLanguageID);
            if (data.InstrumentTime >= MinAllowedDateTime)
                InstrumentTime = data.InstrumentTime.ToString("G", CultureManager.UICulture);
            else
                InstrumentTime = string.Empty;
        }
        #endregion

        #region OnModbusComm_EventHandlers
        /// <summary>
        /// Polling runs only while the port is open and the view is active; any other combination
        /// stops it. This is also called when IsActive changes, so both events follow the same
        /// rule.
        /// </summary>
        private void OnConnectedChanged()
        {
            if (Connected && IsActive)
            {
                _generalInfoModel.StartPollThread();
            }
            else
            {
                _generalInfoModel.StopPollThread();
            }
        }

        public bool Connected
        {
            get
            {
                return _generalInfoModel.Connected;
            }
        }
        #endregion

        #region OnIsActiveChanged
        protected override void OnIsActiveChanged(EventArgs e)
        {
            OnConnectedChanged();
        }
        #endregion
    
        #region Public Commands
        /// <summary>
        /// Created on first access and then reused; it can execute only while the model reports
        /// Connected.
        /// </summary>
        public ICommand SetTimeCommand
        {
            get
            {
                if (_setTimeCommand == null)
                {
                    _setTimeCommand = new RelayCommand(DoSetTime, CanSetTimeCommand);
                }
                return _setTimeCommand;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Polling is stopped before the dialog opens, so SetDeviceTime then finds the thread
        /// stopped and writes directly. A cancelled dialog returns false, and the &amp;&amp; skips
        /// the write without an error. The finally restarts polling after a write or a cancel; if
        /// the stop itself fails, the inner try is never entered and nothing is restarted. Any
        /// failure ends in the fixed SetTimeErrorMsg box.
        /// </summary>
        private void DoSetTime()
        {
            DateTime selTime;
            try
            {
                if (!_generalInfoModel.StopPollThread())
                    throw new Exception("_generalInfoModel.StopPollThread() failed");
                try
                {
                    if (SelectTime(out selTime) && (!_generalInfoModel.SetDeviceTime(selTime)))
                        throw new Exception("_generalInfoModel.SetDeviceTime(selTime) failed");
                }
                finally
                {
                    if (!_generalInfoModel.StartPollThread())
                        throw new Exception("_generalInfoModel.StartPollThread() failed");
                }
            }
            catch
            {
                _standardDialogService.ShowMessageBox(Infrastructure.Resources.SetTimeErrorMsg, Infrastructure.Resources.Set_Time, MessageBoxImage.Error);
            }
        }

        private Boolean CanSetTimeCommand()
        {
            return _generalInfoModel.Connected;
        }
        #endregion

        #region Public Commands
        public ICommand SetInstLanguageCommand
        {
            get
            {
                if (_setInstLanguageCommand == null)
                {
                    _setInstLanguageCommand = new RelayCommand(DoSetInstLanguage, CanSetInstLanguageCommand);
                }
                return _setInstLanguageCommand;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Follows the same stop, select, write and restart order as DoSetTime, but shows the
        /// thrown exception's message. An exception thrown by the restart in the finally replaces a
        /// write error, so the box then shows the restart message.
        /// </summary>
        private void DoSetInstLanguage()
        {
            FH950Languages.eLanguageID selLanguage;
            try
            {
                if (!_generalInfoModel.StopPollThread())
                    throw new Exception("_generalInfoModel.StopPollThread() failed");
                try
                {
                    if (SelectInstLanguage(out selLanguage) && (!_generalInfoModel.SetInstLanguage(selLanguage)))
                        throw new Exception(Infrastructure.Resources.WriteDeviceLanguageError);
                }
                finally
                {
                    if (!_generalInfoModel.StartPollThread())
                        throw new Exception("_generalInfoModel.StartPollThread() failed");
                }
            }
            catch(Exception ex)
            {
                _standardDialogService.ShowMessageBox(ex.Message, Infrastructure.Resources.Set_Language, MessageBoxImage.Error);
            }
        }

        private Boolean CanSetInstLanguageCommand()
        {
            return _generalInfoModel.Connected;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// dialogResult == true treats both false and null as a cancel. On cancel selTime is
        /// DateTime.MinValue, which DoSetTime never writes because its &amp;&amp; short-circuits.
        /// </summary>
        private bool SelectTime(out DateTime selTime)
        {
            var director = new SelectDateTimeDialogDirector();
            var dialogResult = director.ShowDialog();
            if (dialogResult == true)
            {
                selTime = director.Result.SelectedDateTime;
                return true;
            }

            selTime = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// Same dialog pattern; English is the out value on cancel, and DoSetInstLanguage skips the
        /// write in that case.
        /// </summary>
        private bool SelectInstLanguage(out FH950Languages.eLanguageID selLanguage)
        {
            var director = new SelectInstLanguageDialogDirector();
            var dialogResult = director.ShowDialog();
            if (dialogResult == true)
            {
                selLanguage = director.Result.SelectedInstrumentLanguage.LanguageID;
                return true;
            }

            selLanguage = FH950Languages.eLanguageID.English;
            return false;
        } 
        #endregion
    }
}
