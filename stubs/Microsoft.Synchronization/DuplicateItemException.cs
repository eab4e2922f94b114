// Stand-in for Microsoft Sync Framework (Microsoft.Synchronization), with only the members this
// project uses.
using System;

namespace Microsoft.Synchronization
{
    /// <summary>
    /// A change could not be applied because the destination already holds an item with the same
    /// unique value.
    /// </summary>
    [Serializable]
    public class DuplicateItemException : Exception
    {
        public DuplicateItemException()
        {
        }

        public DuplicateItemException(string message)
            : base(message)
        {
        }

        public DuplicateItemException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DuplicateItemException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
