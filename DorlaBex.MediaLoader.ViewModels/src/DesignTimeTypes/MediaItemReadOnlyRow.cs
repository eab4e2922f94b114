/*
 * Holds one media item's metadata as plain settable properties with no logic of its own, placed
 * with the design-time types so a designer view can be given sample rows.
 */
using System;
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels.DesignTimeTypes
{
    public class MediaItemReadOnlyRow
    {
        public Guid MediaItemId { get; set; }
        public string MediaLocation { get; set; }
        public DateTime DateAdded { get; set; }
        /// <summary>
        /// Genres and Moods are read-only interface collections, and nothing here creates them, so
        /// they stay null until assigned.
        /// </summary>
        public ICollection<IGenreReadOnly> Genres { get; set; }
        public ICollection<IMoodReadOnly> Moods { get; set; }
        public MediaStatus MediaStatus { get; set; } // Do not expose this through service
        public string Artist { get; set; }
        public string Title { get; set; }
        public string Album { get; set; }
        /// <summary>
        /// Year, TrackNumber, Duration and BeatsPerMinute are nullable, so an unknown value stays
        /// null rather than zero.
        /// </summary>
        public int? Year { get; set; }
        public string Comment { get; set; }
        public int? TrackNumber { get; set; }
        public TimeSpan? Duration { get; set; }
        public int? BeatsPerMinute { get; set; }
        public IMediaTypeReadOnly MediaType { get; set; }
        public string Lyrics { get; set; }
        public string PLine { get; set; }
        
        public string Composer { get; set; }
        public Uri Website { get; set; }
        public Uri BuyLink { get; set; }
        public string Label { get; set; }
        public string Isrc { get; set; }
        public string Catalog { get; set; }
        public string UniversalProductCode { get; set; }
        
        /// <summary>
        /// StorageBytes is not nullable and reads zero until set.
        /// </summary>
        public long StorageBytes { get; set; }
    }
}
