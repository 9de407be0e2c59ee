using BrariDex.Infrastructure;

namespace BrariDex.ScreenCapture
{
    /// <summary>
    /// An instrument language in the capture list, checked when its screens are to be captured.
    /// </summary>
    public class LanguageCheckItem : ViewModelBase
    {
        private bool _isChecked;

        public LanguageCheckItem(FH950Languages.eLanguageID id, bool isChecked)
        {
            ID = id;
            Name = FH950Languages.GetName(id);
            _isChecked = isChecked;
        }

        public FH950Languages.eLanguageID ID { get; private set; }
        public string Name { get; private set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
    }
}
