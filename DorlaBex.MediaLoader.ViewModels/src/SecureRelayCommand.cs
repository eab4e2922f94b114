/*
 * Parameterless ICommand that can be locked by station permissions. The constructor resolves the
 * current `IStation` and marks the command locked when the station lacks any flag of the required
 * permissions. A locked command always reports `CanExecute` false. Otherwise the optional
 * `Func<bool>` decides, or true without one.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class SecureRelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;
        private readonly bool _isLocked;

        /// <summary>
        /// Omitting permissions passes 0, for which `HasFlag` is always true, so such commands are
        /// never locked, given matching enum types.
        /// </summary>
        public SecureRelayCommand(Action execute) : this(execute, null, 0) { }

        public SecureRelayCommand(Action execute, ResourcePermissions permissions)
            : this(execute, null, permissions) { }

        public SecureRelayCommand(Action execute, Func<bool> canExecute)
            : this(execute, canExecute, 0) { }

        public SecureRelayCommand(Action execute, Func<bool> canExecute, ResourcePermissions permissions)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            IStation station = ViewModelContainer.Resolve<IStation>();

            _execute = execute;
            _canExecute = canExecute;
            // Fixed at construction: `CanExecute` checks this stored flag and never re-reads the
            // station's permissions.
            _isLocked = !EnumExtensions.HasFlag(station.Permissions, permissions);
        }

        public void RaiseCanExecuteChanged()
        {
            // Re-queries every command bound through `CommandManager`, not only this one.
            CommandManager.InvalidateRequerySuggested();
        }

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            if (this.IsLocked)
            {
                return false;
            }

            return _canExecute == null ? true : _canExecute();
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Only commands with a predicate join the global requery event, since the others
                // always give the same answer.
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

        public void Execute(object parameter)
        {
            // `Execute` does not check the lock; callers such as WPF bindings are expected to
            // consult `CanExecute` first.
            _execute();
        }

        #endregion

        public bool IsLocked
        {
            get { return _isLocked; }
        }
    }
}
