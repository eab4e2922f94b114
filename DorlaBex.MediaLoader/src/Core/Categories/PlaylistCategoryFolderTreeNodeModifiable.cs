/*
 * Represents a nested playlist folder that its base class lets be renamed or deleted. It creates
 * playlists and subfolders the same way the top-level folder node does. Each subfolder is another
 * instance of this class, so folders can nest to any depth. Every new node is attached through
 * AddChild, which sets its parent and raises ChildrenChanged.
 */
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    using System.Collections.Generic;


    internal class PlaylistCategoryFolderTreeNodeModifiable : CategoryTreeNodeModifiable, IPlaylistCategoryFolderTreeNodeModifiable
    {
        public PlaylistCategoryFolderTreeNodeModifiable(ICategoryManagerAdvanced categoryManager,
                                                ICategoryReadOnly category, IEnumerable<CategoryTreeNode> children)
            : base(categoryManager, category, children)
        {
        }

        public ICategoryTreeNodeModifiable CreatePlaylist(string name)
        {
            var cat = CategoryManager.CreatePlaylist(name, Category);
            // A null category from the manager leaves the children unchanged and makes the method
            // return null.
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
                var ctmodifiable = new PlaylistCategoryFolderTreeNodeModifiable(CategoryManager, cat, Enumerable.Empty<CategoryTreeNode>()
                    );
                AddChild(ctmodifiable);
                return ctmodifiable;
            }
            return null;
        }
    }
}
