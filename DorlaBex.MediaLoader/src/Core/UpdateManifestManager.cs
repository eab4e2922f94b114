/*
 * Fetches the application update manifest into a local file and reads version data from it.
 * DownloadUpdateManifest, under a per-instance lock, deletes the existing file and downloads a
 * fresh copy from the configured URI, or from the built-in default when the setting is absent.
 * ReadVersionInfo reads three elements through the parser created for that same file path and
 * substitutes defaults for missing values.
 */
using System;
using System.Configuration;
using System.Net;
using DorlaBex.MediaLoader.Contracts;
using System.IO;

namespace DorlaBex.MediaLoader.Core
{
    public sealed class UpdateManifestManager
    {
        XmlParser xmlParser;
        IDravoDexPaths dravoDexPaths;
        object locker;

        public UpdateManifestManager(IDravoDexPaths dravoDexPaths)
        {
            this.dravoDexPaths = dravoDexPaths;
            this.xmlParser = new XmlParser(this.dravoDexPaths.ApplicationUpdateManifestFolderAndFileName);
            locker = new object();
        }

        public void DownloadUpdateManifest()
        {
            lock (locker)
            {
                using (WebClient webClient = new WebClient())
                {
                    // delete the current upgrade.xml
                    if (File.Exists(dravoDexPaths
                        .ApplicationUpdateManifestFolderAndFileName))
                    {
                        // Deleting first means a failed download leaves no manifest file rather
                        // than the previous one.
                        File.Delete(dravoDexPaths
                            .ApplicationUpdateManifestFolderAndFileName);
                    }

                    // download the new upgrade.xml
                    try
                    {
                        Directory.CreateDirectory(dravoDexPaths.ApplicationUpdateFolder);
                        // Only a WebException is swallowed; other failures, such as a malformed
                        // URI or a file system error, propagate to the caller.
                        webClient.DownloadFile(
                            new Uri(ConfigurationManager.AppSettings["ApplicationUpdateManifestUri"] ?? ApplicationUpdateDefaults.ApplicationUpdateManifestUri),
                            dravoDexPaths
                                .ApplicationUpdateManifestFolderAndFileName);
                    }
                    catch (WebException )
                    {
                        // If manifest does not download, we will 
                        // just run whatever version is already installed.
                        // We can try again next time that the app is started.
                    }
                }
            }
        }

        public VersionInfo ReadVersionInfo()
        {
            VersionInfo vInfo = new VersionInfo();

            string tempString = String.Empty;
            tempString = xmlParser.ReadXmlElement("info/minimum/compatibility/web_api");
            // An absent or empty API compatibility element yields "1".
            tempString = String.IsNullOrEmpty(tempString) ? "1" : tempString;
            vInfo.MediaLockerApiVersion = tempString;

            tempString = xmlParser.ReadXmlElement("info/current/version");
            tempString = String.IsNullOrEmpty(tempString) ? "0.0.0.0" : tempString;
            vInfo.ApplicationUpdateCurrentVersion = new Version(tempString);

            tempString = xmlParser.ReadXmlElement("info/minimum/version");
            tempString = String.IsNullOrEmpty(tempString) ? "0.0.0.0" : tempString;
            vInfo.ApplicationUpdateMinimumVersion = new Version(tempString);
            
            return vInfo;
        }
    }
}
