/*
 * A system filter category view model that adds no behaviour of its own to its base class.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
	public class AllMediaSystemFilterCategoryViewModel : SystemFilterCategoryViewModel
	{
		/// <summary>
		/// Passes the node and parent to the base constructor unchanged.
		/// </summary>
		public AllMediaSystemFilterCategoryViewModel(
			ICategoryTreeNodeWithMediaItems customFilterCategoryNode,
			CategoryTreeNodeViewModel parent)
			: base(customFilterCategoryNode, parent)
		{

		}
	}
}
