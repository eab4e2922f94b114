/*
 * Signals that the station's storage is full, carrying the underlying error as its inner
 * exception; the protected constructor serves runtime serialization when the exception is rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace DorlaBex.MediaLoader.Contracts.Exceptions
{
    /// <summary>
    /// The station's storage is full.
    /// </summary>
    [Serializable]
    public class StorageLimitException : Exception
    {
        public StorageLimitException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected StorageLimitException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
