/*
 * Editor over the items chosen through IMediaItemLibrary.Edit, with mood, genre and media type
 * managers for lookups, and a Save call.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaItemEditor
    {
        IEnumerable<IMediaItem> MediaItems { get; }

        IMoodManager MoodManager { get; }
        IGenreManager GenreManager { get; }
        IMediaTypeManager MediaTypeManager { get; }

        void Save();
    }
}
