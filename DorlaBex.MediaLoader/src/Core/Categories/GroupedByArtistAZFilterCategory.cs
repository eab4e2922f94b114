/*
 * Sorts library items into the alphabetical groups from GroupedByFilterCategoryHelper.GenerateAZ
 * by Artist, answering each group value the base class passes to GenerateMediaItems with a lazy
 * filter over the library.
 */
namespace DorlaBex.MediaLoader.Core.Categories
{
    using System;
    using DorlaBex.MediaLoader.Contracts;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class GroupedByArtistAZFilterCategory : GroupedFilterCategory<string>
    {
        public GroupedByArtistAZFilterCategory(Guid categoryId, string categoryName, IMediaItemLibrary library) : base(categoryId, categoryName, library)
        {
        }

        protected override IEnumerable<string> GenerateGroupByValues()
        {
            return GroupedByFilterCategoryHelper.GenerateAZ();
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems(string groupedValue)
        {
            // The empty, other and numeric markers are tested first, in that order, so they never
            // fall through to the letter prefix match below.
            if (GroupedByFilterCategoryHelper.IsEmptyMarker(groupedValue))
            {
                return this.MediaItemLibrary.RetrieveAll().Where(x => string.IsNullOrEmpty(x.Artist));
            }

            if (GroupedByFilterCategoryHelper.IsOtherMarker(groupedValue))
            {
                return this.MediaItemLibrary.RetrieveAll().Where(x => GroupedByFilterCategoryHelper.CheckOther(x.Artist));
            }

            if (GroupedByFilterCategoryHelper.IsNumericMarker(groupedValue))
            {
                return this.MediaItemLibrary.RetrieveAll().Where(x => GroupedByFilterCategoryHelper.CheckNumeric(x.Artist));
            }

            // Artists that are null or "" are excluded before StartsWith; the ordinal,
            // case-insensitive prefix test puts "abba" and "Air" both in group "A".
            return this.MediaItemLibrary.RetrieveAll().Where(x => !string.IsNullOrEmpty(x.Artist) && x.Artist.StartsWith(groupedValue, StringComparison.OrdinalIgnoreCase));
        }
    }
}
