/*
 * Lets the ordered-list selection logic handle queue rows by returning each row's wrapped ordered
 * item.
 */
using DorlaBex.MediaLoader.Contracts;


namespace DorlaBex.MediaLoader.ViewModels
{
	public class QueueSelectionManager : OrderedListSelectionManager<QueueItemViewModel>
	{
        protected override IOrderedMediaItem ConvertToOrderedMediaItem(QueueItemViewModel item)
		{
			return item.WrappedItem;
		}
	}
}
