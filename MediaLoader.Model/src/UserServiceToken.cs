/*
 * Holds a user's token for a service together with its expiry, serialized by data contract
 * including its private id field. Equality rests on the id: a token whose id is zero or below
 * equals only itself, and hashing returns the id directly.
 */
using System;
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    [DataContract]
    public class UserServiceToken
    {
        /// <summary>
        /// No member of this class assigns this field, so a constructed token keeps 0 until
        /// deserialization fills it under the name UserServiceTokenId.
        /// </summary>
        [DataMember(Name = "UserServiceTokenId")]
        private int _userServiceTokenId;

        public UserServiceToken()
        {}

        public UserServiceToken(int userId, int serviceId, string token, DateTime expiryDate)
        {
            UserId = userId;
            ServiceId = serviceId;
            Token = token;
            ExpiryDate = expiryDate;
        }

        public override bool Equals(object obj)
        {
            bool returnValue = false;

            if (object.ReferenceEquals(this, obj))
            {
                returnValue = true;
            }
            else if (obj == null)
            {
                returnValue = false;
            }
            else if (this.UserServiceTokenId <= 0)
            {
                returnValue = false;
            }
            else
            {
                UserServiceToken other = obj as UserServiceToken;
                if (other != null)
                {
                    if (this.UserServiceTokenId == other.UserServiceTokenId)
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        public override int GetHashCode()
        {
            // Returning the raw id keeps hashing consistent with Equals; unidentified tokens all
            // hash to their id, e.g. 0, yet compare unequal unless they are the same instance.
            return _userServiceTokenId;
        }

        // Properties

        public virtual int UserServiceTokenId { get { return _userServiceTokenId; } }

        [DataMember]
        public virtual int UserId { get; set; }

        [DataMember]
        public virtual int ServiceId { get; set; }

        [DataMember]
        public virtual string Token { get; set; }

        [DataMember]
        public virtual DateTime ExpiryDate { get; set; }
    }
}
