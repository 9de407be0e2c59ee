/*
 * Holds the chosen time and three lazily made commands, notifying through ViewModelBase. Save and
 * cancel both end in RequestClose and differ only in whether IsEditComplete is true at that
 * moment. A listener such as a dialog director therefore tells the two apart by reading the flag
 * when the event fires.
 */
using System;
using System.Windows.Input;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// Dialog view model for choosing the instrument time; it starts at the PC time, and the owner
    /// reads SelectedDateTime once IsEditComplete is true.
    /// </summary>
    public class SelectDateTimeDialogViewModel : ViewModelBase, IDialogViewModel
    {
        private bool _isEditComplete;
        private DateTime _selectedDateTime;
        private ICommand _synchronizeToPCCommand;
        private ICommand _saveChangesCommand;
        private ICommand _cancelDialogCommand;

        public SelectDateTimeDialogViewModel()
        {
            // The dialog shows the local PC clock as of construction, not of display.
            _selectedDateTime = DateTime.Now;
        }

        public DateTime SelectedDateTime
        {
            get { return _selectedDateTime; }
            set
            {
                // PropertyChanged is raised only for a different value, so setting the same time
                // twice notifies once.
                if (_selectedDateTime != value)
                {
                    _selectedDateTime = value;
                    OnPropertyChanged("SelectedDateTime");
                }
            }
        }

        public bool IsEditComplete
        {
            get { return _isEditComplete; }
            set
            {
                if (_isEditComplete != value)
                {
                    _isEditComplete = value;
                    OnPropertyChanged("IsEditComplete");
                }
            }
        }

        public ICommand SynchronizeToPCCommand
        {
            get
            {
                // Each command is made on first read, and that same instance is returned
                // afterwards.
                if (_synchronizeToPCCommand == null)
                    _synchronizeToPCCommand = new RelayCommand(() => SelectedDateTime = DateTime.Now);
                return _synchronizeToPCCommand;
            }
        }

        public ICommand SaveChangesCommand
        {
            get
            {
                if (_saveChangesCommand == null)
                    _saveChangesCommand = new RelayCommand(DoSaveChanges);
                return _saveChangesCommand;
            }
        }

        public ICommand CancelDialogCommand
        {
            get
            {
                if (_cancelDialogCommand == null)
                    _cancelDialogCommand = new RelayCommand(OnRequestClose);
                return _cancelDialogCommand;
            }
        }

        private void DoSaveChanges()
        {
            // The flag is set before the close request because a listener reads it at once to
            // choose the dialog result.
            IsEditComplete = true;
            OnRequestClose();
        }

        public event EventHandler RequestClose;

        private void OnRequestClose()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null call.
            EventHandler handler = RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
