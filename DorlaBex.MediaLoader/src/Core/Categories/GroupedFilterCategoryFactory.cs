/*
 * Maps a category's stored grouping field to the grouped category class that handles that field.
 * Each class gets the category's id, its name and the library.
 */
using System;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model.Defaults;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// Creates GroupedFilterCategory objects from the GroupField kept in the category's data.
    /// </summary>
    static class GroupedFilterCategoryFactory
    {
        public static ICategoryReadOnly Create(CategoryInfo categoryInfo, IMediaItemLibrary library)
        {
            // A Data value that is null or not a GroupField fails this test and throws. The
            // message names the category.
            if (!(categoryInfo.Data is GroupField))
            {
                throw new NotSupportedException("Grouped Filter Category not supported: " + categoryInfo.Category.Name);
            }

            Guid categoryId = categoryInfo.Category.CategoryId;
            string categoryName = categoryInfo.Category.Name;

            // Each listed value picks exactly one class; for example, GroupField.Year yields
            // GroupedByYearFilterCategory.
            switch ((GroupField)categoryInfo.Data)
            {
                case GroupField.AZArtist:
                    return new GroupedByArtistAZFilterCategory(categoryId, categoryName, library);
                case GroupField.AZTitle:
                    return new GroupedByTitleAZFilterCategory(categoryId, categoryName, library);
                case GroupField.AZAlbum:
                    return new GroupedByAlbumtAZFilterCategory(categoryId, categoryName, library);
                case GroupField.Artist:
                    return new GroupedByArtistFilterCategory(categoryId, categoryName, library);
                case GroupField.Title:
                    return new GroupedByTitleFilterCategory(categoryId, categoryName, library);
                case GroupField.Album:
                    return new GroupedByAlbumFilterCategory(categoryId, categoryName, library);
                case GroupField.Year:
                    return new GroupedByYearFilterCategory(categoryId, categoryName, library);
                case GroupField.Genre:
                    return new GroupedByGenreFilterCategory(categoryId, categoryName, library);
                case GroupField.Mood:
                    return new GroupedByMoodFilterCategory(categoryId, categoryName, library);
                case GroupField.MediaType:
                    return new GroupedByMediaTypeFilterCategory(categoryId, categoryName, library);
                case GroupField.BeatsPerMinute:
                    return new GroupedByBPMFilterCategory(categoryId, categoryName, library);
            }

            // Reached by a GroupField value that no case above handles; it throws the same
            // exception as non-GroupField data.
            throw new NotSupportedException("Grouped Filter Category not supported: " + categoryName);
        }
    }
}
