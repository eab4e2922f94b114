/*
 * Declares the WCF contract for uploading a media file to a station. A file is uploaded in three
 * operations: InitializeUploadv3 opens the upload, UploadBlockv3 sends the data one numbered block
 * at a time, and UploadCompletedv3 closes it with the content type, file extension and total block
 * count. Each operation takes the station id and the media item's Guid, and these tie its calls to
 * one upload. StationNotFoundFault is declared on all three operations. StorageLimitFault is
 * declared only on initialization and completion.
 */
#pragma warning disable 1591

namespace DravoDex.DravoDexApi.FileUploadService {
    
    
    /// <summary>
    /// WCF matches this ConfigurationName against the contract attribute of a client endpoint in
    /// the application's configuration.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="FileUploadService.IFileUploadService")]
    public interface IFileUploadService {
        
        /// <summary>
        /// Initializes the upload process for a file; returns the address the blocks are put to.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileUploadService/InitializeUploadv3", ReplyAction="http://tempuri.org/IFileUploadService/InitializeUploadv3Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.FileUploadService.StorageLimitFault), Action="http://tempuri.org/IFileUploadService/InitializeUploadv3StorageLimitFaultFault", Name="StorageLimitFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.FileUploadService.StationNotFoundFault), Action="http://tempuri.org/IFileUploadService/InitializeUploadv3StationNotFoundFaultFault", Name="StationNotFoundFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        string InitializeUploadv3(int stationId, System.Guid mediaItemId);
        
        /// <summary>
        /// Only StationNotFoundFault is declared here. A declared fault reaches the client as
        /// FaultException&lt;StationNotFoundFault&gt;.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileUploadService/UploadBlockv3", ReplyAction="http://tempuri.org/IFileUploadService/UploadBlockv3Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.FileUploadService.StationNotFoundFault), Action="http://tempuri.org/IFileUploadService/UploadBlockv3StationNotFoundFaultFault", Name="StationNotFoundFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        void UploadBlockv3(int stationId, System.Guid mediaItemId, byte[] data, int blockId);
        
        /// <summary>
        /// totalBlocks is the number of blocks sent. For example, three UploadBlockv3 calls give
        /// totalBlocks 3. The storage limit can fault here as well as at initialization.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IFileUploadService/UploadCompletedv3", ReplyAction="http://tempuri.org/IFileUploadService/UploadCompletedv3Response")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.FileUploadService.StorageLimitFault), Action="http://tempuri.org/IFileUploadService/UploadCompletedv3StorageLimitFaultFault", Name="StorageLimitFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        [System.ServiceModel.FaultContractAttribute(typeof(DravoDex.DravoDexApi.FileUploadService.StationNotFoundFault), Action="http://tempuri.org/IFileUploadService/UploadCompletedv3StationNotFoundFaultFault", Name="StationNotFoundFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
        void UploadCompletedv3(int stationId, System.Guid mediaItemId, string contentType, int totalBlocks, string fileExtension);
    }
}
#pragma warning restore 1591
