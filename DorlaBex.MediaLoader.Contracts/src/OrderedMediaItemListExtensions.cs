/*
 * Convenience operations on an ordered media list. The top and bottom helpers all funnel into the
 * list's Insert, InsertPlaylists and Move methods, and background variants cover those calls plus
 * Shuffle, Remove, RemoveDuplicates and Clear. The anchor argument picks the spot: the top helpers
 * pass null and the bottom helpers pass the list's BottomItem. The synchronous helpers check the
 * list and the sequence before delegating. The Async ones wrap the call in a delegate, start it
 * with SafeBeginInvoke and return nothing.
 */
using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DorlaBex.MediaLoader.Contracts
{
	public static class OrderedMediaItemListExtensions
	{
		/// <summary>
		/// Turns each file into a MediaLocationInfo and passes them to the list's location Insert;
		/// the list is checked before the files, so a null list is reported first.
		/// </summary>
		public static void Insert(this IOrderedMediaItemList queue, IEnumerable<FileInfo> files, IOrderedMediaItem insertAfterThisItem)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(files, "files");
			if (ex != null)
				throw ex;

			// Select is lazy, so the MediaLocationInfo objects are built when the list enumerates
			// the sequence, not here.
			queue.Insert(files.Select(x => new MediaLocationInfo(x)), insertAfterThisItem);
		}

		public static void AddToTop(this IOrderedMediaItemList queue, IEnumerable<DirectoryInfo> directories, bool includeSubdirectories)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(directories, "directories");
			if (ex != null)
				throw ex;

			// Null as the anchor is how the top is chosen; the same holds for every AddToTop,
			// AddPlaylistsToTop and MoveToTop here.
			queue.Insert(directories, includeSubdirectories, null);
		}

		public static void AddToBottom(this IOrderedMediaItemList queue, IEnumerable<DirectoryInfo> directories, bool includeSubdirectories)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(directories, "directories");
			if (ex != null)
				throw ex;

			// BottomItem is read once, at call time, so the new entries go after whatever item is
			// last when this runs.
			queue.Insert(directories, includeSubdirectories, queue.BottomItem);
		}

		public static void AddToTop(this IOrderedMediaItemList queue, IEnumerable<FileInfo> files)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(files, "files");
			if (ex != null)
				throw ex;

			// Goes through the file Insert above, which repeats the null checks before converting
			// the files.
			Insert(queue, files, null);
		}

		public static void AddToBottom(this IOrderedMediaItemList queue, IEnumerable<FileInfo> files)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(files, "files");
			if (ex != null)
				throw ex;

			Insert(queue, files, queue.BottomItem);
		}

		public static void AddToTop(this IOrderedMediaItemList queue, IEnumerable<IMediaItemReadOnly> items)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(items, "items");
			if (ex != null)
				throw ex;

			queue.Insert(items, null);
		}

		public static void AddToBottom(this IOrderedMediaItemList queue, IEnumerable<IMediaItemReadOnly> items)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(items, "items");
			if (ex != null)
				throw ex;

			// Read-only items follow the same anchor rule and are inserted after BottomItem.
			queue.Insert(items, queue.BottomItem);
		}

		public static void AddPlaylistsToTop(this IOrderedMediaItemList queue, IEnumerable<MediaLocationInfo> playlists)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(playlists, "playlists");
			if (ex != null)
				throw ex;

			// Playlists go through InsertPlaylists, a separate list method from Insert, with the
			// same null and BottomItem anchors.
			queue.InsertPlaylists(playlists, null);
		}

		public static void AddPlaylistsToBottom(this IOrderedMediaItemList queue, IEnumerable<MediaLocationInfo> playlists)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(playlists, "playlists");
			if (ex != null)
				throw ex;

			queue.InsertPlaylists(playlists, queue.BottomItem);
		}

		/// <summary>
		/// Moving follows the insert rule: null as the anchor sends the items to the top, and
		/// BottomItem sends them to the bottom.
		/// </summary>
		public static void MoveToTop(this IOrderedMediaItemList queue, IEnumerable<IOrderedMediaItem> items)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(items, "items");
			if (ex != null)
				throw ex;

			queue.Move(items, null);
		}

		public static void MoveToBottom(this IOrderedMediaItemList queue, IEnumerable<IOrderedMediaItem> items)
		{
			var ex = ErrorGenerator.NullException(queue, "queue")
				?? ErrorGenerator.NullException(items, "items");
			if (ex != null)
				throw ex;

			queue.Move(items, queue.BottomItem);
		}

		/// <summary>
		/// None of the Async methods checks its arguments before starting the delegate, unlike the
		/// synchronous helpers.
		/// </summary>
		public static void AsyncInsertPlaylists(
			this IOrderedMediaItemList orderedMediaItemList,
			IEnumerable<MediaLocationInfo> playlists,
			IOrderedMediaItem insertAfterThisItem)
		{
			Action<IEnumerable<MediaLocationInfo>, IOrderedMediaItem> action = (playlistsToInsert, insertAfterItem) =>
			{
				orderedMediaItemList.InsertPlaylists(playlistsToInsert, insertAfterItem);
			};
			// Playlist and location work passes five minutes and directory work passes thirty; the
			// item, move, shuffle, remove and clear calls pass no TimeSpan.
			action.SafeBeginInvoke(playlists, insertAfterThisItem, TimeSpan.FromMinutes(5));
		}

		public static void AsyncInsert(
			this IOrderedMediaItemList orderedMediaItemList,
			IEnumerable<DirectoryInfo> directories,
			bool includeSubdirectories,
			IOrderedMediaItem insertAfterThisItem)
		{
			Action<IEnumerable<DirectoryInfo>, bool, IOrderedMediaItem> action = (dirsToInsert, subDirs, insertAfterItem) =>
			{
				orderedMediaItemList.Insert(dirsToInsert, subDirs, insertAfterItem);
			};
			action.SafeBeginInvoke(directories, includeSubdirectories, insertAfterThisItem, TimeSpan.FromMinutes(30));
		}

		public static void AsyncInsert(
			this IOrderedMediaItemList orderedMediaItemList,
			IEnumerable<MediaLocationInfo> locations,
			IOrderedMediaItem insertAfterThisItem)
		{
			Action<IEnumerable<MediaLocationInfo>, IOrderedMediaItem> action = (locationsToInsert, insertAfterItem) =>
			{
				orderedMediaItemList.Insert(locationsToInsert, insertAfterItem);
			};
			action.SafeBeginInvoke(locations, insertAfterThisItem, TimeSpan.FromMinutes(5));
		}

		public static void AsyncInsert(
			this IOrderedMediaItemList orderedMediaItemList,
			IEnumerable<IMediaItemReadOnly> items,
			IOrderedMediaItem insertAfterThisItem)
		{
			Action<IEnumerable<IMediaItemReadOnly>, IOrderedMediaItem> action = (itemsToInsert, insertAfterItem) =>
			{
				orderedMediaItemList.Insert(itemsToInsert, insertAfterItem);
			};
			// The items sequence is passed without copying, so it is enumerated when the list's
			// Insert runs, not when this method is called.
			action.SafeBeginInvoke(items, insertAfterThisItem);
		}

		public static void AsyncMove(
			this IOrderedMediaItemList orderedMediaItemList,
			IEnumerable<IOrderedMediaItem> items,
			IOrderedMediaItem moveToAfterThisItem)
		{
			Action<IEnumerable<IOrderedMediaItem>, IOrderedMediaItem> action = (itemsToMove, modeAfterItem) =>
			{
				orderedMediaItemList.Move(itemsToMove, modeAfterItem);
			};
			action.SafeBeginInvoke(items, moveToAfterThisItem);
		}

		public static void AsyncShuffle(
			this IOrderedMediaItemList orderedMediaItemList)
		{
			Action action = () =>
			{
				orderedMediaItemList.Shuffle();
			};
			// Shuffle and Clear take no arguments, so the delegate captures only the list.
			action.SafeBeginInvoke();
		}

		public static void AsyncRemove(
			this IOrderedMediaItemList orderedMediaItemList,
			IEnumerable<IOrderedMediaItem> items)
		{
			Action<IEnumerable<IOrderedMediaItem>> action = (itemsToRemove) =>
			{
				orderedMediaItemList.Remove(itemsToRemove);
			};
			action.SafeBeginInvoke(items);
		}

		public static void AsyncRemoveDuplicates(
			this IOrderedMediaItemList orderedMediaItemList,
			IEnumerable<IOrderedMediaItem> selectedItems)
		{
			Action<IEnumerable<IOrderedMediaItem>> action = o =>
			{
				orderedMediaItemList.RemoveDuplicates(o);
			};

			// Unlike the other Async methods, this one copies the selection to a list first. A
			// null selection therefore throws here on the calling thread, and later changes to the
			// caller's sequence don't reach the delegate.
			action.SafeBeginInvoke(selectedItems.ToList());
		}



		public static void AsyncClear(
			this IOrderedMediaItemList orderedMediaItemList)
		{
			Action action = () =>
			{
				orderedMediaItemList.Clear();
			};

			action.SafeBeginInvoke();
		}

		public static void AsyncAddToTop(this IOrderedMediaItemList orderedMediaItemList,
			IEnumerable<IMediaItemReadOnly> items)
		{

			Action<IEnumerable<IMediaItemReadOnly>> action = (itemsToAdd) =>
			{
				// Runs the validating AddToTop inside the delegate, so a null list or sequence
				// fails when the delegate runs rather than in this call.
				AddToTop(orderedMediaItemList, itemsToAdd);
			};
			action.SafeBeginInvoke(items);
		}

		public static void AsyncAddToBottom(this IOrderedMediaItemList orderedMediaItemList,
			IEnumerable<IMediaItemReadOnly> items)
		{

			Action<IEnumerable<IMediaItemReadOnly>> action = (itemsToAdd) =>
			{
				// BottomItem is read when the delegate runs, so items land after whatever item is
				// last at that moment, which may differ from the last item when AsyncAddToBottom
				// was called.
				AddToBottom(orderedMediaItemList, itemsToAdd);
			};
			action.SafeBeginInvoke(items);
		}

	}
}
