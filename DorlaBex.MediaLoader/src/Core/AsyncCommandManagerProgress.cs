/*
 * Presents the busy state of a command manager as an indeterminate progress whose Value and
 * Maximum stay 0. Each BusyChanged event from the manager stores the new state first, then raises
 * ProgressChanged with IsDone set to the opposite of busy.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Shows the background command queue as a progress: indeterminate, and done while the queue
    /// is not busy.
    /// </summary>
    internal sealed class AsyncCommandManagerProgress : INotifiableProgress
    {
        /// <summary>
        /// Written by the BusyChanged handler and read by IsDone from any thread without a lock, so
        /// volatile keeps reads current.
        /// </summary>
        private volatile bool isBusy;

        public AsyncCommandManagerProgress(IAsyncCommandManager asyncCommandManager)
        {
            if (asyncCommandManager == null)
                throw new ArgumentNullException("asyncCommandManager");

            asyncCommandManager.BusyChanged += AsyncCommandManagerBusyChanged;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public int Value
        {
            get { return 0; }
        }

        public int Maximum
        {
            get { return 0; }
        }

        public bool IsIndeterminate
        {
            get { return true; }
        }

        public bool IsDone
        {
            get { return !isBusy; }
        }

        private void AsyncCommandManagerBusyChanged(object sender, BusyChangedEventArgs e)
        {
            // Stored before the event is raised, so the IsDone passed in the event arguments and
            // read by handlers already shows the new state.
            isBusy = e.IsBusy;

            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, new ProgressChangedEventArgs(Value, Maximum, IsIndeterminate, IsDone));
            }
        }
    }
}
