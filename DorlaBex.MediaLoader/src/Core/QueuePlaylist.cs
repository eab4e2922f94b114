using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Core.DataAccess;
using NHibernate;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    // internal in use that public only with an interface
    internal sealed class QueuePlaylist : OrderedMediaItemList<QueueItemRow>, IQueuePlaylist
    {
        public QueuePlaylist(IMediaItemLibrary library, IAsyncCommandManager asyncCommandManager, 
                             ISessionFactory sessionFactory, MessagePublisher messagePublisher, ISyncRequest syncRequest)
            : base(library, 
                   asyncCommandManager, 
                   messagePublisher,
                   new QueueItemTable(asyncCommandManager, sessionFactory, syncRequest))
        {
        }

        public TimeSpan GetPlayTime(out bool hasUnknownValues)
        {
            // Aggregate values from queue
            hasUnknownValues = false;
            // Starts at zero, so an empty queue returns zero with hasUnknownValues false.
            TimeSpan aggregateTimespan = new TimeSpan(0);

            // Take thread control during enumeration to prevent collection modification
            lock (((ICollection)InMemoryList).SyncRoot)
            {
                foreach (OrderedMediaItem queueItem in InMemoryList)
                {
                    lock (queueItem.Item)
                    {
                        // Items with no duration add nothing and only raise the flag, so the
                        // result is a lower bound; e.g. 3:00 plus 4:30 plus one unknown gives 7:30
                        // with the flag true.
                        if (queueItem.Item.Duration != null)
                        {
                            aggregateTimespan += queueItem.Item.Duration.Value;
                        }
                        else
                        {
                            // Unable to know all unknown durations. 
                            hasUnknownValues = true;
                        }
                    }
                }
            }

            // Return result of sum of all loaded items.
            return aggregateTimespan;
        }
    }
}
