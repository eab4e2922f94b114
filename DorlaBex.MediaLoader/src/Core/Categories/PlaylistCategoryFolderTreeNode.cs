/*
 * Represents a folder of playlists that creates playlists and subfolders through the category
 * manager and attaches each one under this node. Playlists become plain modifiable nodes with no
 * creation methods of their own. Subfolders are PlaylistCategoryFolderTreeNodeModifiable nodes,
 * which can create further levels.
 */
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    using System.Collections.Generic;


    internal class PlaylistCategoryFolderTreeNode : CategoryTreeNodeModifiable, IPlaylistCategoryFolderTreeNode
    {
        public PlaylistCategoryFolderTreeNode(ICategoryManagerAdvanced categoryManager,
                                                ICategoryReadOnly category, IEnumerable<CategoryTreeNode> children)
            : base(categoryManager, category, children)
        {
        }

        public ICategoryTreeNodeModifiable CreatePlaylist(string name)
        {
            var cat = CategoryManager.CreatePlaylist(name, Category);
            // If the manager returns null, nothing is attached and null is returned, so callers
            // must check the result.
            if (cat != null)
            {
                var ctmodifiable = new CategoryTreeNodeModifiable(CategoryManager, cat, Enumerable.Empty<CategoryTreeNode>()
                    );
                AddChild(ctmodifiable);
                return ctmodifiable;
            }
            return null;
        }
        public IPlaylistCategoryFolderTreeNodeModifiable CreateFolder(string name)
        {
            var cat = CategoryManager.CreateFolder(name, Category);
            if (cat != null)
            {
                // Every folder created below this one uses the modifiable folder class.
                var ctmodifiable = new PlaylistCategoryFolderTreeNodeModifiable(CategoryManager, cat, Enumerable.Empty<CategoryTreeNode>()
                    );
                AddChild(ctmodifiable);
                return ctmodifiable;
            }
            return null;
        }
    }
}
