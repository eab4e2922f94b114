/*
 * Defines four fault types that the station client service can return: version, authentication,
 * missing valid media item and minimum ad space. None of them declares a data member. The type
 * alone tells the cases apart, so a caller catches FaultException<T> with the type it handles.
 * Through IExtensibleDataObject, any elements the service sends that these classes do not declare
 * are kept in ExtensionData. They are written back out if the object is serialized again.
 */
#pragma warning disable 1591

namespace DravoDex.DravoDexApi.SamVibeClientService
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The data contract Name and Namespace must equal those in the service's fault message for the
    /// reply to deserialize into this type.
    /// </summary>
    [DataContractAttribute(Name="VersionFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
    [SerializableAttribute()]
    public class VersionFault : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// NonSerialized keeps the extension data out of formatters that use [Serializable]. Only
        /// the data contract serializer fills and reads it, through ExtensionData.
        /// </summary>
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Browsable(false) hides this property from property grids and designers.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    /// <summary>
    /// AuthenticationFault follows the same pattern and has no members of its own.
    /// </summary>
    [DataContractAttribute(Name="AuthenticationFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
    [SerializableAttribute()]
    public class AuthenticationFault : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    /// <summary>
    /// ValidMediaItemNotFoundFault is matched only by its name and namespace and carries no detail
    /// about which item was missing.
    /// </summary>
    [DataContractAttribute(Name="ValidMediaItemNotFoundFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
    [SerializableAttribute()]
    public class ValidMediaItemNotFoundFault : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    /// <summary>
    /// MinimumAdSpaceRequiredFault also carries only extension data.
    /// </summary>
    [DataContractAttribute(Name="MinimumAdSpaceRequiredFault", Namespace="http://schema.briretec.com/medialocker/datatypes")]
    [SerializableAttribute()]
    public class MinimumAdSpaceRequiredFault : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
}
#pragma warning restore 1591
