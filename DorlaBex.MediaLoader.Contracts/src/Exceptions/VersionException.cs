using System;
using System.Runtime.Serialization;

namespace DorlaBex.MediaLoader.Contracts.Exceptions
{
    /// <summary>
    /// The server asks for a newer version of the program.
    /// </summary>
    [Serializable]
    public class VersionException : Exception
    {
        public VersionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected VersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
