/*
 * Thrown with a message when a requested item is missing; being Serializable with the info and
 * context constructor, it can be rebuilt after runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace DorlaBex.MediaLoader.Contracts.Exceptions
{
    /// <summary>
    /// The item asked for is not there.
    /// </summary>
    [Serializable]
    public class ItemNotFoundException : Exception
    {
        public ItemNotFoundException(string message)
            : base(message)
        {
        }

        protected ItemNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
