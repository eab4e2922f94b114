/*
 * Provides the WCF client proxy for the station client service. Each method passes its arguments
 * straight to the channel that ClientBase opens, and returns the reply. Faults and communication
 * errors are not caught, so they reach the caller.
 */
#pragma warning disable 1591

namespace DravoDex.DravoDexApi.SamVibeClientService {
    
    
    public class SamVibeClientServiceClient : System.ServiceModel.ClientBase<DravoDex.DravoDexApi.SamVibeClientService.ISamVibeClientService>, DravoDex.DravoDexApi.SamVibeClientService.ISamVibeClientService {
        
        /// <summary>
        /// ClientBase looks up this name among the client endpoints in the application's
        /// configuration, and fails if no endpoint has it.
        /// </summary>
        public SamVibeClientServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DravoDex.DravoDexApi.SamVibeClientService.SamVibeStation[] RetrieveStations() {
            return base.Channel.RetrieveStations();
        }
        
        public DravoDex.DravoDexApi.SamVibeClientService.SamVibeStation RetrieveStation(int stationId) {
            return base.Channel.RetrieveStation(stationId);
        }
        
        public void StopStation(int stationId) {
            base.Channel.StopStation(stationId);
        }
        
        public void StartStation(int stationId) {
            base.Channel.StartStation(stationId);
        }
        
        public void SkipToNextTrack(int stationId) {
            base.Channel.SkipToNextTrack(stationId);
        }
        
        /// <summary>
        /// This overload identifies the station by a long station service id.
        /// RetrieveStationStatusv2 uses the int station id.
        /// </summary>
        public DorlaBex.MediaLoader.Contracts.StationStatus RetrieveStationStatus(long stationServiceId) {
            return base.Channel.RetrieveStationStatus(stationServiceId);
        }
        
        public DorlaBex.MediaLoader.Contracts.StationStatus RetrieveStationStatusv2(int stationId) {
            return base.Channel.RetrieveStationStatusv2(stationId);
        }
        
        public string RetrieveClientDatabaseUrl(int stationId) {
            return base.Channel.RetrieveClientDatabaseUrl(stationId);
        }
        
        /// <summary>
        /// Despite its name, this returns the string directly and waits for the reply like every
        /// other method here.
        /// </summary>
        public string RetrieveClientDatabaseUrlAsync(int stationId) {
            return base.Channel.RetrieveClientDatabaseUrlAsync(stationId);
        }
        
        public long RetrieveMaximumStorageSize(int stationId) {
            return base.Channel.RetrieveMaximumStorageSize(stationId);
        }
        
        public string[] GenerateToken(int stationId) {
            return base.Channel.GenerateToken(stationId);
        }
    }
}
#pragma warning restore 1591
