/*
 * Read-only media item for consumers: identity, location, status, storage size, the media type,
 * genres and moods as read-only interfaces, and the descriptive tag fields.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaItemReadOnly
    {
        Guid MediaItemId { get; }
        string MediaLocation { get; }
        DateTime DateAdded { get; }
        string Title { get; }
        IMediaTypeReadOnly MediaType { get; }
        IEnumerable<IGenreReadOnly> Genres { get; }
        IEnumerable<IMoodReadOnly> Moods { get; }
        MediaStatus MediaStatus { get; }
        string Artist { get; }
        string Album { get; }
        int? Year { get; }
        string Comment { get; }
        int? TrackNumber { get; }
        TimeSpan? Duration { get; }
        int? BeatsPerMinute { get; }
        string Lyrics { get; }
        string PLine { get; }
        string Composer { get; }
        Uri Website { get; }
        Uri BuyLink { get; }
        string Label { get; }
        /// <summary>
        /// This interface names the field InternationalStandardRecordingCode, while IMediaItemBase
        /// and IHistoryItemImmutable call it Isrc.
        /// </summary>
        string InternationalStandardRecordingCode { get; }
        string Catalog { get; }
        string UniversalProductCode { get;}
        long StorageBytes { get; }
    }
}
