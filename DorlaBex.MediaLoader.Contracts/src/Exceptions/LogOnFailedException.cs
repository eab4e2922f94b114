/*
 * Exception type with one public constructor, which takes a message and the underlying cause, plus
 * the constructor needed for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace DorlaBex.MediaLoader.Contracts.Exceptions
{
    /// <summary>
    /// The server refused the user name or password.
    /// </summary>
    [Serializable]
    public class LogOnFailedException : Exception
    {
        /// <summary>
        /// Both values pass unchanged to the base Exception.
        /// </summary>
        public LogOnFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception during deserialization.
        /// </summary>
        protected LogOnFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
