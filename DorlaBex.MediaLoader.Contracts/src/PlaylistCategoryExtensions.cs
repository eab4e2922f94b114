/*
 * Wraps a playlist's Reverse or SortBy call in a delegate and hands it to SafeBeginInvoke, rather
 * than calling the playlist directly.
 */
using DorlaBex.Callezo.DataStructureExtensions;
using System;

namespace DorlaBex.MediaLoader.Contracts
{
	/// <summary>
	/// Reorders a playlist in the background.
	/// </summary>
	public static class PlaylistCategoryExtensions
	{
		public static void AsyncReverse(this IPlaylistCategory playlistCategory)
		{
			Action action = () =>
			{
				playlistCategory.Reverse();
			};
			action.SafeBeginInvoke();
		}

		public static void AsyncSortBy(this IPlaylistCategory playlistCategory, SortField sortField)
		{
			Action<SortField> action = field =>
			{
				playlistCategory.SortBy(field);
			};
			// The sort field is passed as the delegate's argument instead of being captured by the
			// lambda.
			action.SafeBeginInvoke(sortField);
		}
	}
}
