/*
 * Named separation rule with album, artist, title and track repeat limits, guarded by CanEdit and
 * CanRename checks.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ISeparationRule
    {
        Guid SeparationRuleId { get; }
        string Name { get; set; }
        TimeSpan AlbumRepeatLimit { get; set; }
        TimeSpan ArtistRepeatLimit { get; set; }
        TimeSpan TitleRepeatLimit { get; set; }
        TimeSpan TrackRepeatLimit { get; set; }

        bool CanEdit();
        bool CanRename();
    }
}
