/*
 * Watches background operations started elsewhere for timeouts and failures. Track captures the
 * caller's stack and enqueues a check on the inherited worker queue, whose ProcessWork simply
 * invokes it. The check waits on the IAsyncResult for up to the timeout and then runs checkAction;
 * a timeout is logged as a warning and an exception from the wait or the check is logged as an
 * error, never rethrown to the caller.
 */
using System;
using System.Diagnostics;
using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using log4net;
using DorlaBex.MediaLoader.Contracts.Exceptions;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class AsyncExceptionTracker : AsyncWorkerQueueManager<Action>, IAsyncExceptionTracker
    {
        public AsyncExceptionTracker()
            : base(1000, TimeSpan.FromSeconds(20), false)
        {
        }

        protected override void ProcessWork(Action item)
        {
            item();
        }

        public void Track(Action checkAction, IAsyncResult asyncResult, TimeSpan timeOut)
        {
            // The first null argument found is thrown; timeOut is not checked.
            var argumentNullException = ErrorGenerator.NullException(checkAction, "checkAction") ??
                                  ErrorGenerator.NullException(asyncResult, "asyncResult") ;
            if (argumentNullException != null) throw argumentNullException;

            // Captured now because the check runs later on a worker thread, where the caller's
            // stack is no longer visible.
            string stackTrace = Environment.StackTrace;
            using (var producer = NewProducer())
            {
                producer.Enqueue(() => CheckActionExecute(checkAction, asyncResult, timeOut, stackTrace));
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Class specifically created to catch all background exceptions")]
        public static void CheckActionExecute(Action checkAction, IAsyncResult asyncResult, TimeSpan timeout, string context)
        {
            try
            {
                // On timeout checkAction is skipped entirely.
                if (!asyncResult.AsyncWaitHandle.WaitOne(timeout))
                {
                    var timeoutException = new TimeoutException("Background task timed out. Stack of BeginInvoke:" + context);
                    logger.Warn("Background task took longer than expected.", timeoutException);
                }
                else
                {
                    checkAction();
                }
            }
            catch (Exception exception)
            {
                var asyncException = new AsyncException("Background task timed out. Stack of BeginInvoke:" + context, exception);
                logger.Error("Background task caused exception.", asyncException);
            }
        }
        
        private static readonly ILog logger = LogManager.GetLogger(typeof(AsyncExceptionTracker));
    }
}
