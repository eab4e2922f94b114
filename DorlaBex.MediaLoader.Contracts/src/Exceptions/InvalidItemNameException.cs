using System;
using System.Runtime.Serialization;

namespace DorlaBex.MediaLoader.Contracts.Exceptions
{
    /// <summary>
    /// An item name is null, empty or longer than 100 characters.
    /// </summary>
    [Serializable]
    public class InvalidItemNameException : Exception
    {
        public InvalidItemNameException()
            : base("The name passed is invalid. Item names cannot be null or empty and they cannot exceed 100 characters in length.")
        {
        }

        protected InvalidItemNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
