using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Track as stored in the database, pointing to its media type by id.
    /// </summary>
    public interface IMediaItemRow : IMediaItemBase
    {
        Guid MediaItemId { get; }
        string MediaLocation { get; }
        DateTime DateAdded { get; }
        MediaStatus MediaStatus { get; }

        /// <summary>All database table items are assigned a Guid, even ones that are lookup tables.
        /// This is assigned automatically when new database records are inserted into the database.</summary>
        Guid MediaTypeId { get; set; }
    }
}
