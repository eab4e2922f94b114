/*
 * Defers a PropertyChanged notification until the end of a batch of edits. The caller records
 * through CheckDirty whether a property value changed. NotifyIfDirty, which Dispose also runs when
 * a using block ends, raises the event for the stored property name only when that flag is true,
 * then resets it to false. The handler delegate is captured at construction, so handlers
 * subscribed later are not reached through this instance.
 */
using System;
using System.ComponentModel;

namespace MediaLoader.Model
{
    public sealed class NotifyPropertyChangedHelper : IDisposable
    {
        private readonly INotifyPropertyChanged _sender;
        private readonly PropertyChangedEventHandler _propertyChangedEventHandler;
        private readonly string _propertyName;
        private bool? _isDirty;

        public NotifyPropertyChangedHelper(INotifyPropertyChanged sender,
                                           PropertyChangedEventHandler propertyChangedEventHandler,
                                           string propertyName)
        {
            _sender = sender;
            _propertyChangedEventHandler = propertyChangedEventHandler;
            _propertyName = propertyName;
            _isDirty = null;
        }

        public bool CheckDirty(bool isDirty)
        {
            _isDirty = isDirty;
            // Returns its argument so the call can sit directly inside an if condition.
            return isDirty;
        }

        public void NotifyIfDirty()
        {
            if (_isDirty != null && _isDirty == true && _propertyChangedEventHandler != null)
            {
                _propertyChangedEventHandler(_sender, new PropertyChangedEventArgs(_propertyName));
            }
            _isDirty = false;
        }

        public void Dispose()
        {
            NotifyIfDirty();
        }
    }
}
