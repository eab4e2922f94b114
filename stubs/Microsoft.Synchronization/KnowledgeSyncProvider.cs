// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses.
namespace Microsoft.Synchronization
{
    /// <summary>
    /// One side of a synchronization: it tells what it knows, hands out the changes the other
    /// side lacks, and applies the changes it receives.
    /// </summary>
    public abstract class KnowledgeSyncProvider
    {
        /// <summary>
        /// How many changes a batch may hold, and what this replica knows.
        /// </summary>
        public abstract void GetSyncBatchParameters(out uint batchSize, out SyncKnowledge knowledge);

        /// <summary>
        /// The changes this replica holds beyond the destination's knowledge; the change data
        /// travels beside the batch.
        /// </summary>
        public abstract ChangeBatch GetChangeBatch(uint batchSize, SyncKnowledge destinationKnowledge, out object changeDataRetriever);

        /// <summary>
        /// Applies a batch from the source and records the counts in the session statistics.
        /// </summary>
        public abstract void ProcessChangeBatch(ConflictResolutionPolicy resolutionPolicy, ChangeBatch sourceChanges, object changeDataRetriever, SyncSessionStatistics sessionStatistics);
    }
}
