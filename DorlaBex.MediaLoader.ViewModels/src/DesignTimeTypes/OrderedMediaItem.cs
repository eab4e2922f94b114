/*
 * Wraps one read-only media item for use where an IOrderedMediaItem is expected. The constructor
 * throws whatever exception ErrorGenerator.NullException returns for a null item and otherwise
 * stores the item.
 */
using System;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels.DesignTimeTypes
{
	public class OrderedMediaItem : IOrderedMediaItem
	{
		#region Public Properties

		public Guid OrderedItemId { get; private set; }

		public double Order { get; private set; }

		public IMediaItemReadOnly Item { get; private set; }

		#endregion

		#region Ctor

		public OrderedMediaItem(IMediaItemReadOnly mediaItemReadOnly)
		{
			Exception ex = ErrorGenerator.NullException(mediaItemReadOnly, "mediaItem");
			
			if (ex != null)
			{
				throw ex;
			}

			Item = mediaItemReadOnly;
		}

		#endregion
	}
}
