/*
 * Tag fields shared by editable media items, media info holders and database rows, all readable
 * and writable.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaItemBase
    {
        Uri Picture { get; set; }
        /// <summary>
        /// Weight is a byte, so it is limited to the range 0 through 255.
        /// </summary>
        byte Weight { get; set; }
        string Artist { get; set; }
        string Title { get; set; }
        string Album { get; set; }
        /// <summary>
        /// Nullable numbers such as Year, TrackNumber and BeatsPerMinute let a missing tag stay
        /// distinct from zero.
        /// </summary>
        int? Year { get; set; }
        string Comment { get; set; }
        int? TrackNumber { get; set; }
        TimeSpan? Duration { get; set; }
        int? BeatsPerMinute { get; set; }
        string Lyrics { get; set; }
        string PLine { get; set; }
        string Composer { get; set; }
        Uri Website { get; set; }
        Uri BuyLink { get; set; }
        string Label { get; set; }
        string Isrc { get; set; }
        string Catalog { get; set; }
        string UniversalProductCode { get; set; }
    }
}
