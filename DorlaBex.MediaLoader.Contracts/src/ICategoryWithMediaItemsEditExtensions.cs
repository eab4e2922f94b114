/*
 * Lets callers start category edits without waiting. Each method wraps the matching
 * ICategoryWithMediaItemsEdit call in a delegate, passes it with its arguments to SafeBeginInvoke,
 * and returns nothing to the caller. The directory overload passes a thirty-minute TimeSpan, the
 * playlist and location overloads pass five minutes, and the item overload passes none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorlaBex.Callezo.DataStructureExtensions;

namespace DorlaBex.MediaLoader.Contracts
{
	public static class ICategoryWithMediaItemsEditExtensions
	{
		public static void AsyncAddPlaylists(this ICategoryWithMediaItemsEdit category, IEnumerable<MediaLocationInfo> playlists)
		{

			// The sequence is handed over as is, not copied, so the category call enumerates it
			// only when the delegate runs.
			Action<IEnumerable<MediaLocationInfo>> action = playlistsToInsert =>
			{
				category.AddPlaylists(playlistsToInsert);
			};
			action.SafeBeginInvoke(playlists, TimeSpan.FromMinutes(5));
		}

		public static void AsyncAdd(this ICategoryWithMediaItemsEdit category, IEnumerable<DirectoryInfo> directories, bool includeSubdirectories)
		{
			Action<IEnumerable<DirectoryInfo>, bool> action = (dirsToInsert, subDirs) =>
			{
				category.Add(dirsToInsert, subDirs);
			};
			action.SafeBeginInvoke(directories, includeSubdirectories, TimeSpan.FromMinutes(30));
		}

		public static void AsyncAdd(this ICategoryWithMediaItemsEdit category, IEnumerable<MediaLocationInfo> locations)
		{
			Action<IEnumerable<MediaLocationInfo>> action = locationsToInsert =>
			{
				category.Add(locationsToInsert);
			};
			action.SafeBeginInvoke(locations, TimeSpan.FromMinutes(5));
		}

		public static void AsyncAdd(this ICategoryWithMediaItemsEdit category, IEnumerable<IMediaItemReadOnly> items)
		{
			Action<IEnumerable<IMediaItemReadOnly>> action = itemsToInsert =>
			{
				category.Add(itemsToInsert);
			};
			action.SafeBeginInvoke(items);
		}
	}
}
