namespace DorlaBex.MediaLoader.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Contracts;
    using Callezo.Core;

    /// <summary>
    /// Manages abortable items and determines the AbortMethod based on the type of items.
    /// </summary>
    internal sealed class AbortManager : IAbortable
    {
        private List<IAbortable> abortableItems;

        internal AbortManager()
        {
            abortableItems = new List<IAbortable>();
        }

        /// <summary>
        /// Determines the AbortMethod based on the type of items aborted.
        /// 
        /// If ANY item is Optional, then the cleanup is Optional.
        /// 
        /// Otherwise, if ANY item is Mandatory, then the cleanup is Mandatory;
        ///         else the cleanup is Hard.
        /// 
        /// </summary>
        public AbortMethod AbortMethod
        {
            get
            {
                AbortMethod abortMethod = AbortMethod.Hard;

                // Locks on the list itself. Add, Remove, Abort and both properties share this
                // lock, so they exclude each other.
                lock (abortableItems)
                {
                    // Precedence is Optional over Mandatory over Hard. An empty list gives Hard.
                    if (abortableItems.Any(x => x.AbortMethod == AbortMethod.Optional))
                    {
                        abortMethod = AbortMethod.Optional;
                    }
                    else
                        if (abortableItems.Any(x => x.AbortMethod == AbortMethod.Mandatory))
                        {
                            abortMethod = AbortMethod.Mandatory;
                        }
                }

                return abortMethod;
            }
        }

        /// <summary>
        /// Determines the longest grace period based on grace periods of all the abortable objects.
        /// </summary>
        public TimeSpan GracePeriod
        {
            get
            {
                TimeSpan gracePeriod = TimeSpan.Zero;

                lock (abortableItems)
                {
                    // Find the longest grace period based on available optional items
                    foreach (IAbortable item in
                        abortableItems.Where(x => x.AbortMethod == AbortMethod.Optional))
                    {
                        if (item.GracePeriod > gracePeriod)
                        {
                            gracePeriod = item.GracePeriod;
                        }
                    }
                }

                return gracePeriod;
            }
        }

        public void Abort()
        {
            lock (abortableItems)
            {
                // Abort runs each item while holding the lock. An item that calls Add or Remove on
                // this manager from another thread during Abort will block until every item is
                // done.
                foreach (IAbortable item in abortableItems)
                {
                    // Items that say they cannot abort are skipped silently.
                    if (item.CanAbort())
                    {
                        item.Abort();
                    }
                }
            }
        }

        public void Add(IAbortable abortable)
        {
            // Null is refused here, so every stored item is non-null.
            ArgumentNullException exception =
                ErrorGenerator.NullException(abortable, "abortable");

            if (ReferenceEquals(exception, null) == false)
                throw exception;

            lock (abortableItems)
            {
                abortableItems.Add(abortable);
            }
        }

        public void Remove(IAbortable abortable)
        {
            ArgumentNullException exception =
                ErrorGenerator.NullException(abortable, "abortable");

            if (ReferenceEquals(exception, null) == false)
                throw exception;

            lock (abortableItems)
            {
                // Removing an item that is not present does nothing. Duplicates added twice need
                // two removals.
                abortableItems.Remove(abortable);
            }
        }
    }
}
