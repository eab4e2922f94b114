/*
 * Holds a named setting value for a station reference, compared and hashed by SharedSettingId.
 * Value is read and written under a private lock, and SetValue reports whether the stored value
 * changed; only on a change does the public setter raise ValueChanged and then PropertyChanged,
 * both after the lock is released. RefreshFromInstance reuses SetValue but raises only
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Security.Principal;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    public class SharedSetting : INotifyPropertyChanged
    {
        public event EventHandler<EventArgs> ValueChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private object _locker = new object();

        public SharedSetting()
        {
            // The parameterless and two-argument constructors default the station reference to 1;
            // the three-argument constructor does not chain here and sets it from its argument.
            _stationReferenceId = 1;
        }

        public SharedSetting(string name, string value) : this()
        {
            // Name is limited to 50 and value to 100 through TrimConstrainStringLength, the same
            // limits the Name and Value setters use.
            _name = name.TrimConstrainStringLength(50);
            _value = value.TrimConstrainStringLength(100);
        }

        public SharedSetting(string name, string value, long stationReferenceId)
        {
            _name = name.TrimConstrainStringLength(50);
            _value = value.TrimConstrainStringLength(100);
            _stationReferenceId = stationReferenceId;
        }
        public override bool Equals(object obj)
        {
            bool isEqual = false;

            //if the objects are in the same memory location, they are the same.
            if (ReferenceEquals(this, obj))
            {
                isEqual = true;

                //if not, compare the objects.
            }
            else if (obj == null)
            {
                isEqual = false;

                //make sure the IDs are not unassigned
            }
            else if (SharedSettingId == Guid.Empty)
            {
                isEqual = false;

                //make sure they are the same type
            }
            else if (obj is SharedSetting)
            {
                //do the comparison
                if (SharedSettingId == ((SharedSetting)obj).SharedSettingId)
                    isEqual = true;
            }

            return isEqual;
        }
        public override int GetHashCode()
        {
            return SharedSettingId != Guid.Empty
                ? SharedSettingId.GetHashCode()
                : base.GetHashCode();
        }
        #region Private Data Member Declarations

        private Guid _sharedSettingId;
        private string _name;
        private string _value;
        private long _stationReferenceId;

        #endregion

        public Guid SharedSettingId
        {
            get
            {
                return _sharedSettingId;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            private set
            {
                _name = value.TrimConstrainStringLength(50);
            }
        }

        public string Value
        {
            get
            {
                string localVar;
                lock (_locker)
                {
                    localVar = _value;
                }

                return localVar;
            }
            set
            {
                // The limit is applied before comparing, so a value that limits to the current one
                // raises no events.
                if (SetValue(value.TrimConstrainStringLength(100)))
                {
                    RaiseChanged();
                    this.RaisePropertyChanged(PropertyChanged, () => Value);
                }
            }
        }

        private void RaiseChanged()
        {
            if (ValueChanged != null)
                ValueChanged(this, new EventArgs());
        }

        private bool SetValue(string value)
        {
            bool rv = false;
            lock (_locker)
            {
                // Compare and assign happen under one lock, so when two writers set the same new
                // value only the first gets true.
                if (_value != value)
                {
                    _value = value;
                    rv = true;
                }
            }
            return rv;
        }

        public long StationReferenceId
        {
            get
            {
                return _stationReferenceId;
            }
        }

        public void RefreshFromInstance(SharedSetting sourceInstance)
        {
            if (ReferenceEquals(this, sourceInstance))
                return;

            // The source value is stored as read, without applying the limit again, and
            // ValueChanged listeners are not notified.
            if (SetValue(sourceInstance.Value))
                this.RaisePropertyChanged(PropertyChanged, () => Value);
        }
    }
}
