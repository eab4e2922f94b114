// Stand-in for Xceed's zip library (Xceed.Zip), with only the members this project calls,
// handing on to System.IO.Compression (ZipFile/ZipArchive).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Xceed.Zip
{
    /// <summary>
    /// One-call zip operations.
    /// </summary>
    public static class QuickZip
    {
        /// <summary>
        /// Extracts the named files from a zip file into a folder, replacing files already there.
        /// A name matches an entry's path, or else its file name, without regard to case (as on
        /// Windows), and the file is written under the entry's own file name (in the caller's folder
        /// part), so a name that differs only in case lands as the zip names it. Names that match
        /// no entry extract nothing.
        /// </summary>
        /// <param name="zipFileName">The zip file.</param>
        /// <param name="destinationFolder">The folder the files are written to; created if missing.</param>
        /// <param name="filesToUnzip">The file names to extract.</param>
        public static void Unzip(string zipFileName, string destinationFolder, params string[] filesToUnzip)
        {
            Directory.CreateDirectory(destinationFolder);

            using (ZipArchive archive = ZipFile.OpenRead(zipFileName))
            {
                var files = archive.Entries.Where(entry => entry.Name.Length > 0).ToList();

                foreach (string name in filesToUnzip)
                {
                    string wanted = name.Replace('\\', '/');
                    ZipArchiveEntry match =
                        files.FirstOrDefault(entry => string.Equals(entry.FullName.Replace('\\', '/'), wanted, StringComparison.OrdinalIgnoreCase))
                        ?? files.FirstOrDefault(entry => string.Equals(entry.Name, Path.GetFileName(wanted), StringComparison.OrdinalIgnoreCase));

                    if (match != null)
                    {
                        string target = Path.Combine(destinationFolder, Path.GetDirectoryName(wanted.Replace('/', Path.DirectorySeparatorChar)), match.Name);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        match.ExtractToFile(target, true);
                    }
                }
            }
        }
    }
}
