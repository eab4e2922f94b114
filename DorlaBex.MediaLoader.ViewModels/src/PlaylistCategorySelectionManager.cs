/*
 * Lets the ordered-list selection logic handle playlist category rows by handing back each row's
 * wrapped ordered media item.
 */
using DorlaBex.MediaLoader.Contracts;


namespace DorlaBex.MediaLoader.ViewModels
{
    public class PlaylistCategorySelectionManager : OrderedListSelectionManager<PlaylistCategoryItemViewModel>
	{
        protected override IOrderedMediaItem ConvertToOrderedMediaItem(PlaylistCategoryItemViewModel item)
		{
			return item.WrappedItem;
		}
	}
}
