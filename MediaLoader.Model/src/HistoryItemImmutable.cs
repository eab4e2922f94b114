/*
 * Represents one played media item as an immutable record: every value is fixed by the primary
 * constructor and exposed through read-only properties. Identity rests on HistoryItemId alone,
 * which both Equals and GetHashCode use, so two instances with the same non-empty id count as the
 * same entry even if other fields differ. Both link fields pass through ValidateUri, which rejects
 * anything that is not an absolute, well-formed URI. The play time is stamped by the constructor
 * rather than supplied. Private fields carry the DataContract names, so serialization reads and
 * writes them directly without setters.
 */
using System;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    /// <summary>
    /// A domain entity must implement an equality comparison in order to determine whether two objects are equal in the domain sense,
    /// without resorting to object identity
    /// </summary>
    [DataContract]
    public class HistoryItemImmutable : IHistoryItemImmutable
    {
        #region Private Members

        /// <summary>
        /// Each DataMember name fixes the serialized key for its field, so renaming a field leaves
        /// the contract unchanged, but changing a Name string means existing serialized data no
        /// longer maps to that field.
        /// </summary>
        [DataMember(Name = "HistoryItemId")] private Guid _historyItemId;
        [DataMember(Name = "DatePlayed")] private DateTime _datePlayed;
        [DataMember(Name = "MediaItemId")] private Guid _mediaItemId;
        [DataMember(Name = "Artist")] private string _artist;
        [DataMember(Name = "Title")] private string _title;
        [DataMember(Name = "Duration")] private TimeSpan? _duration;
        [DataMember(Name = "StationReferenceId")] private long _stationReferenceId;
        [DataMember(Name = "Performances")] private int _performances;
        [DataMember(Name = "Album")] private string _album;
        [DataMember(Name = "Composer")] private string _composer;
        [DataMember(Name = "PLine")] private string _pLine;
        [DataMember(Name = "Label")] private string _label;
        [DataMember(Name = "Isrc")] private string _isrc;
        [DataMember(Name = "Catalog")] private string _catalog;
        [DataMember(Name = "UniversalProductCode")] private string _universalProductCode;
        [DataMember(Name = "MediaTypeId")] private Guid _mediaTypeId;
        [DataMember(Name = "Year")] private int? _year;
        [DataMember(Name = "Website")] private Uri _website;
        [DataMember(Name = "BuyLink")] private Uri _buyLink;
        [DataMember(Name = "UserId")] private int _userId;

        #endregion Private Members

        #region Constructors

        /// <summary>
        /// To be used for EF and serialization when instantiated, EF will overwrite with true contents, so do not explicitly
        /// instantiate members
        /// </summary>
        public HistoryItemImmutable()
        {
            // Only the station reference gets a default of 1; every other field keeps its type
            // default, such as Guid.Empty for the id and null for strings.
            _stationReferenceId = 1;
        }

        /// <summary>
        /// Primary Constructor for the HistoryItem
        /// client can specify all of the elements except
        /// DatePlayed, which is automatically managed.
        /// </summary>
        public HistoryItemImmutable(Guid historyItemId,
                                    string artist,
                                    string title,
                                    TimeSpan? duration,
                                    Guid mediaItemId,
                                    long stationReferenceId,
                                    int performances,
                                    string album,
                                    string composer,
                                    string pLine,
                                    string label,
                                    string isrc,
                                    string catalog,
                                    string universalProductCode,
                                    Guid mediaTypeId,
                                    int? year,
                                    Uri website,
                                    Uri buyLink,
                                    int userId)
        {
            _historyItemId = historyItemId;
            // The play time is taken in UTC at the moment of construction, so it is the creation
            // time, not a value the caller controls.
            _datePlayed = DateTime.UtcNow;
            _mediaItemId = mediaItemId;
            _artist = artist;
            _title = title;
            _duration = duration;
            _stationReferenceId = stationReferenceId;
            _performances = performances;
            _album = album;
            _composer = composer;
            _pLine = pLine;
            _label = label;
            _isrc = isrc;
            _catalog = catalog;
            _universalProductCode = universalProductCode;
            _mediaTypeId = mediaTypeId;
            _year = year;
            // A null link is accepted as is; a non-null one must be absolute, so a relative value
            // throws here and the object is never built.
            _website = ValidateUri(website);
            _buyLink = ValidateUri(buyLink);
            _userId = userId;
        }

        #endregion Constructors

        #region DomainEntity Overrides

        /// <summary>
        /// Equality follows HistoryItemId alone and accepts any IHistoryItemImmutable, so a
        /// different implementation with the same id also compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var result = false;
            if (ReferenceEquals(this, obj))
            {
                result = true;
            }

            else if (obj == null)
            {
                result = false;
            }

            else if (HistoryItemId == Guid.Empty)
            {
                // An empty id means no identity yet, so such an instance equals only itself by
                // reference; two fresh items with empty ids never match.
                result = false;
            }

            else
            {
                // The as cast yields null for unrelated types, which leaves result false instead
                // of throwing.
                var other = obj as IHistoryItemImmutable;
                if (other != null && HistoryItemId == other.HistoryItemId)
                {
                    result = true;
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            // Falls back to the reference hash for an empty id, matching Equals, which treats
            // those instances as equal only to themselves.
            return HistoryItemId != Guid.Empty ? HistoryItemId.GetHashCode() : base.GetHashCode();
        }

        #endregion DomainEntity Overrides

        #region Inline Domain Model Logic

        public virtual Guid HistoryItemId
        {
            get { return _historyItemId; }
        }

        public virtual DateTime DatePlayed
        {
            get { return _datePlayed; }
        }

        public virtual Guid MediaItemId
        {
            get { return _mediaItemId; }
        }

        public virtual string Artist
        {
            get { return _artist; }
        }

        public virtual string Title
        {
            get { return _title; }
        }

        public virtual TimeSpan? Duration
        {
            get { return _duration; }
        }

        public virtual long StationReferenceId
        {
            get { return _stationReferenceId; }
        }

        public virtual int Performances
        {
            get { return _performances; }
        }

        public virtual string Album
        {
            get { return _album; }
        }

        public virtual string Composer
        {
            get { return _composer; }
        }

        public virtual string PLine
        {
            get { return _pLine; }
        }

        public virtual string Label
        {
            get { return _label; }
        }

        public virtual string Isrc
        {
            get { return _isrc; }
        }

        public virtual string Catalog
        {
            get { return _catalog; }
        }

        public virtual string UniversalProductCode
        {
            get { return _universalProductCode; }
        }

        public virtual Guid MediaTypeId
        {
            get { return _mediaTypeId; }
        }

        public virtual int? Year
        {
            get { return _year; }
        }

        public virtual Uri Website
        {
            get { return _website; }
        }

        public virtual Uri BuyLink
        {
            get { return _buyLink; }
        }

        public virtual int UserId
        {
            get { return _userId; }
        }

        #endregion Inline Domain Model Logic

        #region Private Members

        /// <summary>
        /// Checks an optional URI without altering it: null passes through, and a non-null value is
        /// tested on its OriginalString, the text it was created from.
        /// </summary>
        private static Uri ValidateUri(Uri value)
        {
            Uri returnValue;

            // A value without a scheme, such as a bare relative path, is not absolute and fails
            // here even when the Uri object itself was built as relative.
            if ((value != null)
                && (!(Uri.IsWellFormedUriString(value.OriginalString, UriKind.Absolute))))
            {
                // The exception propagates out of the constructor, so callers must catch it or
                // pass well-formed values.
                throw new InvalidOperationException("Uri not well formatted. (http:// followed by valid Uri required)");
            }
            else
            {
                returnValue = value;
            }
            return returnValue;
        }


        #endregion Private Members
    }
}
