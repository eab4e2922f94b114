/*
 * Sorts the paths in a shell file drop into directories, playlists and other files. The
 * constructor does all the work, so the three properties are final once construction returns. A
 * property is left null, not empty, when the drop held nothing of its kind, and callers test for
 * null to decide which insert to run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class FileDropExtractor
    {
        public FileDropExtractor(IPlaylistReader playlistReader, IDataObject dragData)
        {
            ProcessDragData(playlistReader, dragData);
        }

        #region Properties

        public IEnumerable<DirectoryInfo> Directories { get; private set; }
        public IEnumerable<MediaLocationInfo> Playlists { get; private set; }
        public IEnumerable<MediaLocationInfo> Files { get; private set; }

        #endregion

        /// <summary>
        /// Extract playlists, directories and files from a drag data object.
        /// </summary>
        /// <param name="playlistReader">Provides access to the supported playlist extensions.</param>
        /// <param name="dragData">Drag data to process.</param>
        private void ProcessDragData(IPlaylistReader playlistReader, IDataObject dragData)
        {
            var directoryList = new List<DirectoryInfo>();
            var fileList = new List<MediaLocationInfo>();
            var playlistList = new List<MediaLocationInfo>();

            //Iterate across the collection of files and directories
            var data = (string[])dragData.GetData(DataFormats.FileDrop);

            // Each path is checked against the file system at drop time. A path that is neither an
            // existing directory nor an existing file is skipped without error.
            foreach (var dataString in data)
            {
                if (Directory.Exists(dataString))
                {
                    directoryList.Add(new DirectoryInfo(dataString));
                }
                else if (File.Exists(dataString))
                {
                    var fileExtension = Path.GetExtension(dataString);

                    var playlistFound = false;
                    // A file counts as a playlist when its extension, including the leading dot,
                    // matches one of the reader's extensions ignoring case. For example, if the
                    // reader lists ".m3u", then "C:\a\list.M3U" matches. The first match ends the
                    // scan.
                    foreach (var supportedExtension in playlistReader.SupportedFileExtensions)
                    {
                        if (fileExtension.ToUpperInvariant() == supportedExtension.ToUpperInvariant())
                        {
                            playlistList.Add(new MediaLocationInfo(dataString));
                            playlistFound = true;
                            break;
                        }
                    }

                    // Any existing file whose extension matched none of the playlist extensions
                    // goes to the plain file list.
                    if (!playlistFound)
                    {
                        fileList.Add(new MediaLocationInfo(dataString));
                    }
                }
            }

            //Conditionally add the processed objects to the object properties.
            if (directoryList.Count > 0)
            {
                Directories = directoryList;
            }

            if (playlistList.Count > 0)
            {
                Playlists = playlistList;
            }

            if (fileList.Count > 0)
            {
                Files = fileList;
            }
        }
    }
}
