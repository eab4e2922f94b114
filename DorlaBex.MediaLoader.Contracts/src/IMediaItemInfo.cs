/*
 * Media metadata holder: genres, moods, media type and the DRM flag are read as plain strings and
 * values but changed only through the Set methods.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaItemInfo : IMediaItemBase
    {
        long StorageBytes { get; }
        string MediaLocation { get; }
        string MediaTypeCode { get; }
        string MediaTypeName { get; }
        IEnumerable<string> Genres { get; }
        IEnumerable<string> Moods { get; }
        bool IsDrmProtected { get; }

        void SetGenres(IEnumerable<string> genres);
        void SetMoods(IEnumerable<string> moods);
        void SetMediaType(string mediaTypeCode, string mediaTypeName);
        void SetIsDrmProtected(bool isDrmProtected);
    }
}
