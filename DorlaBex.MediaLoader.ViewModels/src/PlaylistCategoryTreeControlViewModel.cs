/*
 * Exposes the playlist root of the category tree. Outside design mode, it resolves
 * ICategoryManager and throws the exception that ErrorGenerator.NullException returns, if any. It
 * then converts every root node to a view model and keeps the one that is a
 * PlaylistCategoryFolderRootViewModel. In design mode it wraps a design-time tree node instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalaSoft.MvvmLight;

using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class PlaylistCategoryTreeControlViewModel : ViewModelBase
    {
        public PlaylistCategoryFolderRootViewModel RootPlaylistFolder
        {
            get;
            private set;
        }

        public PlaylistCategoryTreeControlViewModel()
        {
            if (IsInDesignMode)
            {
                // Code runs in Blend --> create design time data.
                RootPlaylistFolder = new PlaylistCategoryFolderRootViewModel(new DesignTimeTypes.PlaylistCategoryFolderTreeNode(null));
            }
            else
            {
                // get data from mediator
                ICategoryManager categories = ViewModelContainer.Resolve<ICategoryManager>();

                Exception exc = ErrorGenerator.NullException(categories, "categoryManager");
                if (exc != null) throw exc;

                List<CategoryTreeNodeViewModel> roots = categories.CategoryTree.RootNodes.Select(x => ICategoryTreeNodeExtensions.AsViewModel(x, null)).ToList();
                // Single throws if there is no playlist root or more than one.
                this.RootPlaylistFolder = roots.Where(x => x is PlaylistCategoryFolderRootViewModel).Cast<PlaylistCategoryFolderRootViewModel>().Single();
            }
        }
    }
}
