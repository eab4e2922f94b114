/*
 * Category tree node contracts, layered by capability: the base node links to its parent, its
 * children and its category, and raises ChildrenChanged when the child set changes. Further
 * interfaces add a media item listing, or renaming and deletion, or both.
 */
using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ICategoryTreeNode
    {
        ICategoryTreeNode Parent { get; }
        IEnumerable<ICategoryTreeNode> Children { get; }
        ICategoryReadOnly Category { get; }

        event EventHandler<SetChangedEventArgs<ICategoryTreeNode>> ChildrenChanged;
    }

    public interface ICategoryTreeNodeWithMediaItems : ICategoryTreeNode
    {
        /// <summary>
        /// The list of items in this category
        /// </summary>
        IEnumerable<IMediaItemReadOnly> MediaItems { get; }
    }

    public interface ICategoryTreeNodeModifiable : ICategoryTreeNode
    {
        /// <summary>
        /// CanRename lets a caller test a proposed name before calling Rename.
        /// </summary>
        bool CanRename(string newName);
        void Rename(string newName);
        void Delete();
    }

    /// <summary>
    /// Derives only from the modifiable branch, so it declares its own MediaItems rather than
    /// inheriting the one on ICategoryTreeNodeWithMediaItems.
    /// </summary>
    public interface ICategoryTreeNodeModifiableWithMediaItems : ICategoryTreeNodeModifiable
    {
        /// <summary>
        /// The list of items in this category
        /// </summary>
        IEnumerable<IMediaItemReadOnly> MediaItems { get; }
    }
}
