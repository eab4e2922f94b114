using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    /// <summary>
    /// Grouped category over a single field of simple type: adding items to a group writes the
    /// group value into that field of each item.
    /// </summary>
    internal abstract class GroupedFilterCategorySimpleTypeBase<TType> : GroupedFilterCategoryWithEdit<TType>
    {
        protected GroupedFilterCategorySimpleTypeBase(Guid categoryId, string categoryName, IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
        }

        /// <summary>
        /// Writes the group value into the item's field.
        /// </summary>
        protected abstract void UpdateField(TType groupByValue, IMediaItem item);

        public override bool CanAdd()
        {
            return true;
        }

        public override void Add(TType groupByValue, IEnumerable<IMediaItemReadOnly> items)
        {
            CheckCanAdd();

            // All items are changed in one editor and kept with a single Save.
            IMediaItemEditor editor = MediaItemLibrary.Edit(items.Select(x => x.MediaItemId));
            foreach (IMediaItem item in editor.MediaItems)
            {
                UpdateField(groupByValue, item);
            }
            editor.Save();
        }
    }
}
