/*
 * Startable media library: callers read genres, moods, media types and items, search with their
 * own filter, open an editor on chosen items, or delete items by identifier. A set-changed event
 * covers membership changes for each lookup set and for media items, and MediaItemsUpdated is a
 * separate event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DorlaBex.Callezo.Core;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMediaItemLibrary : IStartable
    {
        IEnumerable<IGenreReadOnly> Genres { get; }
        IEnumerable<IMoodReadOnly> Moods { get; }
        IEnumerable<IMediaTypeReadOnly> MediaTypes { get; }

        event EventHandler<SetChangedEventArgs<IGenreReadOnly>> GenreSetChanged;
        event EventHandler<SetChangedEventArgs<IMoodReadOnly>> MoodSetChanged;
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", Justification = "The words are not meant as a compound word")]
        event EventHandler<SetChangedEventArgs<IMediaTypeReadOnly>> MediaTypeSetChanged;
        event EventHandler<SetChangedEventArgs<IMediaItemReadOnly>> MediaItemSetChanged;

        event EventHandler<MediaItemsUpdatedEventArgs> MediaItemsUpdated;

        IEnumerable<IMediaItemReadOnly> RetrieveItems(IEnumerable<Guid> itemIds);
        /// <summary>
        /// The track with this id, or null when the library holds none.
        /// </summary>
        IMediaItemReadOnly RetrieveItem(Guid itemId);
        IEnumerable<IMediaItemReadOnly> RetrieveAll();
        /// <summary>
        /// Search hands the caller's function a sequence of items and returns that function's
        /// output, so the function decides both the filtering and the ordering.
        /// </summary>
        IEnumerable<IMediaItemReadOnly> Search(Func<IEnumerable<IMediaItemReadOnly>, IEnumerable<IMediaItemReadOnly>> searchFunc);

        /// <summary>
        /// Edit returns an IMediaItemEditor, whose Save call applies the edits.
        /// </summary>
        IMediaItemEditor Edit(IEnumerable<Guid> itemsToEdit);

        void Delete(IEnumerable<Guid> itemsToRemove);
    }
}
