// Stand-in for the service's server (DravoDexServer): this file holds its users and stations,
// read from the data file, and the state the calls change (running stations, the signed-in user).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model.Defaults;

namespace DravoDexServer
{
    /// <summary>
    /// A user of the service. The data file keeps no password: only a salt and the hash of the
    /// salt followed by the password the client sends over the wire.
    /// </summary>
    public sealed class UserRecord
    {
        public string Name { get; set; }

        public string Salt { get; set; }

        public string PasswordHash { get; set; }
    }

    /// <summary>
    /// A media item of a station's library, as far as the stand-in needs it.
    /// </summary>
    public sealed class MediaItemRecord
    {
        public Guid Id { get; set; }

        public string Artist { get; set; }

        public string Title { get; set; }

        public MediaStatus Status { get; set; }

        /// <summary>
        /// The uploaded file, with the content type and extension the upload named; null until
        /// an upload completes.
        /// </summary>
        public byte[] File { get; set; }

        public string ContentType { get; set; }

        public string FileExtension { get; set; }

        /// <summary>
        /// Only uploaded items can be played.
        /// </summary>
        public bool IsPlayable
        {
            get { return Status == MediaStatus.Uploaded; }
        }
    }

    /// <summary>
    /// A station with its running state, which the calls change in memory.
    /// </summary>
    public sealed class StationRecord
    {
        public StationRecord()
        {
            Access = new Dictionary<string, ResourcePermissions>(StringComparer.OrdinalIgnoreCase);
            Media = new List<MediaItemRecord>();
            Library = new StationLibrary();
            CurrentTrack = -1;
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string LogoUrl { get; set; }

        public string WebsiteUrl { get; set; }

        public long MediaLibraryId { get; set; }

        public long MaximumStorageSize { get; set; }

        public long Listeners { get; set; }

        public bool HasMinimumAdSpace { get; set; }

        public bool IsStarted { get; set; }

        /// <summary>
        /// The index in <see cref="Media"/> of the item on air; -1 while stopped.
        /// </summary>
        public int CurrentTrack { get; set; }

        /// <summary>
        /// The users who may manage the station, with their rights on it.
        /// </summary>
        public IDictionary<string, ResourcePermissions> Access { get; private set; }

        public IList<MediaItemRecord> Media { get; private set; }

        /// <summary>
        /// The rows of the station's client database that the sync service sends down.
        /// </summary>
        public StationLibrary Library { get; private set; }

        /// <summary>
        /// Prints what the station did and keeps it as a row of the station's server log, which
        /// the sync service sends down to the health screen. Call under the data's lock.
        /// </summary>
        public void Log(LogLevel level, string format, params object[] args)
        {
            var message = string.Format(CultureInfo.InvariantCulture, format, args);
            Library.Put("ServerLogEntry", new Dictionary<string, object>
            {
                { "ServerLogEntryId", Guid.NewGuid() },
                { "StationReferenceId", (long)Id },
                { "Message", message },
                { "LogEntryLevel", (long)level },
                { "LoggedDate", DateTime.UtcNow }
            });
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Users, stations and the oldest client version the service accepts, loaded from the data
    /// file; see SampleData.xml beside this file for the format.
    /// </summary>
    public sealed class ServerData
    {
        private readonly object locker = new object();
        private string signedInUser;

        private ServerData()
        {
            Users = new List<UserRecord>();
            Stations = new List<StationRecord>();
        }

        public Version MinimumAppVersion { get; private set; }

        public IList<UserRecord> Users { get; private set; }

        public IList<StationRecord> Stations { get; private set; }

        /// <summary>
        /// The lock that guards the stations' running state.
        /// </summary>
        public object SyncRoot
        {
            get { return locker; }
        }

        /// <summary>
        /// The user who last signed in through the REST call. The WCF calls carry no user
        /// (basicHttpBinding without security), so they act for this user.
        /// </summary>
        public string SignedInUser
        {
            get { lock (locker) { return signedInUser; } }
            set { lock (locker) { signedInUser = value; } }
        }

        public static ServerData Load(string dataFile)
        {
            var root = XDocument.Load(dataFile).Root;
            var data = new ServerData();
            data.MinimumAppVersion = new Version((string)root.Attribute("minimumAppVersion") ?? "0.0.0.0");

            foreach (var user in root.Elements("users").Elements("user"))
            {
                data.Users.Add(new UserRecord
                {
                    Name = Required(user, "name"),
                    Salt = Required(user, "salt"),
                    PasswordHash = Required(user, "passwordHash")
                });
            }

            foreach (var station in root.Elements("stations").Elements("station"))
            {
                var record = new StationRecord
                {
                    Id = int.Parse(Required(station, "id"), CultureInfo.InvariantCulture),
                    Name = Required(station, "name"),
                    Description = (string)station.Attribute("description") ?? string.Empty,
                    LogoUrl = (string)station.Attribute("logoUrl") ?? string.Empty,
                    WebsiteUrl = (string)station.Attribute("websiteUrl") ?? string.Empty,
                    MediaLibraryId = (long?)station.Attribute("mediaLibraryId") ?? 0,
                    MaximumStorageSize = (long?)station.Attribute("maximumStorageSize") ?? 0,
                    Listeners = (long?)station.Attribute("listeners") ?? 0,
                    HasMinimumAdSpace = (bool?)station.Attribute("hasMinimumAdSpace") ?? true
                };

                foreach (var access in station.Elements("access"))
                {
                    var permissions = ((string)access.Attribute("permissions") ?? "None").Replace('|', ',');
                    record.Access[Required(access, "user")] = (ResourcePermissions)Enum.Parse(typeof(ResourcePermissions), permissions);
                }

                foreach (var item in station.Elements("media").Elements("mediaItem"))
                {
                    var media = new MediaItemRecord
                    {
                        Id = (Guid?)item.Attribute("id") ?? Guid.NewGuid(),
                        Artist = (string)item.Attribute("artist") ?? string.Empty,
                        Title = (string)item.Attribute("title") ?? string.Empty,
                        Status = (MediaStatus)Enum.Parse(typeof(MediaStatus), (string)item.Attribute("status") ?? "Normal")
                    };
                    record.Media.Add(media);
                    record.Library.Put("MediaItem", new Dictionary<string, object>
                    {
                        { "MediaItemId", media.Id },
                        { "Artist", media.Artist },
                        { "Title", media.Title },
                        { "MediaStatus", (long)media.Status },
                        { "MediaTypeId", EntityDefaults.MediaTypes.First().MediaTypeId },
                        { "MediaLibraryReferenceId", record.MediaLibraryId },
                        { "DateAdded", DateTime.UtcNow },
                        { "MediaLocation", MediaLocker.BlobPath(record.Id, media.Id) }
                    });
                }

                if ((bool?)station.Attribute("started") ?? false)
                {
                    record.IsStarted = true;
                    record.CurrentTrack = NextPlayable(record, -1);
                }

                data.Stations.Add(record);
            }

            return data;
        }

        public UserRecord FindUser(string name)
        {
            return Users.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The stations the given user may manage.
        /// </summary>
        public IEnumerable<StationRecord> StationsOf(string userName)
        {
            return userName == null
                ? Enumerable.Empty<StationRecord>()
                : Stations.Where(x => x.Access.ContainsKey(userName)).ToList();
        }

        /// <summary>
        /// True when the client's version (the x-app-version header) is at least the minimum; a
        /// missing or unreadable version counts as 0.0.0.0.
        /// </summary>
        public bool IsSupported(string appVersion)
        {
            Version version;
            if (!Version.TryParse(appVersion ?? string.Empty, out version))
                version = new Version(0, 0, 0, 0);

            return version >= MinimumAppVersion;
        }

        /// <summary>
        /// The index of the next playable item after the given one, wrapping round; -1 when the
        /// library holds none.
        /// </summary>
        public static int NextPlayable(StationRecord station, int current)
        {
            for (int step = 1; step <= station.Media.Count; step++)
            {
                int index = (current + step + station.Media.Count) % station.Media.Count;
                if (station.Media[index].IsPlayable)
                    return index;
            }

            return -1;
        }

        private static string Required(XElement element, string attribute)
        {
            var value = (string)element.Attribute(attribute);
            if (string.IsNullOrEmpty(value))
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "The data file's <{0}> element lacks the {1} attribute.", element.Name, attribute));

            return value;
        }
    }
}
