/*
 * Acts as the server-side provider in a Sync Framework session, passing each provider call on to
 * the sync service for one station. Every call opens a service client with the stored user name
 * and password, makes exactly one service call, and disposes the client when the using block ends,
 * so no connection is kept between calls. The knowledge, change batch and retriever objects are
 * passed through unchanged.
 */
using Microsoft.Synchronization;
using DravoDex.DravoDexApi;

namespace DorlaBex.MediaLoader.Core.Synchronization
{
    /// <summary>
    /// The server's side of a synchronization, reached through the sync service: each call opens
    /// a service client for the user and closes it again.
    /// </summary>
    internal sealed class SyncProxy : KnowledgeSyncProvider
    {
        private readonly int _stationId;
        private readonly string _userName;
        private readonly string _password;

        public SyncProxy(int stationId, string userName, string password)
        {
            _stationId = stationId;
            _userName = userName;
            _password = password;
        }

        public override void GetSyncBatchParameters(out uint batchSize, out SyncKnowledge knowledge)
        {
            using (var client = ProxyClientFactory.GenerateSamVibeSyncClient(_userName, _password))
            {
                // The service's return value becomes the batch size, and the server's knowledge
                // comes back through the out parameter.
                batchSize = client.Proxy.GetKnowledge(out knowledge, _stationId);
            }
        }

        public override ChangeBatch GetChangeBatch(uint batchSize, SyncKnowledge destinationKnowledge, out object changeDataRetriever)
        {
            using (var client = ProxyClientFactory.GenerateSamVibeSyncClient(_userName, _password))
            {
                // The service fills in the change data retriever that goes out alongside the
                // returned batch.
                return client.Proxy.GetChanges(out changeDataRetriever, _stationId, batchSize, destinationKnowledge);
            }
        }

        public override void ProcessChangeBatch(ConflictResolutionPolicy resolutionPolicy, ChangeBatch sourceChanges, object changeDataRetriever, SyncSessionStatistics sessionStatistics)
        {
            using (var client = ProxyClientFactory.GenerateSamVibeSyncClient(_userName, _password))
            {
                // The retriever handed in with the batch is forwarded to the service together with
                // the changes and the conflict policy.
                client.Proxy.ApplyChanges(_stationId, resolutionPolicy, sourceChanges, changeDataRetriever, ref sessionStatistics);
            }
        }
    }
}
