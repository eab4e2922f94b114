/*
 * Builds filter strings for open file dialogs as pipe-separated description and pattern pairs. The
 * first pair covers every supported extension, joined by semicolons, and one pair per extension
 * follows. The audio filter takes its descriptions from the tag reader's FileExtInfo entries. The
 * playlist overloads for a reader or a writer pass their extension lists to the string-list
 * overload, which labels every entry "Playlist".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>Builds a file filter for Dialog.ShowOpenFileDialog()</summary>
    internal static class FileFilter
    {
        /// <summary>Builds an audio file filter for Dialog.ShowOpenFileDialog()</summary>
        /// <param name="tagReader">defines the accepted media types</param>
        /// <returns>Returns Dialog.ShowOpenFileDialog() filter string</returns>
        internal static string BuildAudioFileFilter(ITagReader tagReader)
        {
            // The sequence is enumerated twice, once by ToArray and once by the foreach, so a
            // lazily built sequence is evaluated twice.
            IEnumerable<FileExtInfo> supportedFileExtensions = tagReader.SupportedFileExtensions;

            var fileFilter = new StringBuilder();
            var wild_card = (from p in supportedFileExtensions select "*" + p.Ext).ToArray();
            var all_types = string.Join(";", wild_card);
            // For extensions ".mp3" and ".wav" this writes "All Media Files|*.mp3;*.wav", and the
            // loop then appends "|desc (*.mp3)|*.mp3" and the same for ".wav".
            fileFilter.AppendFormat("{0}|{1}", "All Media Files", all_types);

            foreach (FileExtInfo info in supportedFileExtensions)
            {
                fileFilter.AppendFormat("|{0} (*{1})|*{2}", info.Description, info.Ext, info.Ext);
            }

            return fileFilter.ToString();
        }

        /// <summary>Builds a playlist file filter for Dialog.ShowOpenFileDialog()</summary>
        /// <param name="playlistReader">defines the accepted file types</param>
        /// <returns>Returns Dialog.ShowOpenFileDialog() filter string</returns>
        internal static string BuildPlaylistFileFilter(IPlaylistReader playlistReader)
        {
            return BuildPlaylistFileFilter(playlistReader.SupportedFileExtensions);
        }

        internal static string BuildPlaylistFileFilter(IPlaylistWriter playlistWriter)
        {
            return BuildPlaylistFileFilter(playlistWriter.SupportedFileExtensions);
        }

        internal static string BuildPlaylistFileFilter(IEnumerable<string> supportedFileExtensions)
        {
            IEnumerable<string> _supportedFileExtensions = supportedFileExtensions;

            var fileFilter = new StringBuilder();
            // A "*" is put before each extension as given. For ".m3u" and ".pls" the result is
            // "All Playlist Files|*.m3u;*.pls|Playlist (*.m3u)|*.m3u|Playlist (*.pls)|*.pls"; with
            // no extensions it is just "All Playlist Files|".
            var wild_card = (from p in _supportedFileExtensions select "*" + p).ToArray();
            var all_types = string.Join(";", wild_card);
            fileFilter.AppendFormat("{0}|{1}", "All Playlist Files", all_types);

            foreach (string fileExtInfo in _supportedFileExtensions)
            {
                fileFilter.AppendFormat("|{0} (*{1})|*{2}", "Playlist", fileExtInfo, fileExtInfo);
            }

            return fileFilter.ToString();
        }
    }
}
