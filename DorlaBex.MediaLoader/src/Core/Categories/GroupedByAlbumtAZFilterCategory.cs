/*
 * Sorts library items into the alphabetical groups from GroupedByFilterCategoryHelper.GenerateAZ
 * by their Album value; the base class supplies group values and asks GenerateMediaItems for each
 * group's items.
 */
namespace DorlaBex.MediaLoader.Core.Categories
{
    using System;
    using DorlaBex.MediaLoader.Contracts;
    using System.Collections.Generic;
    using System.Linq;

    internal sealed class GroupedByAlbumtAZFilterCategory : GroupedFilterCategory<string>
    {
        public GroupedByAlbumtAZFilterCategory(Guid categoryId, string categoryName, IMediaItemLibrary library) : base(categoryId, categoryName, library)
        {
        }

        protected override IEnumerable<string> GenerateGroupByValues()
        {
            return GroupedByFilterCategoryHelper.GenerateAZ();
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems(string groupedValue)
        {
            // Markers are checked before the prefix match, so no marker value reaches StartsWith
            // as if it were a letter; this group takes null or "" albums.
            if (GroupedByFilterCategoryHelper.IsEmptyMarker(groupedValue))
            {
                return this.MediaItemLibrary.RetrieveAll().Where(x => string.IsNullOrEmpty(x.Album));
            }

            if (GroupedByFilterCategoryHelper.IsOtherMarker(groupedValue))
            {
                return this.MediaItemLibrary.RetrieveAll().Where(x => GroupedByFilterCategoryHelper.CheckOther(x.Album));
            }

            if (GroupedByFilterCategoryHelper.IsNumericMarker(groupedValue))
            {
                return this.MediaItemLibrary.RetrieveAll().Where(x => GroupedByFilterCategoryHelper.CheckNumeric(x.Album));
            }

            // Null or empty albums are skipped so StartsWith never sees null; matching is ordinal
            // and case-insensitive, so group "b" takes "Blue Train" and "bossa".
            return this.MediaItemLibrary.RetrieveAll().Where(x => !string.IsNullOrEmpty(x.Album) && x.Album.StartsWith(groupedValue, StringComparison.OrdinalIgnoreCase));
        }
    }
}
