/*
 * Defines the data contract for a station as the client service returns it. IsStarted and
 * Permissions hide the base class members of the same name with new. A caller that holds the
 * object as a Station reads the base members instead.
 */
namespace DravoDex.DravoDexApi.SamVibeClientService
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A station as the client service sends it: the station's details with its running state and
    /// the signed-in user's permissions on it.
    /// </summary>
    [Serializable()]
    [DataContractAttribute(Name="SamVibeStation", Namespace="http://schema.briretec.com/medialocker/datatypes")]
    public class SamVibeStation : Station, DorlaBex.MediaLoader.Contracts.IStation
    {
        /// <summary>
        /// OptionalField lets a serialized stream without this field still deserialize under
        /// [Serializable].
        /// </summary>
        [OptionalFieldAttribute()]
        private bool IsStartedField;

        [OptionalFieldAttribute()]
        private DorlaBex.MediaLoader.Contracts.ResourcePermissions PermissionsField;

        [DataMemberAttribute()]
        public new bool IsStarted
        {
            get
            {
                return this.IsStartedField;
            }
            set
            {
                // Setting the current value again raises no PropertyChanged event. For example,
                // setting true while IsStarted is already true does nothing.
                if ((this.IsStartedField.Equals(value) != true))
                {
                    this.IsStartedField = value;
                    this.RaisePropertyChanged("IsStarted");
                }
            }
        }

        [DataMemberAttribute()]
        public new DorlaBex.MediaLoader.Contracts.ResourcePermissions Permissions
        {
            get
            {
                return this.PermissionsField;
            }
            set
            {
                if ((this.PermissionsField.Equals(value) != true))
                {
                    this.PermissionsField = value;
                    // The notification uses the property name, so bindings to Permissions on this
                    // type refresh.
                    this.RaisePropertyChanged("Permissions");
                }
            }
        }
    }
}
