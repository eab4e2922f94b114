/*
 * Groups library media items by media type and lets items be moved into a group by reassigning
 * their type. Group values are the distinct media types found on current items, and each group
 * holds the items whose type is that same instance. Add opens an edit on the given items, resolves
 * the type by id, sets it on each item and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal sealed class GroupedByMediaTypeFilterCategory :
        GroupedFilterCategoryWithEdit<IMediaTypeReadOnly>
    {
        public GroupedByMediaTypeFilterCategory(
            Guid categoryId, 
            string categoryName, 
            IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {                        
        }

        protected override IEnumerable<IMediaTypeReadOnly> GenerateGroupByValues()
        {
            return MediaItemLibrary
                .RetrieveAll()
                .Select(x => x.MediaType)
                .Distinct();
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems(
            IMediaTypeReadOnly groupedValue)
        {
            return MediaItemLibrary
                .RetrieveAll()
                .Where(x => (object)x.MediaType==(object)groupedValue);
        }

        public override bool CanAdd()
        {
            return true;
        }

        public override void Add(
            IMediaTypeReadOnly groupByValue,
            IEnumerable<IMediaItemReadOnly> items)
        {
            var library = MediaItemLibrary.Edit(items.Select(x => x.MediaItemId));
            
            // The type is resolved by id from the edit's own type list, so the instance assigned
            // belongs to the edit rather than being the read-only value passed in.
            var mediaType = library.MediaTypeManager.MediaTypes
                    .Where(x => x.MediaTypeId == groupByValue.MediaTypeId)
                    .FirstOrDefault();
            if (mediaType == null)
            {
                throw new InvalidOperationException("MediaType not found" +
                    " on existing list of MediaTypes");
            }
            foreach (var item in library.MediaItems)
            {
                item.MediaType = mediaType;
            }
          
            library.Save();
        }
    }
}
