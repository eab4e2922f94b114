using System;
using System.Runtime.Serialization;

namespace DorlaBex.MediaLoader.Contracts.Exceptions
{
    /// <summary>
    /// A media file is copy protected and cannot be used.
    /// </summary>
    [Serializable]
    public class DrmProtectedException : Exception
    {
        public DrmProtectedException(string message)
            : base(message)
        {
        }

        protected DrmProtectedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
