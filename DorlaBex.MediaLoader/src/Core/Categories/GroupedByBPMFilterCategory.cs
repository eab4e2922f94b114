/*
 * Groups library items by beats per minute, with 0 standing for items that have no tempo set. The
 * value list is 0 followed by each distinct positive tempo. GenerateMediaItems picks the items for
 * one value, and UpdateField writes a value back, turning 0 into null.
 */
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal sealed class GroupedByBPMFilterCategory : GroupedFilterCategorySimpleTypeBase<int>
    {
        public
            GroupedByBPMFilterCategory
            (System.Guid categoryId, string categoryName, IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
        }

        protected override IEnumerable<int> GenerateGroupByValues()
        {
            var result = new List<int>();

            result.Add(0);

            // Null tempos map to 0 and are dropped along with other non-positive ones, since slot
            // 0 already covers them; for example null, 120, 90, 120 give 0, 120, 90.
            result.AddRange((from x in MediaItemLibrary.RetrieveAll().Select(
                        x =>
                            x.BeatsPerMinute == null ? 0 : x.BeatsPerMinute.GetValueOrDefault()
                                            )
                            where x > 0
                            select x
                                     ).Distinct()
                                     );

            return result;
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems(int groupedValue)
        {
            // Group 0 matches both a null tempo and a stored 0; any other value needs an equal
            // stored tempo.
            return from x in MediaItemLibrary.RetrieveAll()
                   where (!x.BeatsPerMinute.HasValue && groupedValue == 0) ||
                         (x.BeatsPerMinute.GetValueOrDefault() == groupedValue &&
                          x.BeatsPerMinute.HasValue
                             )
                   select x;
        }

        protected override void UpdateField(int groupByValue, IMediaItem item)
        {
            // 0 is never stored as a tempo; it clears the field.
            if (groupByValue == 0)
            {
                item.BeatsPerMinute = null;
            }
            else
            {
                item.BeatsPerMinute = groupByValue;
            }
        }
    }
}
