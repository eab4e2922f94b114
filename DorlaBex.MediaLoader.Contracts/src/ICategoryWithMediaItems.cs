/*
 * Two category contracts: a read-only category that lists its media items and raises Changed, and
 * a standalone edit interface, not derived from ICategoryReadOnly. The edit interface pairs CanAdd
 * and CanRemove checks with Add overloads for library items, directories, locations and playlists.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ICategoryWithMediaItems : ICategoryReadOnly
    {
        /// <summary>The list of items in this category</summary>
        IEnumerable<IMediaItemReadOnly> MediaItems { get; }

        event EventHandler Changed;
    }

    public interface ICategoryWithMediaItemsEdit
    {
        bool CanRemove();
        void Remove(IEnumerable<IMediaItemReadOnly> mediaItems);
        
        bool CanAdd();
        void Add(IEnumerable<IMediaItemReadOnly> mediaItems);
        void Add(IEnumerable<DirectoryInfo> directories, bool includeSubdirectories);
        void Add(IEnumerable<MediaLocationInfo> locations);
        void AddPlaylists(IEnumerable<MediaLocationInfo> playlists);
    }
}
