/*
 * Provides a fixed root node for the system filter folder. It has no parent and no children, and
 * this class never raises ChildrenChanged. Each read of Category builds a new read-only category
 * named Filters.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels.DesignTimeTypes
{
	internal class SystemFilterCategoryFolderTreeNode : ICategoryTreeNode
	{
		#region ICategoryTreeNode Members

		public ICategoryTreeNode Parent
		{
			get { return null; }
		}

		public System.Collections.Generic.IEnumerable<ICategoryTreeNode> Children
		{
			get { return Enumerable.Empty<ICategoryTreeNode>(); }
		}

		public event EventHandler<DorlaBex.MediaLoader.Contracts.SetChangedEventArgs<ICategoryTreeNode>> ChildrenChanged;

		public ICategoryReadOnly Category
		{
			get { return new CategoryReadOnly("Filters", CategoryType.SystemFilterFolder, null, 1L); }
		}

		#endregion
	}
}
