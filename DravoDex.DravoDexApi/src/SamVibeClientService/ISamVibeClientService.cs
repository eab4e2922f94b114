namespace DravoDex.DravoDexApi.SamVibeClientService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SamVibeClientService.ISamVibeClientService")]
    public interface ISamVibeClientService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/RetrieveStations", ReplyAction="http://tempuri.org/ISamVibeClientService/RetrieveStationsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveStationsVersionFaultFault", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveStationsAuthenticationFaultFault" +
            "", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        DravoDex.DravoDexApi.SamVibeClientService.SamVibeStation[] RetrieveStations();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/RetrieveStation", ReplyAction="http://tempuri.org/ISamVibeClientService/RetrieveStationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveStationVersionFaultFault", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveStationAuthenticationFaultFault" +
            "", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        DravoDex.DravoDexApi.SamVibeClientService.SamVibeStation RetrieveStation(int stationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/StopStation", ReplyAction="http://tempuri.org/ISamVibeClientService/StopStationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/StopStationAuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/StopStationVersionFaultFault", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        void StopStation(int stationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/StartStation", ReplyAction="http://tempuri.org/ISamVibeClientService/StartStationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.ValidMediaItemNotFoundFault), Action="http://tempuri.org/ISamVibeClientService/StartStationValidMediaItemNotFoundFaultFau" +
            "lt", Name="ValidMediaItemNotFoundFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.MinimumAdSpaceRequiredFault), Action="http://tempuri.org/ISamVibeClientService/StartStationMinimumAdSpaceRequiredFaul" +
            "tFault", Name="MinimumAdSpaceRequiredFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/StartStationAuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/StartStationVersionFaultFault", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        void StartStation(int stationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/SkipToNextTrack", ReplyAction="http://tempuri.org/ISamVibeClientService/SkipToNextTrackResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/SkipToNextTrackAuthenticationFaultFau" +
            "lt", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/SkipToNextTrackVersionFaultFault", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        void SkipToNextTrack(int stationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/RetrieveStationStatus", ReplyAction="http://tempuri.org/ISamVibeClientService/RetrieveStationStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveStationStatusVersionFaultFault" +
            "", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveStationStatusAuthenticationFaul" +
            "tFault", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        DorlaBex.MediaLoader.Contracts.StationStatus RetrieveStationStatus(long stationServiceId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/RetrieveStationStatusv2", ReplyAction="http://tempuri.org/ISamVibeClientService/RetrieveStationStatusv2Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveStationStatusv2Authenticat" +
            "ionFaultFault", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveStationStatusv2VersionFaultFa" +
            "ult", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        DorlaBex.MediaLoader.Contracts.StationStatus RetrieveStationStatusv2(int stationId);
       
       [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/RetrieveClientDatabaseUrl", ReplyAction="http://tempuri.org/ISamVibeClientService/RetrieveClientDatabaseUrlResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveClientDatabaseUrlAuthenticati" +
            "onFaultFault", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveClientDatabaseUrlVersionFaultF" +
            "ault", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        string RetrieveClientDatabaseUrl(int stationId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/RetrieveClientDatabaseUrlAsync", ReplyAction="http://tempuri.org/ISamVibeClientService/RetrieveClientDatabaseUrlAsyncResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveClientDatabaseUrlAsyncAuthenticationFaultFault", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveClientDatabaseUrlAsyncVersionFaultFault", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        string RetrieveClientDatabaseUrlAsync(int stationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/RetrieveMaximumStorageSize", ReplyAction="http://tempuri.org/ISamVibeClientService/RetrieveMaximumStorageSizeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveMaximumStorageSizeVersionFaultFaul" +
            "t", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/RetrieveMaximumStorageSizeAuthenticat" +
            "ionFaultFault", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        long RetrieveMaximumStorageSize(int stationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISamVibeClientService/GenerateToken", ReplyAction="http://tempuri.org/ISamVibeClientService/GenerateTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.VersionFault), Action="http://tempuri.org/ISamVibeClientService/GenerateTokenVersionFaultFault", Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.AuthenticationFault), Action="http://tempuri.org/ISamVibeClientService/GenerateTokenAuthenticationFaultFa" +
            "ult", Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        string[] GenerateToken(int stationId);
    }
}
