/*
 * Drives the screen-capture page. The user checks languages, a ScreenCaptureThread switches the
 * device to each checked language and reads its screen, and the resulting bitmaps are listed and
 * can be saved as BMP files. The constructor wires port-status events, capture-thread events and
 * the application-wide shutdown command, builds the language list with every entry checked, and
 * restores the save folder and base filename from user settings. Capture callbacks reach this
 * object on its constructing thread through the capture thread's dispatcher, so they update
 * ScreenImageList and progress directly. File-transfer events are subscribed only while the view
 * is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;

using BrariDex.ModbusCommService;
using BrariDex.Infrastructure;
using BrariDex.Infrastructure.ModalDialog;


namespace BrariDex.ScreenCapture
{
    [Export]
    public class ScreenCaptureViewModel : ActiveViewModelBase
    {
        private readonly IModbusComm _modbusComm;
        /// <summary>
        /// The capture thread is built together with this view model, so it captures the same
        /// thread's dispatcher. Worker callbacks are marshalled back to that thread with a blocking
        /// Invoke.
        /// </summary>
        private readonly ScreenCaptureThread _screenCaptureThread = new ScreenCaptureThread();
        /// <summary>
        /// Set when an image arrives and cleared only after every listed image saves. CanShutdown
        /// uses it to ask before the window closes.
        /// </summary>
        private bool _unsavedImagesExist = false;
        private List<LanguageCheckItem> _languageList;
        /// <summary>
        /// Items are added only by OnImageCaptureDone and removed when a new capture starts.
        /// DoSaveImages writes each item to disk.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ScreenImageItem> _ScreenImageList = new System.Collections.ObjectModel.ObservableCollection<ScreenImageItem>();
        private string _SaveLocation;
        private string _BaseFileName;
        /// <summary>
        /// Holds a WPF Visibility name as text: "Visible" while a file transfer runs and
        /// "Collapsed" otherwise.
        /// </summary>
        private string _ProgressVisibility;
        private bool _Connected;

        private ICommand _BrowseSaveLocationCommand;
        private ICommand _CheckAllLanguagesCommand;
        private ICommand _UncheckAllLanguagesCommand;
        private ICommand _CaptureImagesCommand;
        private ICommand _SaveImagesCommand;

        private string _ProgressMessage;
        private float _ProgressPctComplete;

        /// <summary>
        /// MEF satisfies property imports after the constructor runs, so the constructor must not
        /// use this service.
        /// </summary>
        [Import]
        private IStandardDialogService _standardDialogService { get; set; }
        [ImportingConstructor]
        public ScreenCaptureViewModel(IModbusComm modbusComm)
        {
            _ProgressVisibility = "Collapsed";

            this._modbusComm = modbusComm;
            // Connected changes only through this event, so it stays false until the first port
            // change is reported.
            _modbusComm.OnPortStatusChanged += new EventHandler(OnPortStatusChanged);

            _screenCaptureThread.OnImageCaptureStart += new ScreenCaptureThread.ImageCaptureStartHandler(OnImageCaptureStart);
            _screenCaptureThread.OnImageCaptureDone += new ScreenCaptureThread.ImageCaptureDoneHandler(OnImageCaptureDone);
            _screenCaptureThread.OnError += new ScreenCaptureThread.ErrorHandler(OnImageCaptureError);

            // Registering with the application-wide ShutdownCommand lets closing the application
            // consult CanShutdown and OnShutdown here.
            ShutdownCommand = new DelegateCommand<CancelEventArgs>(OnShutdown, CanShutdown);
            BrariDex.Infrastructure.ApplicationCommands.ShutdownCommand.RegisterCommand(ShutdownCommand);

            // Get the language list and initialize the Language list
            _languageList = new List<LanguageCheckItem>();
            // Every language the device list reports starts checked, so a first capture covers all
            // of them.
            foreach (FH950Languages.eLanguageID languageID in FH950Languages.GetLanguageList())
            {
                _languageList.Add(new LanguageCheckItem(languageID, true));
            }

            // Help ensure that the ClickOnce UpdateRequired setting is set to false, so the user's Settings file doesn't gets overwritten.
            if (Properties.Settings.Default.UpdateRequired)
            {
                // Upgrade copies the user settings saved by a previous application version.
                // Clearing the flag and saving keeps this from repeating on later starts of the
                // same version.
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpdateRequired = false;
                Properties.Settings.Default.Save();
            }

            // Validate and use the Save Location setting.
            if ((Properties.Settings.Default.ScreenImageSaveLocation != null) && System.IO.Directory.Exists(Properties.Settings.Default.ScreenImageSaveLocation))
            {
                // A stored folder is used only if it still exists; otherwise _SaveLocation stays
                // null at this point.
                _SaveLocation = Properties.Settings.Default.ScreenImageSaveLocation;
            }

            // Initialize the Base Filename from, in order, the Settings or the Default.
            if (Properties.Settings.Default.ScreenImageBaseFileName != null)
            {
                // Only null falls back to the resource default; any non-null stored value is kept
                // as it is.
                _BaseFileName = Properties.Settings.Default.ScreenImageBaseFileName;
            }
            else
            {
                _BaseFileName = Resources.DefaultBaseImageFilename;
            }

            // Fall back to the Images folder under the user's documents, if it exists.
            string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\BrariDex\\Images";
            // Example: if the stored folder was deleted, _SaveLocation is null and
            // Directory.Exists(null) is false, so Documents\BrariDex\Images is used when that
            // folder exists. If neither exists, SaveLocation stays null and CanSaveImages returns
            // false.
            if (System.IO.Directory.Exists(documentsPath))
            {
                // Override the existing Default if the new one doesn't exist yet.
                if (!System.IO.Directory.Exists(_SaveLocation))
                {
                    _SaveLocation = documentsPath;
                }
            }
        }

        /// <summary>
        /// Always returns the same list instance. The check-all and uncheck-all commands change its
        /// items in place and then raise a change for this property.
        /// </summary>
        public IList<LanguageCheckItem> LanguageList { get { return _languageList; } }
        
        #region Shutdown
        public DelegateCommand<CancelEventArgs> ShutdownCommand { get; set; }

        // Shuts down the application.
        void OnShutdown(CancelEventArgs args)
        {
            // Clears Cancel so the close goes ahead.
            args.Cancel = false;   // close the window
        }

        // Determines whether the Shutdown command can be executed.
        bool CanShutdown(CancelEventArgs args)
        {
            // Starts from not cancelling. Each refusal below sets Cancel and returns false
            // together, so callers may read either one.
            args.Cancel = false;

            // Don't shutdown if there's a download in progress.
            if (IsFileTransferInProgress)
            {
                args.Cancel = true;
                return false;
            }

            // Prompt the user if the Screen Images have not yet been saved.
            if (_unsavedImagesExist && (_standardDialogService.ShowMessageBox(Resources.UnsavedScreenCaptureImagesPrompt, Resources.UnsavedScreenCaptureImagesTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes))
            {
                // The prompt appears only when unsaved images exist, and any answer other than Yes
                // keeps the window open.
                args.Cancel = true;
                return false;
            }

            return true;
        }
        #endregion Shutdown

        #region Properties
        public System.Collections.ObjectModel.ObservableCollection<ScreenImageItem> ScreenImageList { get { return _ScreenImageList; } }

        public string SaveLocation 
        {
            get { return _SaveLocation; }

            set
            {
                _SaveLocation = value;

                // Every assignment, including one from the folder browser, is saved to user
                // settings at once.
                Properties.Settings.Default.ScreenImageSaveLocation = _SaveLocation;
                Properties.Settings.Default.Save();

                OnPropertyChanged("SaveLocation");
            }
        }

        public string BaseFileName
        {
            get { return _BaseFileName; }

            set
            {
                _BaseFileName = value;

                Properties.Settings.Default.ScreenImageBaseFileName = _BaseFileName;
                Properties.Settings.Default.Save();

                OnPropertyChanged("BaseFileName");
            }
        }

        public string ProgressVisibility
        {
            get { return _ProgressVisibility; }
            set
            {
                // Raises a notification only when the value actually changes.
                if (_ProgressVisibility != value)
                {
                    _ProgressVisibility = value;
                    OnPropertyChanged("ProgressVisibility");
                }
            }
        }

        public bool Connected
        {
            get { return _Connected; }
            private set
            {
                if (_Connected != value)
                {
                    _Connected = value;
                    OnPropertyChanged("Connected");
                }
            }
        }

        #region Event Handlers
        // When the comm port is opened or closed.
        private void OnPortStatusChanged(object sender, EventArgs evt)
        {
            // Reads the current port state instead of the event data, and the Connected setter
            // ignores repeats, so an event that changes nothing raises no notification.
            Connected = _modbusComm.IsPortOpen;
        }

        // When a file transfer is starting.
        private void OnXferStarting(object sender)
        {
            // Also re-notifies IsFileTransferInProgress. That property just reads the comm service
            // and raises no notification of its own.
            ProgressVisibility = "Visible";
            OnPropertyChanged("IsFileTransferInProgress");
        }

        // When a file transfer has completed.
        private void OnXferCompleted(object sender, Boolean success)
        {
            ProgressVisibility = "Collapsed";
            OnPropertyChanged("IsFileTransferInProgress");
        }

        // When new file transfer progress information is available.
        private void OnXferProgress(object sender, UInt64 curBytes, UInt64 maxBytes)
        {
            // Skips a zero total, which would make the float division give NaN or infinity. For
            // example, 512 of 2048 bytes gives 25.
            if (maxBytes > 0)
            {
                ProgressPctComplete = ((float)curBytes / (float)maxBytes) * 100f;
            }
        }
        #endregion Event Handlers
        #endregion Properties

        #region Commands
        public ICommand BrowseSaveLocationCommand 
        {
            get
            {
                // The command is created once, on the first get, and reused after that.
                if (_BrowseSaveLocationCommand == null)
                {
                    _BrowseSaveLocationCommand = new RelayCommand(DoBrowseSaveLocation);
                }
                return _BrowseSaveLocationCommand;
            }
        }

        private void DoBrowseSaveLocation()
        {
            string newLocation = SaveLocation;
            // newLocation starts as the current folder and is passed by ref to the dialog. The
            // setter runs only on OK, so cancelling changes nothing.
            if (_standardDialogService.BrowseForFolderDialog(ref newLocation) == System.Windows.Forms.DialogResult.OK)
            {
                SaveLocation = newLocation;
            }
        }

        public ICommand CheckAllLanguagesCommand 
        {
            get
            {
                if (_CheckAllLanguagesCommand == null)
                {
                    _CheckAllLanguagesCommand = new RelayCommand(DoCheckAllLanguages);
                }
                return _CheckAllLanguagesCommand;
            }
        }

        private void DoCheckAllLanguages()
        {
            foreach (LanguageCheckItem language in _languageList)
            {
                language.IsChecked = true;
            }
            // Items are changed in place, so the list itself raises nothing; this notification
            // asks bindings on LanguageList to refresh.
            OnPropertyChanged("LanguageList");
        }

        public ICommand UncheckAllLanguagesCommand 
        {
            get
            {
                if (_UncheckAllLanguagesCommand == null)
                {
                    _UncheckAllLanguagesCommand = new RelayCommand(DoUncheckAllLanguages);
                }
                return _UncheckAllLanguagesCommand;
            }
        }

        private void DoUncheckAllLanguages()
        {
            foreach (LanguageCheckItem language in _languageList)
            {
                language.IsChecked = false;
            }
            OnPropertyChanged("LanguageList");
        }

        public ICommand CaptureImagesCommand
        {
            get
            {
                if (_CaptureImagesCommand == null)
                {
                    _CaptureImagesCommand = new RelayCommand(DoCaptureImages, CanCaptureImages);
                }
                return _CaptureImagesCommand;
            }
        }

        /// <summary>
        /// Clearing after Start still happens before the first new image arrives. The worker
        /// delivers results through a blocking Invoke onto this UI thread, which cannot run them
        /// until this method returns.
        /// </summary>
        private void DoCaptureImages()
        {
            // This is a deferred query. Start counts it immediately and the worker thread
            // enumerates it again later, so the checked flags are read at both times.
            IEnumerable<LanguageCheckItem> checkedLanguages = LanguageList.Where(L => L.IsChecked);
            try
            {
                // Throws if a previous run is still active. With no languages checked, it returns
                // without starting a worker.
                _screenCaptureThread.Start(_modbusComm, checkedLanguages, ThreadPriority.Normal);
            }
            catch (Exception ex)
            {
                _standardDialogService.ShowMessageBox(ex.Message, Resources.Error, MessageBoxImage.Error);
                return;
            }
            // Images from the previous run are dropped once the new run has started.
            _ScreenImageList.Clear();
        }

        private bool CanCaptureImages()
        {
            // Capturing needs the view to be shown and the port to be open.
            return IsActive && Connected;
        }

        public ICommand SaveImagesCommand
        {
            get
            {
                if (_SaveImagesCommand == null)
                {
                    _SaveImagesCommand = new RelayCommand(DoSaveImages, CanSaveImages);
                }
                return _SaveImagesCommand;
            }
        }

        private void DoSaveImages()
        {
            // Each file path is built as <folder>\<base>_<language id>.bmp.
            string imageBaseFilename = SaveLocation + "\\" + BaseFileName + "_";
            string imageFilename = String.Empty;

            foreach (ScreenImageItem image in ScreenImageList)
            {
                try
                {
                    // The counter restarts at 1 for each image.
                    short suffixCounter = 1;
                    imageFilename = String.Format("{0}{1}.bmp", imageBaseFilename, image.LanguageId);

                    // Example: if Screen_<id>.bmp exists, the loop tries Screen_<id>_1.bmp, then
                    // Screen_<id>_2.bmp, until a free name is found, so existing files are never
                    // overwritten.
                    while (System.IO.File.Exists(imageFilename))
                    {
                        imageFilename = String.Format("{0}{1}_{2}.bmp", imageBaseFilename, image.LanguageId, suffixCounter++);
                    }

                    image.ScreenImage.Save(imageFilename, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                catch (Exception ex)
                {
                    // Stops at the first failure. Images saved before it stay on disk, and the
                    // unsaved flag stays set.
                    _standardDialogService.ShowMessageBox(String.Format(Resources.SaveImageErrorFormatMsg, imageFilename, ex.Message), Resources.Error, MessageBoxImage.Error);
                    return;
                }
            }

            _unsavedImagesExist = false;
            // The completion message names the last file written.
            _standardDialogService.ShowMessageBox(String.Format(Resources.SaveImagesComplete, imageFilename), Resources.SaveImages, MessageBoxImage.Information);
        }

        private bool CanSaveImages()
        {
            // Saving requires the view to be shown, at least one image, an existing folder and a
            // non-empty base name.
            return (IsActive && (ScreenImageList.Count > 0) && System.IO.Directory.Exists(SaveLocation) && (BaseFileName.Length > 0));
        }

        #endregion

        public bool IsFileTransferInProgress
        {
            get
            {
                return _modbusComm.IsFileTransferInProgress;
            }
        }

        public string ProgressMessage
        {
            get { return _ProgressMessage; }
            set
            {
                if (_ProgressMessage != value)
                {
                    _ProgressMessage = value;
                    OnPropertyChanged("ProgressMessage");
                }
            }
        }

        public float ProgressPctComplete
        {
            get { return _ProgressPctComplete; }
            set
            {
                // Always notifies, even when the value is unchanged, unlike ProgressMessage.
                _ProgressPctComplete = value;
                OnPropertyChanged("ProgressPctComplete");
            }
        }

        #region Screen Image Events
        private void OnImageCaptureStart(LanguageCheckItem language)
        {
            ProgressPctComplete = 0;
            // Passes the number of images captured so far and the number of checked languages. On
            // the third of five languages, the arguments are 2 and 5.
            ProgressMessage = String.Format(Resources.ScreenCaptureProgressMsgFormat, _ScreenImageList.Count, LanguageList.Count(L => L.IsChecked));
        }

        private void OnImageCaptureDone(LanguageCheckItem language, System.Drawing.Image screenCapture)
        {
            // This runs on the UI thread through the capture thread's dispatcher, so adding to the
            // ObservableCollection here is permitted.
            ProgressPctComplete = 100;

            ScreenImageItem screenImage = new ScreenImageItem(language.ID, screenCapture);
            _ScreenImageList.Add(screenImage);

            ProgressMessage = "";
            _unsavedImagesExist = true;
        }

        private void OnImageCaptureError(string errorMsg)
        {
            _standardDialogService.ShowMessageBox(errorMsg, Resources.Error, MessageBoxImage.Error);
        }
        #endregion Screen Image Events

        // When this view is shown or hidden.
        protected override void OnIsActiveChanged(EventArgs e)
        {
            if (IsActive)
            {
                _modbusComm.OnFileTransferProgress += new FileTransferProgressEvent(OnXferProgress);
                _modbusComm.OnFileTransferStarting += new FileTransferStartingEvent(OnXferStarting);
                _modbusComm.OnFileTransferCompleted += new FileTransferCompletedEvent(OnXferCompleted);
            }
            else
            {
                // Removing with a new delegate works because delegates compare equal by target and
                // method. While the view is hidden, transfer events no longer change its progress
                // display.
                _modbusComm.OnFileTransferProgress -= new FileTransferProgressEvent(OnXferProgress);
                _modbusComm.OnFileTransferStarting -= new FileTransferStartingEvent(OnXferStarting);
                _modbusComm.OnFileTransferCompleted -= new FileTransferCompletedEvent(OnXferCompleted);
            }
        }
    }
}
