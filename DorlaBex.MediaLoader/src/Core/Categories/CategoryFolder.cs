/*
 * Defines a category of type Folder that only passes its id, name and modifiable flag on to the
 * shared modifiable category base.
 */
using System;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;
using System.Linq.Expressions;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal class CategoryFolder : CategoryModifiableBase
    {
        public CategoryFolder(
            Guid categoryId,
            string categoryName,
            bool isModifiable)
            : base(categoryId, CategoryType.Folder, categoryName, isModifiable)
        {

        }
    }
}
