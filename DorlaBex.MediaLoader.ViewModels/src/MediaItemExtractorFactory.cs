/*
 * Assembles one MediaItemExtractor from a fixed list of strategies. Each strategy recognizes one
 * kind of drag-and-drop payload in an IDataObject and turns it into IMediaItemReadOnly items. Most
 * strategies unwrap view-model items through WrappedItem. The history strategy instead looks items
 * up in the library by ID, and the file-drop strategy only recognizes its format. The extractor is
 * built once in the constructor and handed out unchanged by CreateExtractor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels {
	public sealed class MediaItemExtractorFactory {
		private MediaItemExtractor extractor;

		public MediaItemExtractorFactory(IMediaItemLibrary library)
		{
			// The strategies are passed to MediaItemExtractor in this order; the history strategy
			// is the only one needing the library.
			var strategies = new List<MediaItemExtractorStrategy>
			{
				new SameTypeExtractorStrategy(),
				new HistoryItemsExtractorStrategy(library),
				new SearchLibraryItemsExtractorStrategy(),
				new QueueItemsExtractorStrategy(),
				new PlaylistItemsExtractorStrategy(),
				new PlaylistCategoryExtractorStrategy(),
				new FileDropItemsExtractorStrategy(),
				new CategoryMediaItemExtractorStrategy()
			};
			extractor = new MediaItemExtractor(strategies);
		}

		/// <summary>
		/// Returns the same instance on every call, so all callers share one extractor.
		/// </summary>
		internal MediaItemExtractor CreateExtractor()
		{
			return extractor;
		}

		private sealed class SameTypeExtractorStrategy : MediaItemExtractorStrategy
		{
			internal sealed override bool CanExtractItems(IDataObject data)
			{
				// A null data object is never extractable; the same check repeats in every
				// strategy.
				return data != null && data.GetDataPresent(typeof (IEnumerable<IMediaItemReadOnly>));
			}

			internal sealed override IEnumerable<IMediaItemReadOnly> ExtractItems(IDataObject data)
			{
				return (IEnumerable<IMediaItemReadOnly>) data.GetData(typeof (IEnumerable<IMediaItemReadOnly>));
			}
		}

		private sealed class SearchLibraryItemsExtractorStrategy : MediaItemExtractorStrategy
		{
			internal override bool CanExtractItems(IDataObject data)
			{
				return data != null && data.GetDataPresent(typeof (IEnumerable<SearchLibraryItemViewModel>));
			}

			internal override IEnumerable<IMediaItemReadOnly> ExtractItems(IDataObject data)
			{
				var items = (IEnumerable<SearchLibraryItemViewModel>) data.GetData(typeof (IEnumerable<SearchLibraryItemViewModel>));
				return items.Select(x => x.WrappedItem);

			}
		}

		private sealed class HistoryItemsExtractorStrategy : MediaItemExtractorStrategy
		{
			private readonly IMediaItemLibrary library;

			internal HistoryItemsExtractorStrategy(IMediaItemLibrary library)
			{
				this.library = library;
			}

			internal sealed override bool CanExtractItems(IDataObject data)
			{
				return data != null && data.GetDataPresent(typeof (IEnumerable<HistoryItemViewModel>));
			}

			internal sealed override IEnumerable<IMediaItemReadOnly> ExtractItems(IDataObject data)
			{
				var items = (IEnumerable<HistoryItemViewModel>)data.GetData(typeof(IEnumerable<HistoryItemViewModel>));
				// Fetches all played items from the library in one call; ToList runs that lookup
				// once instead of on every enumeration.
				var itemsFromLibrary = library.RetrieveItems(items.Select(x => x.PlayedItemId)).ToList();
				// Keeps the history order, drops entries the library did not return, and repeats
				// items for repeated IDs. Example: history IDs 5, 7, 5 with only 5 found yield
				// item 5 twice. The result is lazy and runs on enumeration.
				return items.Select(x => itemsFromLibrary.FirstOrDefault(y => y.MediaItemId == x.PlayedItemId))
					.Where(x => x != null);
			}
		}


		private sealed class QueueItemsExtractorStrategy : MediaItemExtractorStrategy
		{
			internal sealed override bool CanExtractItems(IDataObject data)
			{
				return data != null && data.GetDataPresent(typeof (IEnumerable<QueueItemViewModel>));
			}

			internal sealed override IEnumerable<IMediaItemReadOnly> ExtractItems(IDataObject data)
			{
				var items = (IEnumerable<QueueItemViewModel>)data.GetData(typeof(IEnumerable<QueueItemViewModel>));
				return items.Select(x => x.WrappedItem.Item);
			}
		}

		private sealed class PlaylistItemsExtractorStrategy : MediaItemExtractorStrategy
		{
			internal sealed override bool CanExtractItems(IDataObject data)
			{
				return data != null && data.GetDataPresent(typeof (IEnumerable<PlaylistCategoryItemViewModel>));
			}

			internal sealed override IEnumerable<IMediaItemReadOnly> ExtractItems(IDataObject data)
			{
				var items = (IEnumerable<PlaylistCategoryItemViewModel>) data.GetData(typeof (IEnumerable<PlaylistCategoryItemViewModel>));
				return items.Select(x => x.WrappedItem.Item);
			}
		}

		private sealed class PlaylistCategoryExtractorStrategy : MediaItemExtractorStrategy
		{
			internal sealed override bool CanExtractItems(IDataObject data)
			{
				return data != null && data.GetDataPresent(typeof (PlaylistCategoryViewModel));
			}

			internal sealed override IEnumerable<IMediaItemReadOnly> ExtractItems(IDataObject data)
			{
				// This format holds a single category object rather than a sequence, so its Items
				// are unwrapped.
				var items = (PlaylistCategoryViewModel)data.GetData(typeof(PlaylistCategoryViewModel));
				return items.Items.Select(x => x.WrappedItem.Item);
			}
		}

		private sealed class CategoryMediaItemExtractorStrategy : MediaItemExtractorStrategy
		{
			internal sealed override bool CanExtractItems(IDataObject data)
			{
				return data != null && data.GetDataPresent(typeof (IEnumerable<CategoryMediaItemViewModel>));
			}

			internal sealed override IEnumerable<IMediaItemReadOnly> ExtractItems(IDataObject data)
			{
				var items = (IEnumerable<CategoryMediaItemViewModel>) data.GetData(typeof (IEnumerable<CategoryMediaItemViewModel>));
				return items.Select(x => x.WrappedItem);
			}
		}

		private sealed class FileDropItemsExtractorStrategy : MediaItemExtractorStrategy
		{
			internal FileDropItemsExtractorStrategy()
			{
			}

			internal sealed override bool CanExtractItems(IDataObject data)
			{
				// File drops are recognized here, but ExtractItems throws NotSupportedException,
				// so a caller that asks this strategy for items gets an exception.
				return data != null && data.GetDataPresent(DataFormats.FileDrop);
			}

			internal sealed override IEnumerable<IMediaItemReadOnly> ExtractItems(IDataObject data)
			{
				throw new System.NotSupportedException("FileDrop is not handled manually");
			}
		}
	}
}
