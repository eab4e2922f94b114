/*
 * Provides the WCF proxy for the sync service. It carries Sync Framework knowledge, change batches
 * and statistics for one station per call, and forwards each call to the channel unchanged.
 */
#pragma warning disable 1591

namespace DravoDex.DravoDexApi.SamVibeSyncService {
    
    
    public class SamVibeSyncServiceClient : System.ServiceModel.ClientBase<DravoDex.DravoDexApi.SamVibeSyncService.ISamVibeSyncService>, DravoDex.DravoDexApi.SamVibeSyncService.ISamVibeSyncService {
        
        public SamVibeSyncServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// The knowledge comes back through the out parameter, next to the uint result.
        /// </summary>
        public uint GetKnowledge(out Microsoft.Synchronization.SyncKnowledge knowledge, int stationId) {
            return base.Channel.GetKnowledge(out knowledge, stationId);
        }
        
        /// <summary>
        /// changeData arrives as object. Its concrete type deserializes only if the operation's
        /// serializer knows it, which MethodKnownTypesSerializerBehavior.ApplyTo arranges.
        /// </summary>
        public Microsoft.Synchronization.ChangeBatch GetChanges(out object changeData, int stationId, uint batchSize, Microsoft.Synchronization.SyncKnowledge destinationKnowledge) {
            return base.Channel.GetChanges(out changeData, stationId, batchSize, destinationKnowledge);
        }
        
        /// <summary>
        /// sessionStatistics is passed by ref, so the values in the reply replace the caller's
        /// statistics.
        /// </summary>
        public void ApplyChanges(int stationId, Microsoft.Synchronization.ConflictResolutionPolicy resolutionPolicy, Microsoft.Synchronization.ChangeBatch sourceChanges, object changeData, ref Microsoft.Synchronization.SyncSessionStatistics sessionStatistics) {
            base.Channel.ApplyChanges(stationId, resolutionPolicy, sourceChanges, changeData, ref sessionStatistics);
        }
    }
}
#pragma warning restore 1591
