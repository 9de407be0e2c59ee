/*
 * Extends INotifyPropertyChanged with a second event for collection-item changes and a method that
 * lets callers raise a notification.
 */
using System.ComponentModel;

namespace BrariDex.Infrastructure
{
    public interface ICollectionItemNotifyPropertyChanged : INotifyPropertyChanged
    {
        event PropertyChangedEventHandler CollectionItemPropertyChanged;
        void NotifyPropertyChanged(PropertyChangedEventArgs args);
    }
}
