using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    /// <summary>
    /// The action is later passed to the DataService which invokes it as a comand.
    /// Since the DataServce only deals with command pattern, lets make it work as a command.
    /// </summary>
    internal sealed class ActionCommand : ICommand
    {
        /// <summary>
        /// Action command.
        /// </summary>
        private Action _action;

        /// <summary>
        /// Initialise action command.
        /// </summary>
        public ActionCommand(Action action)
        {
            // Null is not checked here, so a null action only surfaces when Execute runs.
            _action = action;
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        public void Execute()
        {
            // Exceptions thrown by the action pass straight back to the caller.
            this._action.Invoke();
        }
    }
}
