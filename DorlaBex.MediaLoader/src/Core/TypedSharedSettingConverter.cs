/*
 * Presents a SharedSetting's stored string as a typed value of T, converting in both directions
 * with the supplied delegates. Setting Value writes the converted string back to the setting and
 * raises Changed, but only when equalCheck reports a difference. A PropertyChanged event on the
 * setting converts the stored string and goes through that same setter, so updates from either
 * side follow one path.
 */
using System;
using System.ComponentModel;
using MediaLoader.Model;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
	internal class TypedSharedSettingConverter<T> : ITypedSharedSetting<T>
	{
		#region Fields (6) 

		private readonly SharedSetting _setting;
		private readonly Func<T, string> _convertTo;
		private readonly Func<string, T> _convertFrom;
		private readonly Func<T, T, bool> _equalCheck;
		private readonly object _locker = new object();
		private T _curValue;

		#endregion Fields 

		#region Constructors (1) 

		public TypedSharedSettingConverter(SharedSetting setting, Func<T, string> convertTo, Func<string, T> convertFrom, Func<T, T, bool> equalCheck)
		{
			ArgumentNullException ex = ErrorGenerator.NullException(setting, @"setting") ??
									   ErrorGenerator.NullException(convertTo, @"convertTo") ??
									   ErrorGenerator.NullException(convertFrom, @"convertFrom") ??
									   ErrorGenerator.NullException(equalCheck, @"equalCheck");
			if (ex != null)
			{
				throw ex;
			}

			_setting = setting;
			_convertTo = convertTo;
			_convertFrom = convertFrom;
			_equalCheck = equalCheck;
			_setting.PropertyChanged += Setting_PropertyChanged;
		    // No handler can be attached yet, so this first refresh only loads the initial value;
		    // any Changed it would raise reaches no one.
		    RefreshValueFromSetting();
		}

		#endregion Constructors 

		#region Events (1) 

		public event EventHandler<SharedSettingChangedEventArgs<T>> Changed;

		#endregion Events 

		#region Properties (3) 

		public Guid SharedSettingId
		{
			get { return _setting.SharedSettingId; }
		}

		public string Name
		{
			get { return _setting.Name; }
		}

		public T Value
		{
			get
			{
				T retVal;
				lock (_locker)
				{
					retVal = _curValue;
				}
				return retVal;
			}
			set
			{
				if (SetValue(value))
				{
					RaiseChanged();
				}
			}
		}

		#endregion Properties 

		#region Methods (4) 

		private bool SetValue(T newValue)
		{
			bool valueChanged = false;
			lock (_locker)
			{
				// While _curValue still holds default(T), equalCheck receives that default, for
				// example null for reference types, and must accept it.
				if (!_equalCheck(_curValue, newValue))
				{
					_curValue = newValue;
					// Writing _setting.Value may raise PropertyChanged while _locker is held; the
					// lock is re-entrant, and the nested refresh stops when the converted value
					// compares equal, as long as convertTo and convertFrom round-trip.
					_setting.Value = _convertTo(_curValue);
					valueChanged = true ;
				}
			}
			return valueChanged;
		}

        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		    RefreshValueFromSetting();
		}

        private void RefreshValueFromSetting()
        {
            T newValue = _convertFrom(_setting.Value);
            Value = newValue;
        }

        private void RaiseChanged()
		{
			var handler = Changed;
			if (handler != null)
			{
				// Reads Value again instead of passing the value just set, so a concurrent change
				// can be reported with the newer value.
				handler(this, new SharedSettingChangedEventArgs<T>(Value));
			}
		}

		#endregion Methods 
	}
}
