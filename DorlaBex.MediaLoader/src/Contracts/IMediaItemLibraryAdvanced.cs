/*
 * Internal asynchronous library operations: adding media from playlists, directories or media
 * locations, retrieving items by id, and deleting items. Each add or retrieve returns handles for
 * cancellation, progress and the resulting read-only items, while deletion returns an
 * IAsyncResult.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;

    #endregion

    internal interface IMediaItemLibraryAdvanced
    {
        IAsyncHandlesWithItems<IMediaItemReadOnly> AddPlaylistsAsync(IEnumerable<MediaLocationInfo> playlists);

        IAsyncHandlesWithItems<IMediaItemReadOnly> AddDirectoriesAsync(IEnumerable<DirectoryInfo> directories, bool includeSubdirectories);

        IAsyncHandlesWithItems<IMediaItemReadOnly> AddMediaLocationsAsync(IEnumerable<MediaLocationInfo> mediaLocations);

        IAsyncHandlesWithItems<IMediaItemReadOnly> RetrieveItemsAsync(IEnumerable<Guid> itemIds, bool preserveOrderAndDuplicates);

        IAsyncResult DeleteItemsAsync(IEnumerable<Guid> itemIds);
    }
}
