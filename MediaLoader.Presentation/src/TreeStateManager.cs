namespace DorlaBex.MediaLoader.Presentation
{
    using System.Collections.Generic;
    using DorlaBex.MediaLoader.ViewModels;

    /// <summary>
    /// Saves and restores which categories of the tree are selected, keyed by category id, so the
    /// tree comes back as the user left it.
    /// </summary>
    internal static class TreeStateManager
    {
        /// <summary>
        /// Records every node of the tree, at any depth, with its selection state.
        /// </summary>
        public static CategorySettingsSerializableDictionary SaveTreeState(CategoryTreeViewModel categoryTreeViewModel)
        {
            var treeState = new CategorySettingsSerializableDictionary();
            foreach (CategoryTreeNodeViewModel node in AllNodes(categoryTreeViewModel))
            {
                treeState[node.CategoryId] = node.IsTreeItemSelected;
            }

            return treeState;
        }

        /// <summary>
        /// Selects the nodes saved as selected; selecting a node also expands its parents. Nodes
        /// that were not saved, such as categories added since, keep their state.
        /// </summary>
        public static void RestoreTreeState(CategorySettingsSerializableDictionary treeState, CategoryTreeViewModel categoryTreeViewModel)
        {
            foreach (CategoryTreeNodeViewModel node in AllNodes(categoryTreeViewModel))
            {
                bool isSelected;
                if (treeState.TryGetValue(node.CategoryId, out isSelected) && isSelected)
                {
                    node.IsTreeItemSelected = true;
                }
            }
        }

        private static IEnumerable<CategoryTreeNodeViewModel> AllNodes(CategoryTreeViewModel categoryTreeViewModel)
        {
            var pending = new Stack<CategoryTreeNodeViewModel>();
            foreach (CategoryTreeNodeViewModel root in categoryTreeViewModel.AllNodes)
            {
                pending.Push(root);
            }

            while (pending.Count > 0)
            {
                CategoryTreeNodeViewModel node = pending.Pop();
                yield return node;
                foreach (CategoryTreeNodeViewModel child in node.Subcategories)
                {
                    pending.Push(child);
                }
            }
        }
    }
}
