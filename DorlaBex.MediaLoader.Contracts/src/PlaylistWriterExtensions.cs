/*
 * Starts a playlist write through SafeBeginInvoke without waiting. The items are copied to a list
 * first, so later changes to the caller's sequence don't reach the write and a null sequence fails
 * in this call.
 */
using DorlaBex.Callezo.DataStructureExtensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DorlaBex.MediaLoader.Contracts
{
	public static class PlaylistWriterExtensions
	{
		public static void AsyncWritePlaylist(this IPlaylistWriter playlistWriter, FileInfo playlistFile, IEnumerable<IMediaItemReadOnly> mediaItems)
		{
			Action<FileInfo, IEnumerable<IMediaItemReadOnly>> action = (fileToWrite, itemsToWrite) =>
			{
				playlistWriter.WritePlaylist(fileToWrite, itemsToWrite);
			};
			action.SafeBeginInvoke(playlistFile, mediaItems.ToList());
		}
	}
}
