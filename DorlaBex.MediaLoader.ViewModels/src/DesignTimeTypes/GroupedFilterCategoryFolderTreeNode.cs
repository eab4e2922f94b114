using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels.DesignTimeTypes
{
    /// <summary>A design type node for a grouped filter category folder</summary>
    internal class GroupedFilterCategoryFolderTreeNode : ICategoryTreeNode
    {
        /// <summary>Gets the root node of a category tree.</summary>
        /// <value>The root node of a category tree.</value>
        public ICategoryTreeNode Parent
        {
            get { return null; }
        }
        /// <summary>Gets the children nodes of this node of a category tree.</summary>
        /// <value>The children nodes of this node of a category tree.</value>
        public IEnumerable<ICategoryTreeNode> Children
        {
            get { return Enumerable.Empty<ICategoryTreeNode>(); }
        }
        /// <summary>Gets a category reference or null if this perticular ICategoryTreeNode is not a category only a category tree folder</summary>
        /// <value>Gets a category reference or null if this perticular ICategoryTreeNode is not a category only a category tree folder.</value>
        public ICategoryReadOnly Category
        {
            // A new read-only category is built on each get, so two reads never return the same
            // instance.
            get { return new global::MediaLoader.Model.CategoryReadOnly("Grouped Filters", CategoryType.GroupedFilter, null, 1L); }
        }
        /// <summary>Occurs when children set changes.</summary>
        public event EventHandler<SetChangedEventArgs<ICategoryTreeNode>> ChildrenChanged;
    }
}
