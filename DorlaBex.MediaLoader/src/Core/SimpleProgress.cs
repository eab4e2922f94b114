using System;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Progress of one background operation, counted in steps. The operation's writes go through
    /// the command queue, so the progress reports done only once the commands queued before
    /// SetDone have run.
    /// </summary>
    public sealed class SimpleProgress : INotifiableProgress
    {
        private readonly object locker = new object();
        private readonly IAsyncCommandManager asyncCommandManager;

        private int value;
        private int maximum;
        private bool isIndeterminate;
        private bool isDone;

        internal SimpleProgress(IAsyncCommandManager asyncCommandManager)
        {
            this.asyncCommandManager = asyncCommandManager;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public int Value
        {
            get { lock (locker) { return value; } }
        }

        public int Maximum
        {
            get { lock (locker) { return maximum; } }
        }

        public bool IsIndeterminate
        {
            get { lock (locker) { return isIndeterminate; } }
        }

        public bool IsDone
        {
            get { lock (locker) { return isDone; } }
        }

        public void SetIndeterminateState(bool isIndeterminate)
        {
            lock (locker)
            {
                this.isIndeterminate = isIndeterminate;
            }

            OnProgressChanged();
        }

        public void SetMaximum(int maximum)
        {
            lock (locker)
            {
                this.maximum = maximum;
            }

            OnProgressChanged();
        }

        public void StepValue()
        {
            lock (locker)
            {
                value++;
            }

            OnProgressChanged();
        }

        /// <summary>
        /// Marks the operation finished once the command queue has run what was queued before
        /// this call; without a command queue at once.
        /// </summary>
        public void SetDone()
        {
            if (asyncCommandManager == null)
            {
                MarkDone();
            }
            else
            {
                asyncCommandManager.QuickEnqueue(new ActionCommand(MarkDone));
            }
        }

        private void MarkDone()
        {
            lock (locker)
            {
                isDone = true;
            }

            OnProgressChanged();
        }

        private void OnProgressChanged()
        {
            ProgressChangedEventArgs e;
            lock (locker)
            {
                e = new ProgressChangedEventArgs(value, maximum, isIndeterminate, isDone);
            }

            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
