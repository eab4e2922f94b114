/*
 * Holds one media item's identity, tag metadata, status, media type and genre and mood sets, and
 * reports changes through PropertyChanged. String and Uri setters pass input through extension
 * helpers, and the notifying setters raise the event only when the stored value actually changes.
 * The full constructor fills fields directly from an IMediaItemInfo, and Refresh later copies the
 * same metadata back in through the setters. Equality and hashing use MediaItemId. The
 * OnDeserializing hook recreates the genre and mood sets, which data contract deserialization does
 * not build.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.ComponentModel;

namespace MediaLoader.Model
{
  /// <summary>
  /// Only DataMember members take part in data contract serialization. The genre and mood sets,
  /// MediaLibraryReferenceId, SongId and UserId are not among them, so after a round trip they come
  /// back empty or at their defaults.
  /// </summary>
  [DataContract]
  public class MediaItem
    : IMediaItem
  {
    #region INotifyPropertyChanged implementation

    public virtual event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Fields

    /// <summary>
    /// Weight used by the parameterless constructor; the full constructor takes the weight from the
    /// media info instead.
    /// </summary>
    private const byte DEFAULT_WEIGHT = 60;

    private Guid _mediaItemId;
    private DateTime _dateAdded;
    private string _mediaLocation;
    /// <summary>
    /// Backing sets for GenreSet and MoodSet. Initialize recreates them empty, and the _genreSet
    /// and _moodSet wrappers are built from them only on first access.
    /// </summary>
    [NonSerialized]
    private ISet<IGenre> _genres;
    [NonSerialized]
    private ISimpleSet<IGenre> _genreSet;
    [NonSerialized]
    private ISet<IMood> _moods;
    [NonSerialized]
    private ISimpleSet<IMood> _moodSet;
    private MediaStatus _mediaStatus;
    private string _artist;
    private string _title;
    private string _album;
    private int? _year;
    private string _comment;
    private int? _trackNumber;
    private TimeSpan? _duration;
    private int? _beatsPerMinute;
    /// <summary>
    /// The media type and its id are serialized as fields under these names rather than through the
    /// MediaType property.
    /// </summary>
    [DataMember(IsRequired = true, Name = "MediaType")]
    private MediaType _mediaType;
    [DataMember(IsRequired = false, Name = "MediaTypeId")]
    private Guid _mediaTypeId;
    private byte _weight;
    private string _lyrics;
    private string _pLine;
    private string _composer;
    private Uri _website;
    private Uri _buyLink;
    private string _label;
    private string _isrc;
    private string _catalog;
    private string _universalProductCode;
    private Uri _picture;
    private long _mediaLibraryReferenceId;
    private long _storageBytes;
    private int? _songId;
    private int? _userId;

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves MediaItemId as Guid.Empty, so until an id is set the item equals only itself and
    /// hashes by reference.
    /// </summary>
    public MediaItem()
    {
      Initialize();
      _weight = DEFAULT_WEIGHT;
    }

    /// <summary>
    /// Writes fields directly, so unlike Refresh it skips the setters' sanitizing, the nonzero
    /// weight check and change notifications. Only the media type goes through its property, which
    /// casts to MediaType. Null genres or moods fail in ToList, and MediaLibraryReferenceId is set
    /// to 1.
    /// </summary>
    public MediaItem(Guid mediaItemId, IMediaItemInfo mediaItemInfo, IMediaType mediaType, IEnumerable<IGenre> genres, IEnumerable<IMood> moods, int? songId, int? userId)
    {
      _mediaLibraryReferenceId = 1;
      _mediaItemId = mediaItemId;
      _mediaLocation = mediaItemInfo.MediaLocation;
      // DateAdded is taken in UTC at construction, not from the media info.
      _dateAdded = DateTime.UtcNow;

      if (mediaItemInfo.IsDrmProtected)
      {
        _mediaStatus = MediaStatus.DrmProtected;
      }
      else
      {
        _mediaStatus = MediaStatus.Normal;
      }
      MediaType = mediaType;
      // Builds new HashSets from the given sequences, so entries that compare equal, such as Genre
      // instances sharing a non-empty GenreId, collapse to one.
      _genres = new HashSet<IGenre>(genres.ToList());
      _moods = new HashSet<IMood>(moods.ToList());
      _weight = mediaItemInfo.Weight;
      _artist = mediaItemInfo.Artist;
      _album = mediaItemInfo.Album;
      _beatsPerMinute = mediaItemInfo.BeatsPerMinute;
      _buyLink = mediaItemInfo.BuyLink;
      _catalog = mediaItemInfo.Catalog;
      _comment = mediaItemInfo.Comment;
      _composer = mediaItemInfo.Composer;
      _duration = mediaItemInfo.Duration;
      _isrc = mediaItemInfo.Isrc;
      _label = mediaItemInfo.Label;
      _lyrics = mediaItemInfo.Lyrics;
      _pLine = mediaItemInfo.PLine;
      _title = mediaItemInfo.Title;
      _trackNumber = mediaItemInfo.TrackNumber;
      _universalProductCode = mediaItemInfo.UniversalProductCode;
      _website = mediaItemInfo.Website;
      _year = mediaItemInfo.Year;
      _storageBytes = mediaItemInfo.StorageBytes;
      _songId = songId;
      _userId = userId;
      _picture = mediaItemInfo.Picture;
    }

    #endregion

    #region Equality

    /// <summary>
    /// Equal when it is the same reference, or when the argument is a MediaItem with the same
    /// MediaItemId as this item. A Guid.Empty id on this item makes it equal only to itself.
    /// </summary>
    public override bool Equals(Object obj)
    {
      bool result = false;
      if (ReferenceEquals(this, obj))
      {
        result = true;
      }
      else if (obj == null)
      {
        result = false;
      }
      else if (!(obj is MediaItem))
      {
        result = false;
      }
      else if (MediaItemId == Guid.Empty)
      {
        result = false;
      }
      else
      {
        IMediaItem other = obj as IMediaItem;
        if (other != null && MediaItemId == other.MediaItemId)
        {
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// MediaItemId has a public setter. Changing it while the item is in a HashSet or is a
    /// dictionary key changes its hash, and the item can then no longer be found there.
    /// </summary>
    public override int GetHashCode()
    {
      if (MediaItemId != Guid.Empty)
      {
        return MediaItemId.GetHashCode();
      }
      else
      {
        return base.GetHashCode();
      }
    }

    #endregion

    #region Serialization

    /// <summary>
    /// The data contract serializer does not run constructors. Without this hook the genre and mood
    /// sets would stay null after deserialization.
    /// </summary>
    [OnDeserializing]
    void OnDeserializing(StreamingContext context)
    {
      Initialize();
    }

    /// <summary>
    /// Replaces both sets with new empty ones; it does not reset the cached GenreSet and MoodSet
    /// wrappers.
    /// </summary>
    internal void Initialize()
    {
      _genres = new HashSet<IGenre>();
      _moods = new HashSet<IMood>();
    }

    #endregion

    #region Properties

    #region MediaItemId

    [DataMember(IsRequired = true)]
    public virtual Guid MediaItemId
    {
      get
      {
        return _mediaItemId;
      }
      set
      {
        if (_mediaItemId != value)
        {
          _mediaItemId = value;
          this.RaisePropertyChanged(PropertyChanged, () => MediaItemId);
        }
      }
    }
    #endregion

    #region DateAdded

    [DataMember(IsRequired = true)]
    public virtual DateTime DateAdded
    {
      get
      {
        return _dateAdded;
      }
      set
      {
        if (_dateAdded != value)
        {
          _dateAdded = value;
          this.RaisePropertyChanged(PropertyChanged, () => DateAdded);
        }
      }
    }
    #endregion

    #region MediaLocation

    [DataMember(IsRequired = true)]
    public virtual string MediaLocation
    {
      get
      {
        return _mediaLocation;
      }
      // The value is sanitized with a limit of 255 before the comparison, so an input that
      // sanitizes to the current location raises no event.
      set
      {
        value = value.TrimConstrainStringLength(255);
        if (_mediaLocation != value)
        {
          _mediaLocation = value;
          this.RaisePropertyChanged(PropertyChanged, () => MediaLocation);
        }
      }
    }
    #endregion

    #region Genres

    /// <summary>
    /// Built on first read from whatever _genres holds at that moment, then cached.
    /// </summary>
    public virtual ISimpleSet<IGenre> GenreSet
    {
      get
      {
        if (_genreSet == null)
        {
          _genreSet = new SimpleSet<IGenre>(_genres);
        }
        return _genreSet;
      }
    }

    #endregion

    #region Moods

    public virtual ISimpleSet<IMood> MoodSet
    {
      get
      {
        if (_moodSet == null)
        {
          _moodSet = new SimpleSet<IMood>(_moods);
        }
        return _moodSet;
      }
    }

    #endregion

    #region MediaStatus
    [DataMember(IsRequired = true)]
    public virtual MediaStatus MediaStatus
    {
      get
      {
        return _mediaStatus;
      }
      set
      {
        if (_mediaStatus != value)
        {
          _mediaStatus = value;
          this.RaisePropertyChanged(PropertyChanged, () => MediaStatus);
        }
      }
    }
    #endregion

    #region Artist

    [DataMember(IsRequired = true)]
    public virtual string Artist
    {
      get
      {
        return _artist;
      }
      set
      {
        // Same pattern as the other short text fields: remove characters with the carriage-return
        // variant, apply the 255 limit, then compare, and notify only on a real change.
        value = value
          .RemoveIllegalXmlCharactersIncludingCarriageReturn()
          .TrimConstrainStringLength(255);
        if (_artist != value)
        {
          _artist = value;
          this.RaisePropertyChanged(PropertyChanged, () => Artist);
        }
      }
    }
    #endregion

    #region Title

    [DataMember(IsRequired = true)]
    public virtual string Title
    {
      get
      {
        return _title;
      }
      set
      {
        value = value
          .RemoveIllegalXmlCharactersIncludingCarriageReturn()
          .TrimConstrainStringLength(255);
        if (_title != value)
        {
          _title = value;
          this.RaisePropertyChanged(PropertyChanged, () => Title);
        }
      }
    }
    #endregion

    #region Album

    [DataMember(IsRequired = true)]
    public virtual string Album
    {
      get
      {
        return _album;
      }
      set
      {
        value = value
          .RemoveIllegalXmlCharactersIncludingCarriageReturn()
          .TrimConstrainStringLength(255);
        if (_album != value)
        {
          _album = value;
          this.RaisePropertyChanged(PropertyChanged, () => Album);
        }
      }
    }
    #endregion

    #region Year

    [DataMember(IsRequired = false)]
    public virtual int? Year
    {
      get
      {
        return _year;
      }
      set
      {
        if (_year != value)
        {
          _year = value;
          this.RaisePropertyChanged(PropertyChanged, () => Year);
        }
      }
    }
    #endregion

    #region Comment

    /// <summary>
    /// StringLength is enforced only by a DataAnnotations validator. The setter itself applies
    /// RemoveIllegalXmlCharacters with no length limit and not the carriage-return variant; Lyrics
    /// does the same.
    /// </summary>
    [StringLength(16384)]
    [DataMember(IsRequired = false)]
    public virtual string Comment
    {
      get
      {
        return _comment;
      }
      set
      {
        value = value.RemoveIllegalXmlCharacters();
        if (_comment != value)
        {
          _comment = value;
          this.RaisePropertyChanged(PropertyChanged, () => Comment);
        }
      }
    }
    #endregion

    #region TrackNumber

    [DataMember(IsRequired = false)]
    public virtual int? TrackNumber
    {
      get
      {
        return _trackNumber;
      }
      set
      {
        if (_trackNumber != value)
        {
          _trackNumber = value;
          this.RaisePropertyChanged(PropertyChanged, () => TrackNumber);
        }
      }
    }
    #endregion

    #region Duration

    [DataMember(IsRequired = true)]
    public virtual TimeSpan? Duration
    {
      get
      {
        return _duration;
      }
      set
      {
        if (_duration != value)
        {
          _duration = value;
          this.RaisePropertyChanged(PropertyChanged, () => Duration);
        }
      }
    }
    #endregion

    #region BeatsPerMinute

    [DataMember(IsRequired = false)]
    public virtual int? BeatsPerMinute
    {
      get
      {
        return _beatsPerMinute;
      }
      set
      {
        if (_beatsPerMinute != value)
        {
          _beatsPerMinute = value;
          this.RaisePropertyChanged(PropertyChanged, () => BeatsPerMinute);
        }
      }
    }
    #endregion

    #region MediaType

    /// <summary>
    /// Assigning a different non-null value also copies its MediaTypeId, but assigning null keeps
    /// the previous _mediaTypeId. Both property names are raised because MediaType reads through
    /// this property.
    /// </summary>
    public virtual MediaType MediaTypeBase
    {
      get
      {
        return _mediaType;
      }
      set
      {
        if (_mediaType != value)
        {
          _mediaType = value;
          if(_mediaType != null)
          {
            _mediaTypeId = _mediaType.MediaTypeId;
          }
          this.RaisePropertyChanged(PropertyChanged, () => MediaTypeBase);
          this.RaisePropertyChanged(PropertyChanged, () => MediaType);
        }
      }
    }

    public virtual IMediaType MediaType
    {
      get
      {
        return MediaTypeBase; 
      }
      // The explicit cast throws InvalidCastException for any IMediaType that is not a MediaType;
      // null passes through.
      set
      {
        MediaTypeBase = (MediaType)value;
      }
    }

    #endregion

    #region Weight

    [DataMember(IsRequired = false)]
    public byte Weight
    {
      get
      {
        return _weight;
      }
      // The value is a byte, so the check rejects only 0, and only when it differs from the
      // current weight. For example, with a current weight of 60, setting 0 throws
      // ArgumentException and leaves 60. Unlike the other properties, Weight is not virtual.
      set
      {
        if (_weight != value)
        {
          if (value <= 0)
          {
            throw new ArgumentException("Weight must be larger than zero");
          }
          _weight = value;
          this.RaisePropertyChanged(PropertyChanged, () => Weight);
        }
      }
    }
    #endregion

    #region Lyrics
    [StringLength(16384)]
    [DataMember(IsRequired = false)]
    public virtual string Lyrics
    {
      get
      {
        return _lyrics;
      }
      set
      {
        value = value.RemoveIllegalXmlCharacters();
        if (_lyrics != value)
        {
          _lyrics = value;
          this.RaisePropertyChanged(PropertyChanged, () => Lyrics);
        }
      }
    }
    #endregion

    #region PLine

    [DataMember(IsRequired = false)]
    public virtual string PLine
    {
      get
      {
        return _pLine;
      }
      set
      {
        value = value
          .RemoveIllegalXmlCharactersIncludingCarriageReturn()
          .TrimConstrainStringLength(255);
        if (_pLine != value)
        {
          _pLine = value;
          this.RaisePropertyChanged(PropertyChanged, () => PLine);
        }
      }
    }
    #endregion

    #region Composer

    [DataMember(IsRequired = false)]
    public virtual string Composer
    {
      get
      {
        return _composer;
      }
      set
      {
        value = value
          .RemoveIllegalXmlCharactersIncludingCarriageReturn()
          .TrimConstrainStringLength(255);
        if (_composer != value)
        {
          _composer = value;
          this.RaisePropertyChanged(PropertyChanged, () => Composer);
        }
      }
    }
    #endregion

    #region Website

    [DataMember(IsRequired = false)]
    public virtual Uri Website
    {
      get
      {
        return _website;
      }
      set
      {
        // Uri fields apply ContrainUriLength with 255 before comparing, as BuyLink and Picture
        // also do.
        value = value.ContrainUriLength(255);
        if (_website != value)
        {
          _website = value;
          this.RaisePropertyChanged(PropertyChanged, () => Website);
        }
      }
    }
    #endregion

    #region BuyLink

    [DataMember(IsRequired = false)]
    public virtual Uri BuyLink
    {
      get
      {
        return _buyLink;
      }
      set
      {
        value = value.ContrainUriLength(255);
        if (_buyLink != value)
        {
          _buyLink = value;
          this.RaisePropertyChanged(PropertyChanged, () => BuyLink);
        }
      }
    }
    #endregion

    #region Label

    [DataMember(IsRequired = false)]
    public virtual string Label
    {
      get
      {
        return _label;
      }
      set
      {
        value = value
          .RemoveIllegalXmlCharactersIncludingCarriageReturn()
          .TrimConstrainStringLength(255);
        if (_label != value)
        {
          _label = value;
          this.RaisePropertyChanged(PropertyChanged, () => Label);
        }
      }
    }
    #endregion

    #region Isrc

    [DataMember(IsRequired = false)]
    public virtual string Isrc
    {
      get
      {
        return _isrc;
      }
      set
      {
        value = value
          .RemoveIllegalXmlCharactersIncludingCarriageReturn()
          .TrimConstrainStringLength(255);
        if (_isrc != value)
        {
          _isrc = value;
          this.RaisePropertyChanged(PropertyChanged, () => Isrc);
        }
      }
    }
    #endregion

    #region Catalog

    [DataMember(IsRequired = false)]
    public virtual string Catalog
    {
      get
      {
        return _catalog;
      }
      set
      {
        value = value
          .RemoveIllegalXmlCharactersIncludingCarriageReturn()
          .TrimConstrainStringLength(255);
        if (_catalog != value)
        {
          _catalog = value;
          this.RaisePropertyChanged(PropertyChanged, () => Catalog);
        }
      }
    }
    #endregion

    #region UniversalProductCode
    [DataMember(IsRequired = false)]
    public virtual string UniversalProductCode
    {
      get
      {
        return _universalProductCode;
      }
      set
      {
        value = value
          .RemoveIllegalXmlCharactersIncludingCarriageReturn()
          .TrimConstrainStringLength(255);
        if (_universalProductCode != value)
        {
          _universalProductCode = value;
          this.RaisePropertyChanged(PropertyChanged, () => UniversalProductCode);
        }
      }
    }
    #endregion

    #region Picture

    [DataMember(IsRequired = false)]
    public virtual Uri Picture
    {
      get
      {
        return _picture;
      }
      set
      {
        value = value.ContrainUriLength(255);
        if (_picture != value)
        {
          _picture = value;
          this.RaisePropertyChanged(PropertyChanged, () => Picture);
        }
      }
    }
    #endregion

    /// <summary>
    /// Plain assignment with no change check and no notification; not a DataMember.
    /// </summary>
    public virtual long MediaLibraryReferenceId
    {
      get
      {
        return _mediaLibraryReferenceId;
      }
      set
      {
        _mediaLibraryReferenceId = value;
      }
    }

    #region StorageBytes
    
    [DataMember(IsRequired = true)]
    public virtual long StorageBytes
    {
      get
      {
        return _storageBytes;
      }
      set
      {
        if (_storageBytes != value)
        {
          _storageBytes = value;
          this.RaisePropertyChanged(PropertyChanged, () => StorageBytes);
        }
      }
    }
    #endregion

    #region SongId
    
    /// <summary>
    /// SongId and UserId raise notifications but are not DataMembers, so only the full constructor
    /// or these setters give them values.
    /// </summary>
    public virtual int? SongId
    {
      get
      {
        return _songId;
      }
      set
      {
        if (_songId != value)
        {
          _songId = value;
          this.RaisePropertyChanged(PropertyChanged, () => SongId);
        }
      }
    }
    #endregion

    #region UserId

    public virtual int? UserId
    {
      get
      {
        return _userId;
      }
      set
      {
        if (_userId != value)
        {
          _userId = value;
          this.RaisePropertyChanged(PropertyChanged, () => UserId);
        }
      }
    }
    #endregion

    #endregion

    #region Public Methods

    /// <summary>
    /// Copies metadata through the setters, so values are sanitized and each real change raises its
    /// event. Identity, DateAdded, MediaLocation, status, media type, genres, moods, SongId and
    /// UserId are left untouched.
    /// </summary>
    public virtual void Refresh(IMediaItemInfo mediaInfo)
    {
      Album = mediaInfo.Album;
      Artist = mediaInfo.Artist;
      BeatsPerMinute = mediaInfo.BeatsPerMinute;
      BuyLink = mediaInfo.BuyLink;
      Catalog = mediaInfo.Catalog;
      Comment = mediaInfo.Comment;
      Composer = mediaInfo.Composer;
      Duration = mediaInfo.Duration;
      Isrc = mediaInfo.Isrc;
      Label = mediaInfo.Label;
      Lyrics = mediaInfo.Lyrics;
      PLine = mediaInfo.PLine;
      Title = mediaInfo.Title;
      TrackNumber = mediaInfo.TrackNumber;
      UniversalProductCode = mediaInfo.UniversalProductCode;
      Website = mediaInfo.Website;
      // Assignments run in this order. If Weight throws on a 0 weight, Album through Website are
      // already updated, while Year, StorageBytes and Picture are not.
      Weight = mediaInfo.Weight;
      Year = mediaInfo.Year;
      StorageBytes = mediaInfo.StorageBytes;
      Picture = mediaInfo.Picture;
    }

    #endregion

  }
}
