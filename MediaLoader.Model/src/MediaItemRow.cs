/*
 * Holds one media item's stored metadata and compares rows by MediaItemId. The constructors share
 * one default setup: a UTC add time, Active status, weight 60 and library reference 1. The text
 * and link setters pass each value through cleaning and length-limiting extension calls before
 * storing it, so the fields hold the processed value rather than the raw input. Weight rejects
 * zero. The library reference property has no setter, so its value comes only from construction or
 * from a subclass overriding the virtual getter.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
	/// <summary>
	/// Representation of a MediaItem row in the database
	/// The DateAdded property represents when the item was added.  
	/// Date Added is represented in Coordinated Universal Time (UTC)
	/// meaning the time zone will be represented in UTC
	/// </summary>
	[Serializable()]
	public class MediaItemRow : DorlaBex.MediaLoader.Contracts.IMediaItemRow
	{

		private byte _weight;
		private Uri _picture;
		private string _artist;
		private string _title;
		private string _album;
		private string _comment;
		private string _lyrics;
		private string _pLine;
		private string _composer;
		private Uri _website;
		private Uri _buyLink;
		private string _label;
		private string _isrc;
		private string _catalog;
		private string _universalProductCode;

		/// <summary>
		/// Backing field for MediaLibraryReferenceId; it is set to 1 in the parameterless
		/// constructor and not written anywhere else in this class.
		/// </summary>
		private long _mediaLibraryReferenceId;

		#region constructors

		public MediaItemRow() //Specifically added for the NHibernate mapping layer. This should not be used by anyone else.
		{
			this.DateAdded = DateTime.UtcNow;
			this.MediaStatus = MediaStatus.Active;
			this.Weight = 60;
			this._mediaLibraryReferenceId = 1;
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so the defaults are in place before the
		/// id is assigned.
		/// </summary>
		public MediaItemRow(Guid mediaItemId)
			: this()
		{
			this.MediaItemId = mediaItemId;
		}

		public MediaItemRow(string mediaLocation)
			: this()
		{
			this.MediaLocation = mediaLocation;
		}

		#endregion

		/// <summary>
		/// Identity is the MediaItemId. A row with an empty id equals only itself by reference,
		/// while a row with a set id equals any IMediaItemRow carrying the same id, even one of
		/// another type. For example, two separate new MediaItemRow() instances are never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool isEqual = false;
			if (object.ReferenceEquals(this, obj))
			{
				isEqual = true;
			}
			else if (obj == null)
			{
				isEqual = false;
			}
			else if (this.MediaItemId == Guid.Empty)
			{
				isEqual = false;
			}
			else
			{
				IMediaItemRow mr = obj as IMediaItemRow;
				if (mr != null)
				{
					if (this.MediaItemId == mr.MediaItemId)
					{
						isEqual = true;
					}
				}
			}
			return isEqual;
		}

		/// <summary>
		/// Matches Equals: rows without an id fall back to the reference-based hash, and rows with
		/// an id hash the Guid, so equal rows hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			if (this.MediaItemId == Guid.Empty)
			{
				return base.GetHashCode();
			}
			else
			{
				return this.MediaItemId.GetHashCode();
			}
		}

		#region properties

		public Guid MediaItemId { get; protected set; }

		public DateTime DateAdded { get; protected set; }

		public string MediaLocation { get; set; }

		public MediaStatus MediaStatus { get; set; }

		public byte Weight
		{
			get { return _weight; }

			set
			{
				// A byte cannot be negative, so this rejects only 0; any value from 1 to 255 is
				// stored.
				if (value <= 0)
				{
					throw new ArgumentException("Weight must be larger than zero");
				}
				_weight = value;
			}
		}

		public Guid MediaTypeId { get; set; }

		/// <summary>
		/// Gets a link to a picture that may be thumbnailed for display in a list box
		/// Pictures can be URIs to web locations or a local network location via  UNC being http://, file://, unc:// 
		/// </summary>
		public Uri Picture
		{
			get { return _picture; }

			// The 255 limit is applied through the ContrainUriLength extension; Website and
			// BuyLink use the same call.
			set { _picture = value.ContrainUriLength(255); }
		}

		public string Artist
		{
			get { return _artist; }
			set { _artist = value.RemoveIllegalXmlCharactersIncludingCarriageReturn().TrimConstrainStringLength(255); }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value.RemoveIllegalXmlCharactersIncludingCarriageReturn().TrimConstrainStringLength(255); }
		}

		public string Album
		{
			get { return _album; }
			set { _album = value.RemoveIllegalXmlCharactersIncludingCarriageReturn().TrimConstrainStringLength(255); }
		}

		public int? Year { get; set; }

		
		public string Comment
		{
			get { return _comment; }
			// Comment and Lyrics allow up to 16384 characters and use RemoveIllegalXmlCharacters,
			// whereas the other text fields use the IncludingCarriageReturn variant and a 255
			// limit.
			set { _comment = value.RemoveIllegalXmlCharacters().TrimConstrainStringLength(16384); }
		}

		public int? TrackNumber { get; set; }

		public TimeSpan? Duration { get; set; }

		public int? BeatsPerMinute { get; set; }

		public string Lyrics
		{
			get { return _lyrics; }
			set { _lyrics = value.RemoveIllegalXmlCharacters().TrimConstrainStringLength(16384); }
		}

		public string PLine
		{
			get { return _pLine; }
			set { _pLine = value.RemoveIllegalXmlCharactersIncludingCarriageReturn().TrimConstrainStringLength(255); }
		}

		public string Composer
		{
			get { return _composer; }
			set { _composer = value.RemoveIllegalXmlCharactersIncludingCarriageReturn().TrimConstrainStringLength(255); }
		}

		public Uri Website
		{
			get { return _website; }
			set { _website = value.ContrainUriLength(255); }
		}

		public Uri BuyLink
		{
			get { return _buyLink; }
			set { _buyLink = value.ContrainUriLength(255); }
		}

		public string Label
		{
			get { return _label; }
			set { _label = value.RemoveIllegalXmlCharactersIncludingCarriageReturn().TrimConstrainStringLength(255); }
		}

		public string Isrc
		{
			get { return _isrc; }
			set { _isrc = value.RemoveIllegalXmlCharactersIncludingCarriageReturn().TrimConstrainStringLength(255); }
		}

		public string Catalog
		{
			get { return _catalog; }
			set { _catalog = value.RemoveIllegalXmlCharactersIncludingCarriageReturn().TrimConstrainStringLength(255); }
		}

		public string UniversalProductCode
		{
			get { return _universalProductCode; }
			set { _universalProductCode = value.RemoveIllegalXmlCharactersIncludingCarriageReturn().TrimConstrainStringLength(255); }
		}

		public long StorageBytes { get; set; }

		public int? SongId { get; set; }

		public int? UserId { get; set; }

		/// <summary>
		/// A foreign key to the MediaLibrary table. 
		/// </summary>
		public virtual long MediaLibraryReferenceId
		{
			get { return _mediaLibraryReferenceId; }
		}

		#endregion
	}
}
