/*
 * Backs a modal dialog for choosing an instrument language from an InstrumentLanguageList copied
 * into an observable collection. Save is enabled only while a language is selected; it sets
 * IsEditComplete and then raises RequestClose, so a listener on close can read both the flag and
 * the selection. Cancel raises RequestClose alone and leaves IsEditComplete unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;


namespace BrariDex.Infrastructure
{
  public class SelectInstLanguageDialogViewModel : ViewModelBase, IDialogViewModel
  {
    #region Fields

    /// <summary>
    /// Returns true if the data has been edited
    /// </summary>
    private Boolean _isEditComplete;
    private InstrumentLanguageList _InstrumentLanguageList;
    private InstrumentLanguageItem _SelectedInstrumentLanguage;

    #region Command fields
    private ICommand _saveChangesCommand;
    private ICommand _cancelDialogCommand;
    #endregion
    #endregion

    #region Constructor
    public SelectInstLanguageDialogViewModel()
    {
      _InstrumentLanguageList = new InstrumentLanguageList();
      // The collection is a one-time copy, so later changes to _InstrumentLanguageList do not show
      // up in InstLanguageList.
      InstLanguageList = new ObservableCollection<InstrumentLanguageItem>(_InstrumentLanguageList);
    }
    #endregion

    #region ViewModel properties
    public ObservableCollection<InstrumentLanguageItem> InstLanguageList
    {
      get;
      private set;
    }
    public InstrumentLanguageItem SelectedInstrumentLanguage
    {
      get { return _SelectedInstrumentLanguage; }
      set
      {
        if (_SelectedInstrumentLanguage != value)
        {
          _SelectedInstrumentLanguage = value;
          OnPropertyChanged("SelectedInstrumentLanguage");
        }
      }
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Indicates the data had been edited
    /// </summary>
    public Boolean IsEditComplete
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
    #endregion

    #region IDialog
    public event EventHandler RequestClose;

    private void OnRequestClose()
    {
      // Copying the delegate to a local first means the last handler unsubscribing between the
      // null check and the call cannot cause a null invocation.
      EventHandler handler = this.RequestClose;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }
    #endregion

    #region SaveChanges
    private void DoSaveChanges()
    {
      // The flag is set before closing so RequestClose handlers already see the edit as complete.
      IsEditComplete = true;
      OnRequestClose();
    }

    private Boolean CanSaveChanges()
    {   // Return true if an item is selected
      return (null != SelectedInstrumentLanguage);
    }

    public ICommand SaveChangesCommand
    {
      get
      {
        // Created lazily once, so every binding gets the same command instance.
        if (_saveChangesCommand == null)
          _saveChangesCommand = new RelayCommand(DoSaveChanges, CanSaveChanges);
        return _saveChangesCommand;
      }
    }
    #endregion

    #region Cancel Dialog
    public ICommand CancelDialogCommand
    {
      get
      {
        if (_cancelDialogCommand == null)
          _cancelDialogCommand = new RelayCommand(() => OnRequestClose());
        return _cancelDialogCommand;
      }
    }
    #endregion
  }
}
