/*
 * Declares the two steps every drag-data strategy supplies: recognizing a payload in an
 * IDataObject and converting it to media items.
 */
using System.Collections.Generic;
using System.Windows;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels {
	internal abstract class MediaItemExtractorStrategy
	{
		internal abstract bool CanExtractItems(IDataObject data);

		internal abstract IEnumerable<IMediaItemReadOnly> ExtractItems(IDataObject data);
	}
}
