/*
 * Adds edit operations to system filter categories but denies them by default. CanAdd and
 * CanRemove return false, and the virtual Add and Remove only run the matching check, which throws
 * InvalidOperationException. Subclasses opt in by overriding the Can method together with the Add
 * or Remove body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.Callezo.Core;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// By default disables add and remove - subclasses can override the protected methods to change behavior
    /// </summary>
    internal abstract class SystemFilterCategoryWithEdit : SystemFilterCategory, ICategoryWithMediaItemsEdit
    {
        public SystemFilterCategoryWithEdit(Guid categoryId, string categoryName, IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
        }

        public virtual bool CanRemove()
        {
            return false;
        }

        public virtual void Remove(IEnumerable<IMediaItemReadOnly> mediaItems)
        {
            CheckCanRemove();
        }

        public virtual bool CanAdd()
        {
            return false;
        }

        public virtual void Add(IEnumerable<IMediaItemReadOnly> mediaItems)
        {
            CheckCanAdd();
        }

        /// <summary>
        /// The permission check comes first, so nothing reaches the library when adding is denied.
        /// The library then imports the directories, and the resulting items go through the virtual
        /// Add so the subclass can apply its own rule, such as assigning its media type.
        /// </summary>
        public void Add(IEnumerable<DirectoryInfo> directories, bool includeSubdirectories)
        {
            CheckCanAdd();
            var addItemsResult = (this.MediaItemLibrary as IMediaItemLibraryAdvanced).AddDirectoriesAsync(directories, includeSubdirectories);
            this.Add(addItemsResult.Items);
        }

        public void Add(IEnumerable<MediaLocationInfo> locations)
        {
            CheckCanAdd();
            var addItemsResult = (this.MediaItemLibrary as IMediaItemLibraryAdvanced).AddMediaLocationsAsync(locations);
             Add(addItemsResult.Items);
        }


        /// <summary>
        /// This has its own name rather than being another Add overload, because it takes the same
        /// parameter type as the locations overload.
        /// </summary>
        public void AddPlaylists(IEnumerable<MediaLocationInfo> playlists)
        {
            CheckCanAdd();
            var addItemsResult = (this.MediaItemLibrary as IMediaItemLibraryAdvanced).AddPlaylistsAsync(playlists);
            Add(addItemsResult.Items);
        }

        protected void CheckCanAdd()
        {
            if (!CanAdd())
            {
                throw new InvalidOperationException("Add operation not allowed on this category");
            }
        }

        protected void CheckCanRemove()
        {
            if (!CanRemove())
            {
                throw new InvalidOperationException("Remove operation not allowed on this category");
            }
        }
    }
}
