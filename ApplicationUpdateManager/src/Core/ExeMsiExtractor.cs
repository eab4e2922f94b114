using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationUpdateManager.Core
{
    /// <summary>
    /// Reads a combined installer. Its last 12 bytes hold three little-endian Int32 values: a magic
    /// number, a file count and a launcher size. At the launcher-size offset sit a length-prefixed
    /// ASCII argument string and then the file records.
    /// </summary>
    public sealed class ExeMsiExtractor
    {
        #region Data Members

        private String destinationFolder;
        private String installerFilePath;
        private int MAGIC_NUMBER = 1234567890;

        #endregion

        #region Private Member Variables

        private int magicNumber;
        private int numberOfFiles;
        private int launcherFileSize;
        private int executableArgsLength;
        private string executableArgs;
        private long currentFilePosition;

        private List<String> extractedFiles;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor to initialize an object to read from a custom combined exe/msi file whose structure looks like this-> InstallAware.exe + Msi + "Magic Number" + "Number of Files" + "Address of EOF of this executable"
        /// </summary>
        /// <param name="installerFilePath">The complete absolute path of the installer exe + msi combined file</param>
        /// <param name="destinationFolder">Complete absolute path of the extraction destination folder</param>
        public ExeMsiExtractor(String installerFilePath, String destinationFolder)
        {
            this.installerFilePath = installerFilePath;
            this.destinationFolder = destinationFolder;

            extractedFiles = new List<String>();
        }

        #endregion

        #region Methods

        void ReadCombinerInfo()
        {
            magicNumber = 0;
            numberOfFiles = 0;
            launcherFileSize = 0;

            using (FileStream fs = new FileStream(this.installerFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {                
                //The end of the file is indicated by so many bytes

                Int64 seekPosition = fs.Length - 12;
                byte[] buffer = new byte[4];

                fs.Seek(seekPosition, SeekOrigin.Begin);

                //Read in order

                //Get the magic number
                fs.Read(buffer, 0, 4);
                magicNumber = BitConverter.ToInt32(buffer, 0);

                //Get the number of files
                fs.Read(buffer, 0, 4);
                numberOfFiles = BitConverter.ToInt32(buffer, 0);

                //Get the launcher file size (we need this to support command-line arguments)
                fs.Read(buffer, 0, 4);
                launcherFileSize = BitConverter.ToInt32(buffer, 0);
               
                //Set the file position pointer for the next read
                currentFilePosition = fs.Position;
            }

            //Validate the magic number
            if (magicNumber != MAGIC_NUMBER)
            {
                // The check runs after the stream is closed, so a bad trailer never leaves the
                // file open.
                throw new InvalidDataException("Incorrect setup file format.");
            }
        }

        void ReadCommandLineArguments()
        {
            using (FileStream fs = new FileStream(this.installerFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] buffer = new byte[4];

                // The argument block starts right after the launcher bytes, so launcherFileSize is
                // used as an absolute offset.
                fs.Seek(launcherFileSize, SeekOrigin.Begin);

                //Read the length of the arguments
                fs.Read(buffer, 0, 4);
                executableArgsLength = BitConverter.ToInt32(buffer, 0);


                byte[] tempBuffer = new byte[executableArgsLength];
                fs.Read(tempBuffer, 0, executableArgsLength);
                
                //Read the actual arguments
                executableArgs = Encoding.ASCII.GetString(tempBuffer);

                //Set the file position pointer for the next read
                currentFilePosition = fs.Position;
            }
        }
        
        void ExctractFiles()
        {
            if (numberOfFiles != 0)
            {
                //Read all the files out
                extractedFiles.Clear();

                using (FileStream fs = new FileStream(this.installerFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    fs.Seek(currentFilePosition, SeekOrigin.Begin);

                    // Each record is a UInt32 data size, a UInt32 name length, the ASCII name and
                    // then the data. For example, size 100 with name "a.msi" takes 4 + 4 + 5 + 100
                    // = 113 bytes.
                    for (int i = 0; i < numberOfFiles; ++i)
                    {
                        byte[] buffer = new byte[4];
                        UInt32 fileSize = 0;
                        UInt32 filenameSize = 0;
                        String filename = String.Empty;

                        fs.Read(buffer, 0, 4);
                        fileSize = BitConverter.ToUInt32(buffer, 0);
                        fs.Read(buffer, 0, 4);
                        filenameSize = BitConverter.ToUInt32(buffer, 0);

                        byte[] tempBuffer = new byte[filenameSize];
                        fs.Read(tempBuffer, 0, (Int32)filenameSize);
                        filename = Encoding.ASCII.GetString(tempBuffer);

                        // The first record is skipped by seeking past its data. It is not written
                        // out and is not counted in extractedFiles.
                        if (i != 0)
                        {
                            String destinationPath = GetDestinationPath(filename);
                            using (FileStream fsDest = new FileStream(destinationPath, FileMode.Create, FileAccess.Write))
                            {
                                tempBuffer = new byte[fileSize];
                                fs.Read(tempBuffer, 0, (Int32)fileSize);
                                fsDest.Write(tempBuffer, 0, (Int32)fileSize);

                                extractedFiles.Add(destinationPath);
                            }
                        }
                        else
                        {
                            fs.Seek(fileSize, SeekOrigin.Current);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rejects any name that would resolve outside the destination folder, for example
        /// "..\x.dll". The trailing separator stops a sibling such as "C:\dest2" from passing a
        /// prefix test against "C:\dest".
        /// </summary>
        String GetDestinationPath(String filename)
        {
            String destinationPath = Path.Combine(destinationFolder, filename);
            String baseFolder = Path.GetFullPath(String.IsNullOrEmpty(destinationFolder) ? "." : destinationFolder);
            if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFolder += Path.DirectorySeparatorChar;
            }

            if (!Path.GetFullPath(destinationPath).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Incorrect setup file format.");
            }

            return destinationPath;
        }

        /// <summary>
        /// Initiate the extraction of the installation files
        /// </summary>
        public void ExtractInstallationFiles()
        {
            // Order matters: each step sets the offsets and counts that the next step relies on.
            ReadCombinerInfo();
            ReadCommandLineArguments();
            ExctractFiles();
        }

        /// <summary>
        /// Use this method to delete all the extracted machine-specific installation files
        /// </summary>
        public void DeleteExtractedFiles()
        {
            // Only files this instance wrote are removed. A second extraction clears the list
            // first.
            foreach (String file in extractedFiles)
            {
                if (File.Exists(file))
                {                    
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Get the MSI file that we have extracted
        /// </summary>
        public String GetMsiFile()
        {
            // Returns the first extracted path containing ".msi" anywhere, case-insensitively, or
            // null if there is none.
            return (from x in extractedFiles
                    where x.ToLower().IndexOf(".msi") > -1
                    select x).FirstOrDefault();

        }
        #endregion
    }
}
