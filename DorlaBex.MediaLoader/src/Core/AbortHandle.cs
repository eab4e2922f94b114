using System;
using System.Threading;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Abort handle implementation based on the primitive CancellationTokenSource
    /// </summary>
    public sealed class AbortHandle : IAbortable
    {
        /// <summary>
        /// Initializes a new instance of the AbortHandle class based on an underlying
        /// primitive CancellationTokenSource instance. A grace period can be passed as
        /// an additonal parameter if specifics are known. The grace period suggests how
        /// long members supporting IAbortable shall wait before forcefully terminating.
        /// </summary>
        /// <param name="source">Source controlling this abort operation</param>
        public AbortHandle(CancellationTokenSource source, TimeSpan gracePeriod)
        {
            _source = source;
            _gracePeriod = gracePeriod;
        }

        /// <summary>
        /// Initializes a new instance of the AbortHandle class based on an underlying
        /// primitive CancellationTokenSource instance.
        /// </summary>
        /// <param name="source">Source controlling this abort operation</param>
        public AbortHandle(CancellationTokenSource source)
            : this(source, TimeSpan.Zero)
        {
        }

        #region IAbortable Members

        /// <summary>
        /// Gets a copy of the AbortMethod
        /// </summary>
        public AbortMethod AbortMethod
        {
            get
            {
                AbortMethod abortMethod = AbortMethod.None;

                // Not cancellable when there is no source, cancellation was already requested, or
                // the token can never be cancelled.
                bool isCancelable = 
                    _source != null &&
                    _source.IsCancellationRequested == false && // we do not re-play a cancel action, 
                    _source.Token.CanBeCanceled;             // operation can currently be canceled

                if (isCancelable)
                {
                    // abort method depends on user specified grace period
                    abortMethod = (GracePeriod == TimeSpan.Zero) ? AbortMethod.Immediate : AbortMethod.Graceful;
                }

                return abortMethod;
            }
        }

        /// <summary>
        /// Gets a copy of the GracePeriod
        /// </summary>
        public TimeSpan GracePeriod
        {
            get { return _gracePeriod; }
        }

        /// <summary>
        /// Trigger cancellation for this cancellation handle
        /// </summary>
        public void Abort()
        {
            // Cancel is skipped when already requested, so repeated Abort calls do nothing
            // further; a null source is ignored.
            if (_source != null && _source.IsCancellationRequested == false)
            {
                _source.Cancel();
            }
        }

        /// <summary>
        /// Gets the abort token
        /// </summary>
        public CancellationToken Token { get { return _source.Token; } }

        #endregion // IAbortable Members

        private readonly CancellationTokenSource _source;
        private readonly TimeSpan _gracePeriod;
    }
}
