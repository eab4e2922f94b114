// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses.
using System;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// Runs a synchronization from the remote provider down to the local one (the direction this
    /// project uses): the local provider tells what it knows, the remote one hands out what it
    /// lacks batch by batch, and the local provider applies each batch, until the remote one
    /// sends its last batch.
    /// </summary>
    public class SyncOrchestrator
    {
        public KnowledgeSyncProvider LocalProvider { get; set; }

        public KnowledgeSyncProvider RemoteProvider { get; set; }

        public SyncDirectionOrder Direction { get; set; }

        public SyncOperationStatistics Synchronize()
        {
            if (LocalProvider == null || RemoteProvider == null)
                throw new InvalidOperationException("Both the local and the remote provider must be set.");

            return new SyncOperationStatistics { DownloadChangesApplied = Transfer(RemoteProvider, LocalProvider) };
        }

        private static int Transfer(KnowledgeSyncProvider source, KnowledgeSyncProvider destination)
        {
            var sessionStatistics = new SyncSessionStatistics();
            long lastCounter = -1;

            while (true)
            {
                uint destinationBatchSize;
                SyncKnowledge destinationKnowledge;
                destination.GetSyncBatchParameters(out destinationBatchSize, out destinationKnowledge);

                uint batchSize;
                SyncKnowledge sourceKnowledge;
                source.GetSyncBatchParameters(out batchSize, out sourceKnowledge);

                object changeData;
                var batch = source.GetChangeBatch(batchSize, destinationKnowledge, out changeData);
                if (batch == null)
                {
                    break;
                }

                destination.ProcessChangeBatch(ConflictResolutionPolicy.ApplicationDefined, batch, changeData, sessionStatistics);

                // Stops at the last batch, and also when a batch brings the destination no
                // further, so a source that never says "last" cannot loop for ever.
                if (batch.IsLastBatch || batch.ChangeCounter <= lastCounter)
                {
                    break;
                }

                lastCounter = batch.ChangeCounter;
            }

            return sessionStatistics.ChangesApplied;
        }
    }
}
