/*
 * Adapts the extended progress to the plain interface: the four read properties go straight to the
 * wrapped object, and the constructor's subscription re-raises each of its changes with this
 * wrapper as sender.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Shows a progress with a status message as a plain progress; its changes are passed on.
    /// </summary>
    internal sealed class ProgressWrapper : INotifiableProgress
    {
        private readonly INotifiableProgressExtended progress;

        public ProgressWrapper(INotifiableProgressExtended progress)
        {
            if (progress == null)
                throw new ArgumentNullException("progress");

            this.progress = progress;
            this.progress.ProgressChanged += InnerProgressChanged;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public int Value
        {
            get { return progress.Value; }
        }

        public int Maximum
        {
            get { return progress.Maximum; }
        }

        public bool IsIndeterminate
        {
            get { return progress.IsIndeterminate; }
        }

        public bool IsDone
        {
            get { return progress.IsDone; }
        }

        private void InnerProgressChanged(object sender, ProgressChangedExtendedEventArgs e)
        {
            // The handler is copied first so that an unsubscribe on another thread between the
            // check and the call cannot leave a null to invoke.
            var handler = ProgressChanged;
            if (handler != null)
            {
                // The extended arguments are passed on unchanged, so a handler that casts them
                // still gets the status message.
                handler(this, e);
            }
        }
    }
}
