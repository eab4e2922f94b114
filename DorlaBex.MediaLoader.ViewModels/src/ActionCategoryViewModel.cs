/*
 * Wraps a category tree node whose category has the Action type and passes media items on to that
 * category for processing. The constructor checks the node, the parent and the category type, then
 * keeps the node's category as an IActionCategory; Process delegates to it.
 */
using System;
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>an action category view model class</summary>
    public class ActionCategoryViewModel : CategoryTreeNodeViewModel
    {
        private IActionCategory actionCategory;

        public ActionCategoryViewModel(ICategoryTreeNode actionCategoryTreeNode, ActionCategoryFolderRootViewModel parent) :
            base(actionCategoryTreeNode, parent)
        {
            if (actionCategoryTreeNode == null)
            {
                throw new ArgumentNullException("actionCategoryTreeNode", "can not be null.");
            }

            if (parent == null)
            {
                throw new ArgumentNullException("parent", "can not be null.");
            }

            // Only nodes whose category reports CategoryType.Action get past this point; a folder
            // or any other category type is rejected.
            if (actionCategoryTreeNode.Category.CategoryType != CategoryType.Action)
            {
                throw new ArgumentOutOfRangeException("actionCategoryTreeNode", "Only a CategoryTreeNode with an Action CategoryType is supported");
            }

            // The as cast gives null when the Action-typed category does not implement
            // IActionCategory, and Process depends on this field being set.
            actionCategory = actionCategoryTreeNode.Category as IActionCategory;
        }

        public void Process(IEnumerable<IMediaItemReadOnly> mediaItems)
        {
            actionCategory.Process(mediaItems);
        }
    }
}
