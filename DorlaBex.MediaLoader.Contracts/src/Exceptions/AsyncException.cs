/*
 * Reports a failed background task with the failure as its inner exception; the protected
 * constructor is the one runtime serialization uses to rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace DorlaBex.MediaLoader.Contracts.Exceptions
{
    /// <summary>
    /// A background task failed.
    /// </summary>
    [Serializable]
    public class AsyncException : Exception
    {
        public AsyncException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected AsyncException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
