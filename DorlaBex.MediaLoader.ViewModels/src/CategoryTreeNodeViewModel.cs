/*
 * Wraps a category tree node as a bindable view-model, building one child view-model per child
 * node on construction and keeping that list in step with the node's ChildrenChanged adds and
 * removes. Add and remove work goes through the Dispatcher resolved from the dependency injection
 * container. Selecting or expanding an item walks up the parent chain, expanding every ancestor so
 * the item becomes visible. Cleanup detaches the event handler and drops the references this node
 * holds.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using DorlaBex.Callezo.DataStructureExtensions;
    using DorlaBex.MediaLoader.Contracts;
    using Unity;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using System.Windows.Threading;
    using System.Linq;

    public class CategoryTreeNodeViewModel : ViewModelBase
    {
        private ICategoryTreeNode wrappedItem;
        private bool isTreeItemSelected;
        private bool isTreeItemExpanded;
        private ObservableCollection<CategoryTreeNodeViewModel> subCategories;

        /// <summary>
        /// Null for a root item; the selection and expansion setters stop climbing when they reach
        /// it.
        /// </summary>
        private CategoryTreeNodeViewModel parent;

        internal CategoryTreeNodeViewModel(ICategoryTreeNode categoryTreeNode, CategoryTreeNodeViewModel parent)
        {
            this.wrappedItem = categoryTreeNode;
            this.parent = parent;
            // Each child node is turned into a view-model with this instance as its parent, before
            // the ChildrenChanged subscription below is made.
            this.subCategories = new ObservableCollection<CategoryTreeNodeViewModel>(categoryTreeNode.Children.Select(x => x.AsViewModel(this)).ToList());
            categoryTreeNode.ChildrenChanged += TreeNodeChildrenChangedEventHandler;

            this.SelectTreeItemCommand = new RelayCommand(SelectTreeItemOperation);
        }

        private void SelectTreeItemOperation()
        {
            // This check only skips a redundant set; the IsTreeItemSelected setter also expands
            // the parent, which in turn expands its own ancestors.
            if (parent != null && !parent.IsTreeItemExpanded)
            {
                parent.IsTreeItemExpanded = true;
            }

            this.IsTreeItemSelected = true;
        }

        private void TreeNodeChildrenChangedEventHandler(object sender, SetChangedEventArgs<ICategoryTreeNode> e)
        {
            if (e.Action == SetChangedAction.Add)
            {
                var dispatcher = DependencyInjectionContainer.GetContainer().Resolve<Dispatcher>();
                // Adds run inline when already on the UI thread, otherwise they are queued, so
                // ObservableCollection changes reach bound controls from the thread that owns
                // them.
                if (dispatcher.CheckAccess()) AddChildren(e.ChangedItems);
                else dispatcher.BeginInvoke(new Action<System.Collections.Generic.IEnumerable<ICategoryTreeNode>>(AddChildren), e.ChangedItems);
            }
            else if (e.Action == SetChangedAction.Remove)
            {
                // The Select is deferred, so the CategoryId lookup runs only when RemoveChildren
                // enumerates it, possibly later on the UI thread; a removed node with no matching
                // view-model yields null.
                var children = e.ChangedItems.Select(x => this.Subcategories.Where(y => x.Category.CategoryId == y.CategoryId).FirstOrDefault());
                var dispatcher = DependencyInjectionContainer.GetContainer().Resolve<Dispatcher>();

                if (dispatcher.CheckAccess()) RemoveChildren(children);
                else dispatcher.BeginInvoke(new Action<System.Collections.Generic.IEnumerable<CategoryTreeNodeViewModel>>(RemoveChildren), children);
            }
        }

        private void RemoveChildren(System.Collections.Generic.IEnumerable<CategoryTreeNodeViewModel> children)
        {
            this.Subcategories.RemoveRange(children);
        }

        private void AddChildren(System.Collections.Generic.IEnumerable<ICategoryTreeNode> children)
        {
            foreach (var child in children)
            {
                // Membership is judged by CategoryId alone, so a second node for an already shown
                // category is ignored.
                if (this.Subcategories.Where(x => x.CategoryId == child.Category.CategoryId).Count() == 0)
                {
                    //make sure we don't have the same category in the list twice.
                    this.Subcategories.Add(child.AsViewModel(this));
                }
            }
        }

        public System.Guid CategoryId
        {
            get
            {
                return this.wrappedItem.Category.CategoryId;
            }
        }

        public bool IsTreeItemSelected
        {
            get
            {
                return isTreeItemSelected;
            }
            set
            {
                // The parent is expanded before the field changes, and because the parent's setter
                // recurses, selecting a node three levels down expands both ancestors above it.
                if (value && this.parent != null)
                {
                    //isTree item is being selected
                    parent.IsTreeItemExpanded = true;
                }
                isTreeItemSelected = value;
                RaisePropertyChanged("IsTreeItemSelected");
            }
        }

        public bool IsTreeItemExpanded
        {
            get
            {
                return isTreeItemExpanded;
            }
            set
            {
                // PropertyChanged is raised and the climb to the root repeats on every call, even
                // when nothing changes; collapsing never touches the parent.
                isTreeItemExpanded = value;
                RaisePropertyChanged("IsTreeItemExpanded");

                if (value && this.parent != null)
                {
                    //tree item is being expanded.  make sure all parents are expanded as well
                    parent.IsTreeItemExpanded = true;
                }
            }
        }

        public ObservableCollection<CategoryTreeNodeViewModel> Subcategories
        {
            get
            {
                return subCategories;
            }
        }

        public string Name
        {
            get
            {
                return this.wrappedItem.Category.Name;
            }
        }

        public bool IsModifiable
        {
            get
            {
                return this.wrappedItem.Category.IsModifiable;
            }
        }

        public RelayCommand SelectTreeItemCommand { get; private set; }

        /// <summary>
        /// Only this node's handler and references are released; afterwards Subcategories returns
        /// null.
        /// </summary>
        public override void Cleanup()
        {
            if (this.wrappedItem != null)
            {
                this.wrappedItem.ChildrenChanged -= TreeNodeChildrenChangedEventHandler;
                this.wrappedItem = null;
            }
            this.parent = null;
            this.subCategories = null;
        }
    }
}
