/*
 * Play history, read through RetrieveItems; Changed reports changes to the item set.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IHistoryList
    {
        event EventHandler<SetChangedEventArgs<IHistoryItemImmutable>> Changed;

        IEnumerable<IHistoryItemImmutable> RetrieveItems();
    }
}
