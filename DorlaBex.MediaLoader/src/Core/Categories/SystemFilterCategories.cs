/*
 * System filter categories that build their media items on demand by querying the whole library.
 * They cover all items, items of one media type, items whose duration lies in a range, and items
 * added within a recent period. Each subclass supplies GenerateMediaItems, and the base runs it
 * again on every read of MediaItems, so results follow the library's current contents. The
 * all-items and media-type filters derive from SystemFilterCategoryWithEdit and allow adding; the
 * duration and recent filters derive from the plain base and are read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// Returns all media items
    /// </summary>
    [MediaItemDeletableCategory]
    internal class AllItemsSystemFilterCategory : SystemFilterCategoryWithEdit
    {
        public AllItemsSystemFilterCategory(Guid categoryId, string categoryName, IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems()
        {
            return this.MediaItemLibrary.RetrieveAll();
        }

        public override bool CanAdd()
        {
            return true;
        }

        /// <summary>
        /// Membership here comes from being in the library, so adding needs no change. The body
        /// only enumerates the incoming sequence, which runs any deferred query it wraps, and then
        /// discards the count.
        /// </summary>
        public override void Add(IEnumerable<IMediaItemReadOnly> mediaItems)
        {
            //There is no need to do anything. To add items to this category all that is necessary is to add 
            //    them to the MediaItemLibrary (or to some other system filter).
            mediaItems.Count();
        }
    }

    /// <summary>
    /// Returns media items of the specified media type
    /// </summary>
    internal class MediaTypeSystemFilterCategory : SystemFilterCategoryWithEdit
    {
        /// <summary>
        /// Only the type's id is kept; Add looks up the matching IMediaType instance from the
        /// editor at the time of the call.
        /// </summary>
        private readonly Guid _mediaTypeId;

        public MediaTypeSystemFilterCategory(Guid categoryId, string categoryName, IMediaItemLibrary library, IMediaType mediaType)
            : base(categoryId, categoryName, library)
        {
            _mediaTypeId = mediaType.MediaTypeId;
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems()
        {
            return MediaItemLibrary.RetrieveAll().Where(x => x.MediaType.MediaTypeId == _mediaTypeId);
        }

        public override bool CanAdd()
        {
            return true;
        }

        public override void Add(IEnumerable<IMediaItemReadOnly> mediaItems)
        {
            IMediaItemEditor mediaItemEditor = MediaItemLibrary.Edit(mediaItems.Select(x => x.MediaItemId));
            // If the editor's media types hold no entry with this id, the method throws before any
            // item is changed, so nothing is saved.
            IMediaType mediaType = mediaItemEditor.MediaTypeManager.MediaTypes.Where(x => x.MediaTypeId == _mediaTypeId).FirstOrDefault();
            if (mediaType == null)
            {
                throw new InvalidOperationException("MediaType not found on existing list of MediaTypes");
            }
            // Every item in the editor gets the same media type, and then a single Save commits
            // them all.
            foreach (var mediaItem in mediaItemEditor.MediaItems)
            {
                mediaItem.MediaType = mediaType;
            }
            mediaItemEditor.Save();
        }
    }

    /// <summary>
    /// Returns media which has a duration within the specified range
    /// </summary>
    internal class DurationRangeSystemFilterCategory : SystemFilterCategory
    {
        private readonly global::MediaLoader.Model.Defaults.DurationRange _durationRange;

        public DurationRangeSystemFilterCategory(Guid categoryId, string categoryName, IMediaItemLibrary library, global::MediaLoader.Model.Defaults.DurationRange durationRange)
            : base(categoryId, categoryName, library)
        {
            _durationRange = durationRange;
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems()
        {
            return MediaItemLibrary.RetrieveAll().Where(x => IsWithinDurationRange(x.Duration));
        }

        /// <summary>
        /// Null durations count as zero, and both bounds are inclusive: with a range of zero to two
        /// minutes, an item with no duration and one of exactly two minutes are both included.
        /// </summary>
        private bool IsWithinDurationRange(TimeSpan? duration)
        {
            if (duration == null)
            {
                //treat null as zero
                duration = new TimeSpan(0, 0, 0);
            }
            if (duration >= _durationRange.Start && duration <= _durationRange.End)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Returns media items that were added within the specified period
    /// </summary>
    internal class RecentlyAddedSystemFilterCategory : SystemFilterCategory
    {
        private readonly TimeSpan _period;

        public RecentlyAddedSystemFilterCategory(Guid categoryId, string categoryName, IMediaItemLibrary library, TimeSpan period)
            : base(categoryId, categoryName, library)
        {
            _period = period;
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems()
        {
            // The cutoff is the current UTC time minus the period, worked out once per query. An
            // item matches only if it was added strictly after the cutoff, so with a seven-day
            // period an item added exactly seven days ago is excluded.
            DateTime periodEnd = DateTime.UtcNow.Subtract(_period);
            return MediaItemLibrary.RetrieveAll().Where(x => x.DateAdded > periodEnd);
        }
    }
}
