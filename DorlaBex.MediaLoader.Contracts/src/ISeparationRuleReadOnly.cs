using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// How long an album, artist, title or track must rest before it plays again.
    /// </summary>
    public interface ISeparationRuleReadOnly
    {
        Guid SeparationRuleId { get; }

        string Name { get; }

        TimeSpan AlbumRepeatLimit { get; }

        TimeSpan ArtistRepeatLimit { get; }

        TimeSpan TitleRepeatLimit { get; }

        TimeSpan TrackRepeatLimit { get; }

        /// <summary>
        /// False for the built-in rules.
        /// </summary>
        bool CanEdit();
    }
}
