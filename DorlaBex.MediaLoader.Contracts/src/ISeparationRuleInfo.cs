/*
 * Rule data without identifier or edit checks: a name and the four repeat limits, all settable.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ISeparationRuleInfo
    {
        string Name { get; set; }
        TimeSpan AlbumRepeatLimit { get; set; }
        TimeSpan ArtistRepeatLimit { get; set; }
        TimeSpan TitleRepeatLimit { get; set; }
        TimeSpan TrackRepeatLimit { get; set; }
    }
}
