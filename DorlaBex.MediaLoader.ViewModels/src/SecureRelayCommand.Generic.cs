/*
 * ICommand with a typed parameter that can be locked by station permissions. At construction it
 * resolves the current `IStation` and checks whether the station's permissions contain every flag
 * in the required set. If not, the command is locked and `CanExecute` stays false. Otherwise the
 * optional predicate decides.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class SecureRelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;
        private readonly bool _isLocked;

        /// <summary>
        /// Without a permissions argument, 0 is passed, and `HasFlag` with 0 returns true, so the
        /// command is never locked, given that `Permissions` has the same enum type.
        /// </summary>
        public SecureRelayCommand(Action<T> execute)
            : this(execute, null, 0) {}

        public SecureRelayCommand(Action<T> execute, ResourcePermissions permissions)
            : this(execute, null, permissions) { }

        public SecureRelayCommand(Action<T> execute, Predicate<T> canExecute)
            : this(execute, canExecute, 0){}

        public SecureRelayCommand(Action<T> execute, Predicate<T> canExecute, ResourcePermissions permissions)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            IStation station = ViewModelContainer.Resolve<IStation>();

            _execute = execute;
            _canExecute = canExecute;
            // The lock is computed once here; later changes to the station's permissions do not
            // affect this instance.
            _isLocked = !EnumExtensions.HasFlag(station.Permissions, permissions);
        }

        #region ICommand Members

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to WPF's global requery event only when a predicate exists.
            // Without one, the result of `CanExecute` is fixed, so there is nothing to re-query.
            add
            {
                if (_canExecute != null)
                {
                    CommandManager.RequerySuggested += value;
                }
            }

            remove
            {
                if (_canExecute != null)
                {
                    CommandManager.RequerySuggested -= value;
                }
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        public bool CanExecute(object parameter)
        {
            if (this.IsLocked)
            {
                return false;
            }

            // The parameter is cast to `T`. A parameter of another type, or null when `T` is a
            // value type, throws here and in `Execute`.
            return _canExecute == null ? true : _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }

        #endregion

        public bool IsLocked
        {
            get { return _isLocked; }
        }
    }
}
