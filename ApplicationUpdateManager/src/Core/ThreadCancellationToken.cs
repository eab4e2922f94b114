/*
 * Provides a one-way cancellation flag that one thread sets with Cancel while another polls it or
 * calls ThrowIfCancellationRequested, which then raises OperationCanceledException.
 */
using System;

namespace ApplicationUpdateManager.Core
{
    public sealed class ThreadCancellationToken
    {
        #region Data Members

        /// <summary>
        /// Guards cancellationRequested for the property and Cancel.
        /// </summary>
        object locker;

        #endregion

        #region Private Member Variables

        Boolean cancellationRequested;

        #endregion

        #region Property Definitions

        public Boolean IsCancellationRequested
        {
            get
            {
                lock (locker)
                {
                    return cancellationRequested;
                }
            }
        }

        #endregion

        #region Constructor(s)
        public ThreadCancellationToken()
        {
            locker = new object();
            cancellationRequested = false;
        }
        #endregion

        #region Methods

        public void Cancel()
        {
            lock (locker)
            {
                // Nothing clears the flag, so once cancelled the token stays cancelled.
                cancellationRequested = true;
            }
        }

        public void ThrowIfCancellationRequested()
        {
            if (cancellationRequested)
            {
                throw new OperationCanceledException();
            }
        }
        #endregion
    }
}
