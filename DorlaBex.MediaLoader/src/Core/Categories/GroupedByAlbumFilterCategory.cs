/*
 * Groups library items by album text. The value list is the empty string followed by each distinct
 * non-empty album. A group's items are found by comparing albums without regard to case, and
 * UpdateField writes a chosen group value back into an item's album. The leading empty string
 * stands for items that have no album, so both the listing and the matching treat it, and anything
 * IsEmptyMarker accepts, as that group.
 */
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal sealed class GroupedByAlbumFilterCategory : GroupedFilterCategorySimpleTypeBase<string>
    {
        public
            GroupedByAlbumFilterCategory
            (System.Guid categoryId, string categoryName, IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
        }

        protected override IEnumerable<string> GenerateGroupByValues()
        {
            var result = new List<string>();

            // Slot 0 is the no-album group, so it is added before and outside the sorted part.
            result.Add(string.Empty);

            // Example: albums "B", null, "A", "B" give "", "A", "B". Distinct compares ordinally,
            // so "abc" and "ABC" are both listed, yet either group returns both items below.
            var sortedData = from z in (
                                 from y in MediaItemLibrary.RetrieveAll().Select(
                                     x =>
                                         x.Album
                                                  )
                                 where !string.IsNullOrEmpty(y
                                     )
                                 select y
                                        ).Distinct()
                             orderby z
                             select z;

            result.AddRange(sortedData);

            return result;
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems(string groupedValue)
        {
            // Null and the empty string select items whose album is null or empty.
            if (string.IsNullOrEmpty(groupedValue) || GroupedByFilterCategoryHelper.IsEmptyMarker(groupedValue))
            {
                return from x in MediaItemLibrary.RetrieveAll()
                       where string.IsNullOrEmpty(x.Album)
                       select x;
            }

            return from x in MediaItemLibrary.RetrieveAll()
                   where string.Equals(
                       x.Album, groupedValue, System.StringComparison.InvariantCultureIgnoreCase
                       )
                   select x;
        }

        protected override void UpdateField(string groupByValue, IMediaItem item)
        {
            // A marker value clears the album to the empty string instead of storing the marker
            // text.
            if (GroupedByFilterCategoryHelper.IsEmptyMarker(groupByValue))
            {
                item.Album = string.Empty;
            }
            else
            {
                item.Album = groupByValue;
            }
        }
    }
}
