/*
 * Implements the playlist folder node contract with fixed data: a root node with no parent, a
 * category built fresh on every read, and a child list set once at construction. Both create
 * methods throw NotImplementedException, so any attempt to add a playlist or folder through this
 * node fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels.DesignTimeTypes
{
    class PlaylistCategoryFolderTreeNode : IPlaylistCategoryFolderTreeNode
    {
        #region Implementation of IPlaylistCategoryFolderTreeNode

        public ICategoryTreeNodeModifiable CreatePlaylist(string name)
        {
            throw new NotImplementedException();
        }

        public IPlaylistCategoryFolderTreeNodeModifiable CreateFolder(string name)
        {
            throw new NotImplementedException();
        }
        

        /// <summary>
        /// Never null: the constructor substitutes an empty sequence for a null argument, so
        /// callers can enumerate without a null check.
        /// </summary>
        public IEnumerable<ICategoryTreeNode> Children { get; private set; }

        #endregion

        #region Implementation of ICategoryTreeNode

        public ICategoryTreeNode Parent
        {
            get { return null; }
        }

        #endregion

        #region Implementation of IEventBasedCategoryTreeNode

        public ICategoryReadOnly Category
        {
            // A new CategoryReadOnly is built on every get, so two reads return different
            // references with equal values.
            get { return new CategoryReadOnly("Playlists", CategoryType.PlaylistFolder, null, 1); }
        }

        public PlaylistCategoryFolderTreeNode(
            IEnumerable<ICategoryTreeNode> children
            )
        {
            if (children != null)
            {
                this.Children = children;
            }
            else
            {
                this.Children = Enumerable.Empty<ICategoryTreeNode>();
            }
        }

        /// <summary>
        /// Nothing in this class raises this event, because Children can only be set in the
        /// constructor.
        /// </summary>
        public event EventHandler<SetChangedEventArgs<ICategoryTreeNode>> ChildrenChanged;

        #endregion
    }

    
}
