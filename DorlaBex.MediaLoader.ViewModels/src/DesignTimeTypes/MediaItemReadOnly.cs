/*
 * Presents a stored media row through the IMediaItemReadOnly interface for design-time use in the
 * view models. The constructor keeps the row, and each property reads the matching value from it
 * on every access, so the wrapper holds no data of its own. Nullable values and collections are
 * passed through unchanged, and one field is exposed under a longer name than the row uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels.DesignTimeTypes {
  public class MediaItemReadOnly : IMediaItemReadOnly, System.ComponentModel.INotifyPropertyChanged{
    /// <summary>
    /// The only state in the class; because no value is cached, changes made to this row show
    /// through the properties at once.
    /// </summary>
    private MediaItemReadOnlyRow mediaItemReadOnlyRow;

    /// <summary>
    /// The row is not checked for null, so a null argument is accepted here and any property read
    /// later throws NullReferenceException.
    /// </summary>
    public MediaItemReadOnly(MediaItemReadOnlyRow mediaItemReadOnlyRow) {
      this.mediaItemReadOnlyRow = mediaItemReadOnlyRow;
    }

    public Guid MediaItemId {
      get { return mediaItemReadOnlyRow.MediaItemId; }
    }

    public string MediaLocation {
      get { return mediaItemReadOnlyRow.MediaLocation; }
    }

    public DateTime DateAdded {
      get { return mediaItemReadOnlyRow.DateAdded; }
    }

    public IMediaTypeReadOnly MediaType {
      get { return mediaItemReadOnlyRow.MediaType; }
    }

    public IEnumerable<IGenreReadOnly> Genres {
      // AsEnumerable only changes the static type to IEnumerable, so the row's own collection is
      // returned rather than a copy; Moods below works the same way.
      get { return mediaItemReadOnlyRow.Genres.AsEnumerable(); }
    }

    public IEnumerable<IMoodReadOnly> Moods {
      get { return mediaItemReadOnlyRow.Moods.AsEnumerable(); }
    }

    public string InternationalStandardRecordingCode {
      // The row calls this value Isrc, while the interface uses the spelled-out name.
      get { return mediaItemReadOnlyRow.Isrc; }
    }

    public MediaStatus MediaStatus {
      get { return mediaItemReadOnlyRow.MediaStatus; }
    }

    public string Artist {
      get { return mediaItemReadOnlyRow.Artist; }
    }

    public string Title {
      get { return mediaItemReadOnlyRow.Title; }
    }

    public string Album {
      get { return mediaItemReadOnlyRow.Album; }
    }

    /// <summary>
    /// Null here means the row has no year, and it reaches callers unchanged, as with the other
    /// nullable values below.
    /// </summary>
    public int? Year {
      get { return mediaItemReadOnlyRow.Year; }
    }

    public string Comment {
      get { return mediaItemReadOnlyRow.Comment; }
    }

    public int? TrackNumber {
      get { return mediaItemReadOnlyRow.TrackNumber; }
    }

    public TimeSpan? Duration {
      get { return mediaItemReadOnlyRow.Duration; }
    }

    public int? BeatsPerMinute {
      get { return mediaItemReadOnlyRow.BeatsPerMinute; }
    }

    public string Lyrics {
      get { return mediaItemReadOnlyRow.Lyrics; }
    }

    public string PLine {
      get { return mediaItemReadOnlyRow.PLine; }
    }

    public string Composer {
      get { return mediaItemReadOnlyRow.Composer; }
    }

    public Uri Website {
      get { return mediaItemReadOnlyRow.Website; }
    }

    public Uri BuyLink {
      get { return mediaItemReadOnlyRow.BuyLink; }
    }

    public string Label {
      get { return mediaItemReadOnlyRow.Label; }
    }

    public string Catalog {
      get { return mediaItemReadOnlyRow.Catalog; }
    }

    public string UniversalProductCode {
      get { return mediaItemReadOnlyRow.UniversalProductCode; }
    }

    public long StorageBytes {
      get { return mediaItemReadOnlyRow.StorageBytes; }
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
  }
}
