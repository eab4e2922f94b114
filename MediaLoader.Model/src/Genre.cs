/*
 * Models a genre with a Guid identity, a name, and a media library reference id whose sign decides
 * whether the name can be changed. Constructors fix the identity and the reference id. After that
 * only Name can change, and its setter refuses changes when the reference id is not positive or
 * when the instance was built from an IGenreReadOnly. Equality and hashing go by GenreId and fall
 * back to reference identity when the id is Guid.Empty.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;
using System.ComponentModel.Design;
using System.Linq.Expressions;

namespace MediaLoader.Model
{
  public class Genre
    : INotifyPropertyChanged, IGenre
  {
    #region INotifyPropertyChanged implementation

    public virtual event PropertyChangedEventHandler PropertyChanged;

    #endregion

    private Guid _genreId;
    private string _name;
    private long _mediaLibraryReferenceId;
    private bool _createdFromReadOnly;

    /// <summary>
    /// Gives every instance a fresh Guid. The other constructors chain here, and some then
    /// overwrite it with a supplied id.
    /// </summary>
    public Genre()
    {
      _genreId = Guid.NewGuid();
    }

    /// <summary>
    /// Maps the flag onto the reference id: true gives 1 and false gives 0. So new Genre("Rock",
    /// false) has IsModifiable false, and any later Name assignment throws NotSupportedException.
    /// </summary>
    public Genre(string genreName, bool isModifiable)
      : this(genreName, isModifiable ? 1 : 0)
    { }

    public Genre(string genreName, long mediaLibraryReferenceId)
      : this()
    {
      _name = genreName.TrimConstrainStringLength(100);
      _mediaLibraryReferenceId = mediaLibraryReferenceId;
    }

    public Genre(Guid genreId, string genreName)
      : this()
    {
      _genreId = genreId;
      _name = genreName.TrimConstrainStringLength(100);
    }

    public Genre(Guid genreId, string genreName, long mediaLibraryId)
      : this(genreId, genreName)
    {
      _mediaLibraryReferenceId = mediaLibraryId;
    }


    /// <summary>
    /// Marks the copy so that Name rejects changes. The handler added here also throws if
    /// PropertyChanged is ever raised on this instance.
    /// </summary>
    public Genre(IGenreReadOnly genreReadOnly)
      : this()
    {
      _genreId = genreReadOnly.GenreId;
      _name = genreReadOnly.Name.TrimConstrainStringLength(100);
      _mediaLibraryReferenceId = genreReadOnly.IsModifiable ? 1 : 0;
      _createdFromReadOnly = true;
      this.PropertyChanged += delegate(object s, PropertyChangedEventArgs e)
      {
        throw new InvalidOperationException("Not able to modify Genre created from Read-Only interface");
      };
    }

    /// <summary>
    /// Compares by GenreId only. The same reference is equal, while null, or an argument whose
    /// GenreId is Guid.Empty, never equals a different instance.
    /// </summary>
    public virtual bool Equals(Genre obj)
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
      else if (obj.GenreId == Guid.Empty)
      {
        result = false;
      }
      else
      {
        IGenre other = obj as IGenre;
        if (other != null && GenreId == other.GenreId)
        {
          result = true;
        }
      }
      return result;
    }

    public override bool Equals(object obj)
    {
      bool result = false;
      Genre _obj = obj as Genre;
      result = _obj != null && Equals(_obj);
      return result;
    }

    /// <summary>
    /// Matches Equals: a non-empty GenreId hashes by its Guid, and an empty one by object identity.
    /// GenreId has no setter, so the hash stays stable after construction.
    /// </summary>
    public override int GetHashCode()
    {
      if (GenreId!=Guid.Empty)
      {
        return GenreId.GetHashCode();
      }
      else
      {
        return base.GetHashCode();
      }
    }

    #region Properties

    #region GenreId

    public virtual Guid GenreId
    {
      get { return _genreId; }
    }

    #endregion

    #region Name

    public virtual string Name
    {
      get { return _name; }
      // The checks run in order. A non-modifiable genre throws on any assignment, even of the same
      // name, while a genre built from the read-only interface throws only when the name actually
      // differs.
      set
      {
        if (!IsModifiable)
        {
          throw new NotSupportedException("Genre not modifiable");
        }
        if (_name != value)
        {
          if (_createdFromReadOnly)
          {
            throw new InvalidOperationException("Not able to modify Genre created from Read-Only interface");
          }
          _name = value.TrimConstrainStringLength(100);
          this.RaisePropertyChanged(PropertyChanged, () => Name);
        }
      }
    }
    #endregion

    #region IsModifiable
    
    /// <summary>
    /// If True the name of the genre can be changed.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is modifiable; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsModifiable
    {
      get { return MediaLibraryReferenceId > 0; }
    }
    #endregion

    #region MediaLibraryReferenceId

    public virtual long MediaLibraryReferenceId
    {
      get
      {
        return _mediaLibraryReferenceId;
      }
    }
    #endregion

    #endregion
  }
}
