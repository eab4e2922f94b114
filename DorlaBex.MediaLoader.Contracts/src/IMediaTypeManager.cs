/*
 * Media type collection; AddOrRetrieve returns the type for a code and name, creating it if
 * needed.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaTypeManager
    {
        IEnumerable<IMediaType> MediaTypes { get; }

        IMediaType AddOrRetrieve(string mediaTypeCode, string mediaTypeName);
    }
}
