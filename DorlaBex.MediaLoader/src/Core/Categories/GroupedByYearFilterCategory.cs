/*
 * Groups library items by year, with 0 standing for items that have no year set. The value list is
 * 0 followed by each distinct positive year in ascending order. GenerateMediaItems picks the items
 * for one value, and UpdateField writes a value back, turning 0 into null.
 */
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal sealed class GroupedByYearFilterCategory : GroupedFilterCategorySimpleTypeBase<int>
    {
        public
            GroupedByYearFilterCategory
            (System.Guid categoryId, string categoryName, IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
        }

        protected override IEnumerable<int> GenerateGroupByValues()
        {
            var result = new List<int>();

            result.Add(0);

            // Null years become 0, and every value not above 0 is dropped because slot 0 covers
            // missing years; for example null, 2005, 1999, 2005 give 0, 1999, 2005.
            var sortedYearCollection = from y in (
                                           from x in MediaItemLibrary.RetrieveAll().Select(
                                               x =>
                                                   x.Year == null ? 0 : x.Year.GetValueOrDefault()
                                                            )
                                           where x > 0
                                           select x
                                                  ).Distinct()
                                       orderby y
                                       select y;

            result.AddRange(sortedYearCollection);

            return result;
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems(int groupedValue)
        {
            // HasValue keeps a missing year, which GetValueOrDefault reads as 0, out of any
            // non-zero group; group 0 takes both a null and a stored 0.
            return from x in MediaItemLibrary.RetrieveAll()
                   where (!x.Year.HasValue && groupedValue == 0) || (x.Year.GetValueOrDefault() == groupedValue &&
                                                                     x.Year.HasValue
                                                                        )
                   select x;
        }

        protected override void UpdateField(int groupByValue, IMediaItem item)
        {
            // 0 is never stored as a year; it clears the field.
            if (groupByValue == 0)
            {
                item.Year = null;
            }
            else
            {
                item.Year = groupByValue;
            }
        }
    }
}
