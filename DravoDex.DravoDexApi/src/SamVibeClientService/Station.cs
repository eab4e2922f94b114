namespace DravoDex.DravoDexApi.SamVibeClientService
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;

    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Station", Namespace="http://schemas.datacontract.org/2004/07/MediaLoader_WCFRole.Contracts.WebApiModel")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DravoDex.DravoDexApi.SamVibeClientService.SamVibeStation))]
    public class Station : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged, DorlaBex.MediaLoader.Contracts.IStation {
        [NonSerialized]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LogoUrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StationDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StationIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StationNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WebsiteUrlField;

        private readonly string _listenUrl;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogoUrl {
            get {
                return this.LogoUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.LogoUrlField, value) != true)) {
                    this.LogoUrlField = value;
                    this.RaisePropertyChanged("LogoUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StationDescription {
            get {
                return this.StationDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.StationDescriptionField, value) != true)) {
                    this.StationDescriptionField = value;
                    this.RaisePropertyChanged("StationDescription");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StationId {
            get {
                return this.StationIdField;
            }
            set {
                if ((this.StationIdField.Equals(value) != true)) {
                    this.StationIdField = value;
                    this.RaisePropertyChanged("StationId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StationName {
            get {
                return this.StationNameField;
            }
            set {
                if ((object.ReferenceEquals(this.StationNameField, value) != true)) {
                    this.StationNameField = value;
                    this.RaisePropertyChanged("StationName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WebsiteUrl {
            get {
                return this.WebsiteUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.WebsiteUrlField, value) != true)) {
                    this.WebsiteUrlField = value;
                    this.RaisePropertyChanged("WebsiteUrl");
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

        public Station()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Station"/> class.
        /// </summary>
        /// <param name="stationId">The station id.</param>
        /// <param name="isStarted">The is started.</param>
        /// <param name="logoUrl">The logo URL.</param>
        /// <param name="stationName">Name of the station.</param>
        /// <param name="stationDescription">The station description.</param>
        /// <param name="websiteUrl">The website URL.</param>
        /// <param name="permissions">The permissions.</param>
        /// <param name="listenUrl">The listen URL.</param>
        public Station(int stationId, bool isStarted, string logoUrl, string stationName, string stationDescription, string websiteUrl, DorlaBex.MediaLoader.Contracts.ResourcePermissions permissions, string listenUrl)
        {
            this.Permissions = permissions;
            this.IsStarted = isStarted;
            this.LogoUrl = logoUrl;
            this.StationId = stationId;
            this.StationName = stationName;
            this.WebsiteUrl = websiteUrl;
            this.StationDescription = stationDescription;
            this._listenUrl = listenUrl;
        }

        /// <summary>
        /// Gets the listen URL.
        /// </summary>
        /// <value>The listen URL.</value>
        public string ListenUrl
        {
            get
            {
                return this._listenUrl;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is started.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is started; otherwise, <c>false</c>.
        /// </value>
        public bool IsStarted
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the resource permissions.
        /// </summary>
        /// <value>The permissions.</value>
        public DorlaBex.MediaLoader.Contracts.ResourcePermissions Permissions
        {
            get;
            private set;
        }
    }
}
