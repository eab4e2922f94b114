/*
 * A category tree view model for a modifiable custom filter node that can create child filters.
 * Adding a filter asks the underlying node to create one with a default name and wraps it as a
 * view model whose parent is this one. The new view model is then selected, opened for editing and
 * appended to Subcategories.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System.Windows;
    using GalaSoft.MvvmLight.Command;
    using Contracts;

    public sealed class CustomFilterCategoryViewModel : CategoryWithMediaItemsModifiableViewModel
    {
        private const string DEFAULT_NEW_FILTER_NAME = "New Filter";
        private ICustomFilterCategoryTreeNodeModifiable categoryTreeNode;

        public CustomFilterCategoryViewModel(ICustomFilterCategoryTreeNodeModifiable categoryTreeNode, CategoryTreeNodeViewModel parent) :
            base(categoryTreeNode, parent)
        {
            this.categoryTreeNode = categoryTreeNode;

            this.AddCustomFilterCategoryCommand = new RelayCommand(AddCustomFilterCategoryOperation);
            // Configuring a filter is enabled only while the category reports IsModifiable.
            this.ConfigureFilterCommand = new RelayCommand(ConfigureFilterOperation, IsNotReadOnly);
        }

        public RelayCommand AddCustomFilterCategoryCommand { get; private set; }
        public RelayCommand ConfigureFilterCommand { get; private set; }

        private void AddCustomFilterCategoryOperation()
        {
            ICustomFilterCategoryTreeNodeModifiable createdCustomFilter = categoryTreeNode.CreateCustomFilter(DEFAULT_NEW_FILTER_NAME);
            // The cast requires AsViewModel to return a CategoryWithMediaItemsModifiableViewModel;
            // any other type throws InvalidCastException before anything is added.
            CategoryWithMediaItemsModifiableViewModel createdFilterViewModel = (CategoryWithMediaItemsModifiableViewModel)createdCustomFilter.AsViewModel(this);

            createdFilterViewModel.IsTreeItemSelected = true;
            // The filter is selected and put into edit mode before it is appended, so it appears
            // ready for renaming.
            createdFilterViewModel.IsInEditMode = true;

            this.Subcategories.Add(createdFilterViewModel);
        }

        private void ConfigureFilterOperation()
        {
            MessageBox.Show("Not available yet.");
        }

        private bool IsNotReadOnly()
        {
            return this.IsModifiable;
        }
    }
}
