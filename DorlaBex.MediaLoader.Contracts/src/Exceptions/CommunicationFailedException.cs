using System;
using System.Runtime.Serialization;

namespace DorlaBex.MediaLoader.Contracts.Exceptions
{
    /// <summary>
    /// The server could not be reached or did not answer as expected.
    /// </summary>
    [Serializable]
    public class CommunicationFailedException : Exception
    {
        public CommunicationFailedException(string message)
            : base(message)
        {
        }

        public CommunicationFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CommunicationFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
