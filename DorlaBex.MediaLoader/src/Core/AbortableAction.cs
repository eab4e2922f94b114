/*
 * Wraps a callback as an IAbortable whose reported AbortMethod depends on the grace period and on
 * whether Abort has already run.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    internal class AbortableAction : IAbortable
    {
        private readonly Action _abortAction;
        private readonly TimeSpan _gracePeriod;

        private bool _aborted;

        public AbortableAction(Action abortAction) : this(abortAction, TimeSpan.Zero)
        {
        }

        public AbortableAction(Action abortAction, TimeSpan gracePeriod)
        {
            if (abortAction == null)
                throw new ArgumentNullException("abortAction");
            _abortAction = abortAction;
            _gracePeriod = gracePeriod;
        }

        public AbortMethod AbortMethod 
        {
            get
            {
                // Later checks override earlier ones: zero grace gives HardAbortable, any other
                // grace gives SemiAbortable, and after Abort it is always NotAbortable.
                var method = AbortMethod.HardAbortable;
                if (_gracePeriod != TimeSpan.Zero)
                    method = AbortMethod.SemiAbortable;
                if (_aborted)
                    method = AbortMethod.NotAbortable;
                return method;
            }
        }

        public void Abort()
        {
            // The flag is set before the callback runs, so it stays set even if the callback
            // throws.
            _aborted = true;
            _abortAction();
        }

        public TimeSpan GracePeriod
        {
            get
            {
                return _gracePeriod;
            }
        }
    }
}
