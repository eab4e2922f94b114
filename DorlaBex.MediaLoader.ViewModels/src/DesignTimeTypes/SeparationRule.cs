/*
 * A plain mutable ISeparationRule: every property is freely settable with no validation, and both
 * CanEdit and CanRename return true whatever the state.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels.DesignTimeTypes
{
    public class SeparationRule : ISeparationRule
    {
        public Guid SeparationRuleId { get; set; }

        public string Name { get; set; }

        public TimeSpan AlbumRepeatLimit { get; set; }

        public TimeSpan ArtistRepeatLimit { get; set; }

        public TimeSpan TitleRepeatLimit { get; set; }

        public TimeSpan TrackRepeatLimit { get; set; }

        public bool CanEdit()
        {
            return true;
        }

        public bool CanRename()
        {
            return true;
        }
    }
}
