using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Items added to or removed from a set.
    /// </summary>
    public class SetChangedEventArgs<T> : EventArgs
    {
        public SetChangedEventArgs(SetChangedAction action, IEnumerable<T> changedItems)
        {
            Action = action;
            ChangedItems = changedItems;
        }

        public SetChangedAction Action { get; private set; }

        public IEnumerable<T> ChangedItems { get; private set; }
    }
}
