/*
 * Builds the concrete system filter category for a stored category record, choosing the subclass
 * by the runtime type of its Data value and passing on the record's id and name and the shared
 * library.
 */
using System;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model.Defaults;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// Creates SystemFilterCategory objects
    /// </summary>
    static class SystemFilterCategoryFactory
    {
        /// <summary>
        /// Create
        /// </summary>
        /// <returns></returns>
        public static ICategoryReadOnly Create(CategoryInfo categoryInfo, IMediaItemLibrary library)
        {
            //Use the data not the category type
            if (categoryInfo.Data == null)
            {
                // No data means the all-items filter; because this check runs first, null never
                // reaches the type tests below.
                return new AllItemsSystemFilterCategory(categoryInfo.Category.CategoryId, categoryInfo.Category.Name, library);
            }

            if (categoryInfo.Data is IMediaType)
            {
                return new MediaTypeSystemFilterCategory(categoryInfo.Category.CategoryId, categoryInfo.Category.Name, library, (IMediaType)categoryInfo.Data);
            }
            if (categoryInfo.Data is TimeSpan)
            {
                TimeSpan timespan = (TimeSpan)categoryInfo.Data;
                return new RecentlyAddedSystemFilterCategory(categoryInfo.Category.CategoryId, categoryInfo.Category.Name, library, timespan);
            }
            if (categoryInfo.Data is DurationRange)
            {
                return new DurationRangeSystemFilterCategory(categoryInfo.Category.CategoryId, categoryInfo.Category.Name, library, (DurationRange)categoryInfo.Data);
            }

            // Data of any other type is rejected, and the category's name is put in the message.
            throw new NotSupportedException("System Filter Category not supported: " + categoryInfo.Category.Name);
        }
    }
}
