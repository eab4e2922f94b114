/*
 * Sorts library items into the alphabetical groups from GroupedByFilterCategoryHelper.GenerateAZ
 * by Title; for each group value, GenerateMediaItems returns a filter over the whole library.
 */
namespace DorlaBex.MediaLoader.Core.Categories
{
    using System;
    using DorlaBex.MediaLoader.Contracts;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class GroupedByTitleAZFilterCategory : GroupedFilterCategory<string>
    {
        public GroupedByTitleAZFilterCategory(Guid categoryId, string categoryName, IMediaItemLibrary library) : base(categoryId, categoryName, library)
        {
        }

        protected override IEnumerable<string> GenerateGroupByValues()
        {
            return GroupedByFilterCategoryHelper.GenerateAZ();
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems(string groupedValue)
        {
            // Marker values must be handled before the final branch, which would otherwise treat
            // them as an ordinary title prefix.
            if (GroupedByFilterCategoryHelper.IsEmptyMarker(groupedValue))
            {
                return this.MediaItemLibrary.RetrieveAll().Where(x => string.IsNullOrEmpty(x.Title));
            }

            if (GroupedByFilterCategoryHelper.IsOtherMarker(groupedValue))
            {
                return this.MediaItemLibrary.RetrieveAll().Where(x => GroupedByFilterCategoryHelper.CheckOther(x.Title));
            }

            if (GroupedByFilterCategoryHelper.IsNumericMarker(groupedValue))
            {
                return this.MediaItemLibrary.RetrieveAll().Where(x => GroupedByFilterCategoryHelper.CheckNumeric(x.Title));
            }

            // The null/empty guard keeps StartsWith off null titles; with OrdinalIgnoreCase, group
            // "t" takes "Time" and "toast". Where is deferred, so filtering happens on
            // enumeration.
            return this.MediaItemLibrary.RetrieveAll().Where(x => !string.IsNullOrEmpty(x.Title) && x.Title.StartsWith(groupedValue, StringComparison.OrdinalIgnoreCase));
        }
    }
}
