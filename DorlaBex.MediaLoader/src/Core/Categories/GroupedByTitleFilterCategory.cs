/*
 * Groups library items by title text. The value list is the empty string followed by each distinct
 * non-empty title. A group's items are found by comparing titles without regard to case, and
 * UpdateField writes a chosen group value back into an item's title. The leading empty string
 * stands for items that have no title, so both the listing and the matching treat it, and anything
 * IsEmptyMarker accepts, as that group.
 */
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal sealed class GroupedByTitleFilterCategory : GroupedFilterCategorySimpleTypeBase<string>
    {
        public
            GroupedByTitleFilterCategory
            (System.Guid categoryId, string categoryName, IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
        }

        protected override IEnumerable<string> GenerateGroupByValues()
        {
            var result = new List<string>();

            // Slot 0 is the no-title group, so it is added before and outside the sorted part.
            result.Add(string.Empty);

            // Example: titles "B", null, "A", "B" give "", "A", "B". Distinct compares ordinally,
            // so "abc" and "ABC" are both listed, yet either group returns both items below.
            var sortedData = from z in (
                                 from y in MediaItemLibrary.RetrieveAll().Select(
                                     x =>
                                         x.Title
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
            // Null and the empty string select items whose title is null or empty.
            if (string.IsNullOrEmpty(groupedValue) || GroupedByFilterCategoryHelper.IsEmptyMarker(groupedValue))
            {
                return from x in MediaItemLibrary.RetrieveAll()
                       where string.IsNullOrEmpty(x.Title)
                       select x;
            }

            return from x in MediaItemLibrary.RetrieveAll()
                   where string.Equals(
                       x.Title, groupedValue, System.StringComparison.InvariantCultureIgnoreCase
                       )
                   select x;
        }

        protected override void UpdateField(string groupByValue, IMediaItem item)
        {
            // A marker value clears the title to the empty string instead of storing the marker
            // text.
            if (GroupedByFilterCategoryHelper.IsEmptyMarker(groupByValue))
            {
                item.Title = string.Empty;
            }
            else
            {
                item.Title = groupByValue;
            }
        }
    }
}
