using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Progress with a status message, set by the operation that owns it. Every change raises
    /// ProgressChanged with the state after the change.
    /// </summary>
    public sealed class ProgressExtended : INotifiableProgressExtended
    {
        private readonly object locker = new object();

        private int value;
        private int maximum;
        private bool isIndeterminate;
        private bool isDone;
        private string statusMessage = string.Empty;

        public event EventHandler<ProgressChangedExtendedEventArgs> ProgressChanged;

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

        public string StatusMessage
        {
            get { lock (locker) { return statusMessage; } }
        }

        /// <summary>
        /// Sets the whole state at once.
        /// </summary>
        /// <param name="value">The current value.</param>
        /// <param name="statusMessage">The status text.</param>
        /// <param name="maximum">The value at which the work is complete.</param>
        /// <param name="showProgress">True to show activity without a measure: sets IsIndeterminate.</param>
        /// <param name="isMarquee">True when the work is over and the marquee stops: sets IsDone.</param>
        public void SetAll(int value, string statusMessage, int maximum, bool showProgress, bool isMarquee)
        {
            lock (locker)
            {
                this.value = value;
                this.statusMessage = statusMessage;
                this.maximum = maximum;
                isIndeterminate = showProgress;
                isDone = isMarquee;
            }

            OnProgressChanged();
        }

        /// <summary>
        /// Sets the value and the status text.
        /// </summary>
        public void SetProgress(int value, string statusMessage)
        {
            lock (locker)
            {
                this.value = value;
                this.statusMessage = statusMessage;
            }

            OnProgressChanged();
        }

        /// <summary>
        /// Moves the value one step on and sets the status text.
        /// </summary>
        public void StepProgress(string statusMessage)
        {
            lock (locker)
            {
                value++;
                this.statusMessage = statusMessage;
            }

            OnProgressChanged();
        }

        /// <summary>
        /// Sets the value at which the work is complete and starts again from zero.
        /// </summary>
        public void SetLimits(int maximum)
        {
            lock (locker)
            {
                this.maximum = maximum;
                value = 0;
            }

            OnProgressChanged();
        }

        public void SetDone(bool isDone)
        {
            lock (locker)
            {
                this.isDone = isDone;
            }

            OnProgressChanged();
        }

        private void OnProgressChanged()
        {
            ProgressChangedExtendedEventArgs e;
            lock (locker)
            {
                e = new ProgressChangedExtendedEventArgs(value, maximum, isIndeterminate, isDone, statusMessage);
            }

            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
