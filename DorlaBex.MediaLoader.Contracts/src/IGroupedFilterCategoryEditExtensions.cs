/*
 * Mirrors the plain category helpers for categories grouped by a value of type TType. Every method
 * wraps the matching IGroupedFilterCategoryEdit call, with the group value, in a delegate, starts
 * it through SafeBeginInvoke and returns nothing. Directory adds pass thirty minutes, playlist and
 * location adds pass five minutes, and item adds pass no TimeSpan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorlaBex.Callezo.DataStructureExtensions;

namespace DorlaBex.MediaLoader.Contracts
{
	public static class IGroupedFilterCategoryEditExtensions
	{
		/// <summary>
		/// No argument is checked here, so a null category or sequence is only touched once the
		/// delegate runs.
		/// </summary>
		public static void AsyncAddPlaylists<TType>(this IGroupedFilterCategoryEdit<TType> category, TType groupByValue, IEnumerable<MediaLocationInfo> playlists)
		{

			Action<TType, IEnumerable<MediaLocationInfo>> action = (gValue, playlistsToInsert) =>
			{
				category.AddPlaylists(gValue, playlistsToInsert);
			};
			action.SafeBeginInvoke(groupByValue, playlists, TimeSpan.FromMinutes(5));
		}

		public static void AsyncAdd<TType>(this IGroupedFilterCategoryEdit<TType> category, TType groupByValue, IEnumerable<DirectoryInfo> directories, bool includeSubdirectories)
		{
			Action<TType, IEnumerable<DirectoryInfo>, bool> action = (gValue, dirsToInsert, subDirs) =>
			{
				category.Add(groupByValue, dirsToInsert, subDirs);
			};
			action.SafeBeginInvoke(groupByValue, directories, includeSubdirectories, TimeSpan.FromMinutes(30));
		}

		public static void AsyncAdd<TType>(this IGroupedFilterCategoryEdit<TType> category, TType groupByValue, IEnumerable<MediaLocationInfo> locations)
		{
			Action<TType, IEnumerable<MediaLocationInfo>> action = (gValue, locationsToInsert) =>
			{
				category.Add(gValue, locationsToInsert);
			};
			action.SafeBeginInvoke(groupByValue, locations, TimeSpan.FromMinutes(5));
		}

		public static void AsyncAdd<TType>(this IGroupedFilterCategoryEdit<TType> category, TType groupByValue, IEnumerable<IMediaItemReadOnly> items)
		{
			Action<TType, IEnumerable<IMediaItemReadOnly>> action = (gValue, itemsToInsert) =>
			{
				category.Add(gValue, itemsToInsert);
			};
			// Items pass no TimeSpan, so the SafeBeginInvoke overload without one is used.
			action.SafeBeginInvoke(groupByValue, items);
		}
	}
}
