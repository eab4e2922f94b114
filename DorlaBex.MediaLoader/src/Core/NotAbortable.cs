using System;

using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Reports an abort method of NotAbortable with a zero grace period, for work that cannot be
    /// interrupted.
    /// </summary>
    public sealed class NotAbortable : IAbortable
    {
        public AbortMethod AbortMethod
        {
            get
            {
                return AbortMethod.NotAbortable;
            }
        }

        public TimeSpan GracePeriod
        {
            get
            {
                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// The work cannot be interrupted; callers check the abort method first.
        /// </summary>
        public void Abort()
        {
            throw new InvalidOperationException("The operation cannot be aborted.");
        }
    }
}
