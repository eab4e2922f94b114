/*
 * Hands each command from the base worker queue to its Execute method and tracks a busy flag,
 * telling BusyChanged listeners only when the flag flips.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    /// <summary>
    /// Manages a queue of commands and executes them.
    /// </summary>
    internal sealed class AsyncCommandManager :
        AsyncWorkerQueueManager<ICommand>, IAsyncCommandManager
    {
        #region public members

        public AsyncCommandManager()
            : base(1000, TimeSpan.FromSeconds(20), false)
        {
        }

        #endregion

        #region Protected members

        /// <summary>
        /// The flag is compared with CheckIsBusy after every command, so BusyChanged fires once per
        /// transition; if Execute throws, the check is skipped for that command.
        /// </summary>
        protected override void ProcessWork(ICommand item)
        {
            item.Execute();

            var newIsBusy = this.CheckIsBusy();

            if (this._isBusy != newIsBusy)
            {
                this._isBusy = newIsBusy;

                var handler = this.BusyChanged;
                if (handler != null)
                {
                    handler(this, new BusyChangedEventArgs(this._isBusy));
                }
            }
        }

        #endregion

        #region private members

        /// <summary>
        /// Volatile so a read from another thread sees the value last written in ProcessWork.
        /// </summary>
        private volatile bool _isBusy;

        #endregion

        #region IAsyncCommandManager members

        public event EventHandler<BusyChangedEventArgs> BusyChanged;

        #endregion
    }
}
