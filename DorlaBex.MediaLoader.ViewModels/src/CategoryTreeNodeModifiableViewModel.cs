/*
 * Wraps a category tree node that can be changed and passes rename checks, renames and deletes
 * straight to that node. Subclasses reach these through protected members, and the base class is
 * built from the same node and parent.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	public class CategoryTreeNodeModifiableViewModel : CategoryTreeNodeViewModel
	{
		#region Private Fields

		private ICategoryTreeNodeModifiable categoryTreeNode;

		#endregion

		#region Ctor

		internal CategoryTreeNodeModifiableViewModel(ICategoryTreeNodeModifiable categoryTreeNode, CategoryTreeNodeViewModel parent)
			: base(categoryTreeNode, parent)
		{
			this.categoryTreeNode = categoryTreeNode;
		}

		#endregion

		#region Commands

		protected bool CanRename(string newName)
		{
			return categoryTreeNode.CanRename(newName);
		}

		protected void Rename(string newName)
		{
			categoryTreeNode.Rename(newName);
		}

		protected void Delete()
		{
			categoryTreeNode.Delete();
		}

		#endregion
	}
}
