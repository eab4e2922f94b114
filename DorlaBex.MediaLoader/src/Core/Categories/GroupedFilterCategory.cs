using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using System.IO;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// Finally reached the point where the majority of the source/platform will be replaced
    /// by a corp bundle.  This class is the point of entry in which all categories will be
    /// derived from that aren't a simple filter of items.
    /// </summary>
    internal abstract class GroupedFilterCategory<TType> : IGroupedFilterCategory<TType>, ICleanup
    {
        private readonly IMediaItemLibrary _library;
        
        /// <summary>
        /// Subscribes to library events here, so each instance stays referenced by the library
        /// until Cleanup detaches it.
        /// </summary>
        public GroupedFilterCategory(Guid categoryId, string categoryName, IMediaItemLibrary library)
        {
            _library = library;
            this.CategoryId = categoryId;
            this.Name = categoryName;

            // Every grouped category is dynamic and read-only at the category level; editing goes
            // through the subclass with edit checks.
            this.CategoryType = CategoryType.Dynamic;
            this.IsModifiable = false;

            _library.MediaItemSetChanged += MediaItemSetChanged;
            _library.MediaItemsUpdated += MediaItemsUpdated;
        }

        public event EventHandler Changed;


        public Guid CategoryId { get; private set; }

        public CategoryType CategoryType { get; private set; }

        public bool IsModifiable { get; private set; }

        public string Name { get; private set; }

        public Type GroupByValueType
        {
            get
            {
                return typeof(TType);
            }
        }

        public IEnumerable<TType> GroupByValues
        {
            get
            {
                // break the datasource out from under us?
                return GenerateGroupByValues().ToList();
            }
        }

        public IEnumerable<IMediaItemReadOnly> GetItemsForGroupByValue(TType groupByValue)
        {
            // Returned as is, so this sequence may be evaluated lazily against the library.
            return GenerateMediaItems(groupByValue);
        }

        // protected for subclass use
        protected abstract IEnumerable<TType> GenerateGroupByValues();
        protected abstract IEnumerable<IMediaItemReadOnly> GenerateMediaItems(TType groupedValue);

        public void Cleanup()
        {
            if (_library != null)
            {
                _library.MediaItemSetChanged -= MediaItemSetChanged;
                _library.MediaItemsUpdated -= MediaItemsUpdated;
            }
        }

        // for any kind of filter, the categories become invalid when new items are added
        private void MediaItemsUpdated(object sender, MediaItemsUpdatedEventArgs e)
        {
            // Any item update or set change invalidates all groupings; listeners refetch rather
            // than receiving a delta.
            RaiseChangedEvent();
        }

        // same with set changes from the library
        private void MediaItemSetChanged(object sender, SetChangedEventArgs<IMediaItemReadOnly> e)
        {
            RaiseChangedEvent();
        }


        private void RaiseChangedEvent()
        {
            // Copied to a local so an unsubscribe on another thread between the null test and the
            // call cannot cause a null call.
            var changed = Changed;
            if (changed != null)
            {
                changed(this, new EventArgs());
            }
        }

        protected IMediaItemLibrary MediaItemLibrary
        {
            get
            {
                return _library;
            }
        }
    }

    // for now don't actually add a lot of custom editing categories;  start here and then modularize
    //  later after the shape has at least appeared;  As was already noticed with the source, keeping
    //  everything home brew quickly takes up a good chunk of the development time;
    internal abstract class GroupedFilterCategoryWithEdit<TType> : GroupedFilterCategory<TType>, IGroupedFilterCategoryEdit<TType>
    {
        public GroupedFilterCategoryWithEdit(Guid categoryId, string categoryName, IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
        }

        /// <summary>
        /// Base defaults deny both add and remove; subclasses opt in by overriding CanAdd and
        /// CanRemove.
        /// </summary>
        public virtual bool CanRemove(TType groupByValue)
        {
            return false;
        }

        public virtual void Remove(TType groupByValue, IEnumerable<IMediaItemReadOnly> items)
        {
            // The base only enforces the check; an allowed remove does nothing until overridden.
            CheckCanRemove(groupByValue);
        }

        public virtual bool CanAdd()
        {
            return false;
        }

        public virtual void Add(TType groupByValue, IEnumerable<IMediaItemReadOnly> items)
        {
            CheckCanAdd();
        }

        // the generic way to handle an add, which basically is immediately converted to library
        //  adds with data paths.  However this server a as classication step when we use this
        //  highlevel behaviour we now know these items need to be classified to go into this grouping

        public void Add(TType groupByValue, IEnumerable<DirectoryInfo> directories, bool includeSubdirectories)
        {
            // Checked before any library work, so a disallowed add never starts the directory
            // scan.
            CheckCanAdd();

            // convert directories to items

            // Ya this looks ugly but since at this level, we're still doing concrete DirectoryInfo
            //  without building any data containers or collections of what we're trying to do
            //  it is fine for now until we get beyond creating source stubs and possibly defining a
            //  contract for this direct.  Plus atleast it works.
            var result = (this.MediaItemLibrary as IMediaItemLibraryAdvanced).AddDirectoriesAsync(directories, includeSubdirectories);

            // Under the auspices provided by this class in which we take a full directory listing to work with
            //  we'll need to convert and tie off this operation.
            this.Add(groupByValue, result.Items);
        }

        public void Add(TType groupByValue, IEnumerable<MediaLocationInfo> locations)
        {
            CheckCanAdd();
            // The cast yields null if the library does not implement IMediaItemLibraryAdvanced,
            // which then fails on the call.
            var result = (this.MediaItemLibrary as IMediaItemLibraryAdvanced).AddMediaLocationsAsync(locations);
            this.Add(groupByValue, result.Items);
        }

        public void AddPlaylists(TType groupByValue, IEnumerable<MediaLocationInfo> playlists)
        {
            CheckCanAdd();
            var result = (this.MediaItemLibrary as IMediaItemLibraryAdvanced).AddPlaylistsAsync(playlists);
            this.Add(groupByValue, result.Items);
        }

        protected void CheckCanAdd()
        {
            if (!CanAdd())
            {
                throw new InvalidOperationException("Add operation not allowed on this category");
            }
        }

        protected void CheckCanRemove(TType groupByValue)
        {
            if (!CanRemove(groupByValue))
            {
                throw new InvalidOperationException("Remove operation not allowed on this category");
            }
        }
    }
}
