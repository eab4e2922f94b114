#pragma warning disable 1591

namespace DravoDex.DravoDexApi.FileUploadService {
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class FileUploadServiceClient : System.ServiceModel.ClientBase<DravoDex.DravoDexApi.FileUploadService.IFileUploadService>, DravoDex.DravoDexApi.FileUploadService.IFileUploadService {
        
        public FileUploadServiceClient() {
        }
        
        public FileUploadServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public FileUploadServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FileUploadServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public FileUploadServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes the upload process for a file
        /// </summary>
        public string InitializeUploadv3(int stationId, System.Guid mediaItemId) {
            return base.Channel.InitializeUploadv3(stationId, mediaItemId);
        }
        
        public void UploadBlockv3(int stationId, System.Guid mediaItemId, byte[] data, int blockId) {
            base.Channel.UploadBlockv3(stationId, mediaItemId, data, blockId);
        }
        
        public void UploadCompletedv3(int stationId, System.Guid mediaItemId, string contentType, int totalBlocks, string fileExtension) {
            base.Channel.UploadCompletedv3(stationId, mediaItemId, contentType, totalBlocks, fileExtension);
        }
    }
}
namespace DravoDex.DravoDexApi.FileUploadService
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;

    [DataContractAttribute(Name="StorageLimitFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class StorageLimitFault : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private long MediaLibraryIdField;
        
        [BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public long MediaLibraryId {
            get {
                return this.MediaLibraryIdField;
            }
            set {
                if ((this.MediaLibraryIdField.Equals(value) != true)) {
                    this.MediaLibraryIdField = value;
                    this.RaisePropertyChanged("MediaLibraryId");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [DataContractAttribute(Name="StationNotFoundFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
    [SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class StationNotFoundFault : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private System.Guid IdField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
#pragma warning restore 1591
