/*
 * Code-behind for the category tree. On load it restores saved tree state from the application
 * settings, then falls back to selecting the All Media filter node or the first node. When the
 * dispatcher begins shutting down, it writes the current tree state back into the same settings
 * property. Selection changes are pushed into the CategoryTreeViewModel data context. A right
 * mouse press focuses the item under the pointer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DorlaBex.MediaLoader.ViewModels;

namespace DorlaBex.MediaLoader.Presentation
{
    public partial class CategoriesTree : UserControl
    {
        /// <summary>
        /// The cast throws if the selected item is not a CategoryTreeNodeViewModel, and yields null
        /// when nothing is selected.
        /// </summary>
        internal CategoryTreeNodeViewModel SelectedCategory
        {
            get
            {
                return (CategoryTreeNodeViewModel)categoriesTreeView.SelectedItem;
            }
        }

        public CategoriesTree()
            : base()
        {
            InitializeComponent();
            // This subscription is the only path by which tree state gets saved.
            Dispatcher.ShutdownStarted += new EventHandler(DispatcherShutdownStartedEventHandler);
        }

        private void PreviewMouseRightButtonDownEventHandler(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked visual to its enclosing TreeViewItem. A press on empty
            // space finds none, so the event stays unhandled.
            var treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                // Marking the preview event handled stops the press from going further once the
                // item has focus.
                e.Handled = true;
            }
        }

        private void CategoriesTreeViewLoadedEventHandler(object sender, RoutedEventArgs e)
        {
            // State is restored first, so a restored selection suppresses the fallback below.
            LoadUserSettings();

            // select the system "All Media" filter item, if no "select item" was set/loaded, and the tree is not empty
            var treeView = e.Source as TreeView;
            if (treeView != null && treeView.SelectedItem == null && treeView.HasItems)
            {
                // try to find the system "All Media" filter item
                var allMediaSystemItem = treeView.Items.Cast<CategoryTreeNodeViewModel>().Where((treeNode) => treeNode is AllMediaSystemFilterCategoryViewModel).FirstOrDefault();
                // ContainerFromItem or ContainerFromIndex returns null if containers are not
                // generated yet, and then nothing is selected.
                var treeViewItem = allMediaSystemItem != null ? treeView.ItemContainerGenerator.ContainerFromItem(allMediaSystemItem) as TreeViewItem : treeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                if (treeViewItem != null)
                {
                    treeViewItem.IsSelected = true;
                }
            }
        }

        private void DispatcherShutdownStartedEventHandler(object sender, EventArgs e)
        {
            SaveUserSettings();
        }

        private void SaveUserSettings()
        {
            var categoryTreeViewModel = this.DataContext as CategoryTreeViewModel;
            if (categoryTreeViewModel != null)
            {
                Presentation.Properties.Settings.Default.CategoryTreeItemsSettings = TreeStateManager.SaveTreeState(categoryTreeViewModel);
            }
        }

        private void LoadUserSettings()
        {
            // With no saved state, restoring is skipped.
            if (Presentation.Properties.Settings.Default.CategoryTreeItemsSettings == null)
            {
                return;
            }

            var categoryTreeViewModel = this.DataContext as CategoryTreeViewModel;
            if (categoryTreeViewModel != null)
            {
                TreeStateManager.RestoreTreeState(Presentation.Properties.Settings.Default.CategoryTreeItemsSettings, categoryTreeViewModel);
            }
        }

        /// <summary>
        /// Matches the exact type T only, not subclasses. Returns null if no ancestor matches.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        private void CategoriesTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var categoryTreeViewModel = this.DataContext as CategoryTreeViewModel;
            // A new value that is not a node sets the selection to null.
            categoryTreeViewModel.SelectedCategory = e.NewValue as CategoryTreeNodeViewModel;
        }
    }
}
