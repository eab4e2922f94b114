/*
 * Immutable record of one play: its own identifier, when it was played, the media item and media
 * type it refers to, and that track's descriptive fields.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IHistoryItemImmutable
    {
        Guid HistoryItemId { get; }
        DateTime DatePlayed { get; }
        Guid MediaItemId { get; }
        string Artist { get; }
        string Title { get; }
        /// <summary>
        /// Duration and Year are nullable, so an unknown value stays distinct from zero.
        /// </summary>
        TimeSpan? Duration { get; }
        int Performances { get; }
        string Album { get; }
        string Composer { get; }
        string PLine { get; }
        string Label { get; }
        string Isrc { get; }
        string Catalog { get; }
        string UniversalProductCode { get; }
        Guid MediaTypeId { get; }
        int? Year { get; }
        Uri Website { get; }
        Uri BuyLink { get; }
    }
}
