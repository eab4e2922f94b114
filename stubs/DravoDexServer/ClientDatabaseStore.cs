// Stand-in for the service's server (DravoDexServer): this file builds the station's client
// database package (MediaLoader.sdf and Version.xml in a zip) with the project's own mappings and
// schema generator, and keeps the packages in memory for the client to download.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Xml.Linq;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;
using DravoDex.Shared.Utilities;
using MediaLoader.Model.Defaults;

namespace DravoDexServer
{
    /// <summary>
    /// Builds client database packages, each in a temporary folder that goes once its zip is in
    /// memory (a killed server leaves nothing behind).
    /// </summary>
    public sealed class ClientDatabaseStore
    {
        private readonly ConcurrentDictionary<string, Package> packages = new ConcurrentDictionary<string, Package>();
        private readonly ICryptographyUtilities crypto;

        public ClientDatabaseStore(ICryptographyUtilities crypto)
        {
            this.crypto = crypto;
        }

        public enum PackageState
        {
            Building,
            Ready,
            Failed
        }

        /// <summary>
        /// Starts building a package for the station and returns its id at once.
        /// </summary>
        public string BeginBuild(int stationId, long mediaLibraryId)
        {
            var id = NewPackage();
            Task.Run(() => BuildPackage(id, stationId, mediaLibraryId));
            return id;
        }

        /// <summary>
        /// The state of a package, with its zip once ready or its error once failed; false for an
        /// unknown id.
        /// </summary>
        public bool TryGet(string id, out PackageState state, out byte[] zip, out string error)
        {
            Package package;
            state = PackageState.Building;
            zip = null;
            error = null;
            if (id == null || !packages.TryGetValue(id, out package))
                return false;

            state = package.State;
            zip = package.Zip;
            error = package.Error;
            return true;
        }

        private string NewPackage()
        {
            var id = Guid.NewGuid().ToString("N");
            packages[id] = new Package();
            return id;
        }

        /// <summary>
        /// Creates the station's database on the client's own configuration, with the schema, the
        /// default system, library and station entities and the library's root Custom Filters
        /// folder, writes the schema version beside it and zips the two files.
        /// </summary>
        private void BuildPackage(string id, int stationId, long mediaLibraryId)
        {
            var package = packages[id];
            var buildFolder = Path.Combine(Path.GetTempPath(), "DravoDexServer-" + id);
            try
            {
                Directory.CreateDirectory(buildFolder);
                var databaseFile = Path.Combine(buildFolder, EntityDefaults.DefaultLocalDatabaseFileName);
                var versionFile = Path.Combine(buildFolder, EntityDefaults.DefaultVersionNumberFileName);

                var configuration = SqlCeDataAccess.ResolveConfiguration(null, databaseFile, stationId, crypto);
                SchemaAndEntityGenerator.CreateDatabase(configuration);
                SchemaAndEntityGenerator.GenerateSchema(configuration);
                SchemaAndEntityGenerator.GenerateDefaultSystemEntities(configuration);
                SchemaAndEntityGenerator.GenerateDefaultLibraryEntities(configuration, mediaLibraryId);
                SchemaAndEntityGenerator.GenerateDefaultStationEntities(configuration, stationId, mediaLibraryId);
                using (var factory = configuration.BuildSessionFactory())
                using (var session = factory.OpenStatelessSession())
                {
                    session.Insert(new MediaLoader.Model.CategoryRow(Guid.NewGuid(), CategoryNames.CustomFilters, CategoryType.Folder, null, mediaLibraryId));
                }

                // The client compares the text of the Version element with its schema version.
                new XDocument(new XElement("Version", MediaLoader.Model.Version.SchemaVersion)).Save(versionFile);

                // Asked for without compression: the client takes a package of 10 KB or less as not
                // yet ready, and a new database compresses to little (Mono deflates it anyway; a new
                // station's package is about 18 KB there).
                using (var zip = new MemoryStream())
                {
                    using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                    {
                        archive.CreateEntryFromFile(databaseFile, EntityDefaults.DefaultLocalDatabaseFileName, CompressionLevel.NoCompression);
                        archive.CreateEntryFromFile(versionFile, EntityDefaults.DefaultVersionNumberFileName, CompressionLevel.NoCompression);
                    }

                    package.Zip = zip.ToArray();
                }

                package.State = PackageState.Ready;
                Console.WriteLine("Client database of station {0} built: {1} bytes.", stationId, package.Zip.Length);
            }
            catch (Exception ex)
            {
                package.Error = ex.ToString();
                package.State = PackageState.Failed;
                Console.Error.WriteLine("Building the client database of station {0} failed: {1}", stationId, ex);
            }
            finally
            {
                DeleteFolder(buildFolder);
            }
        }

        private static void DeleteFolder(string buildFolder)
        {
            try
            {
                if (Directory.Exists(buildFolder))
                    Directory.Delete(buildFolder, true);
            }
            catch (IOException ex)
            {
                Console.Error.WriteLine("The folder {0} stays: {1}", buildFolder, ex.Message);
            }
        }

        private sealed class Package
        {
            public volatile PackageState State;

            public byte[] Zip;

            public string Error;
        }
    }
}
