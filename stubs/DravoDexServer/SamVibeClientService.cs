// Stand-in for the service's server (DravoDexServer): this file is the WCF client service
// (ISamVibeClientService), serving the stations of the data file and keeping their running state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using DorlaBex.MediaLoader.Contracts;
using DravoDex.DravoDexApi.SamVibeClientService;

namespace DravoDexServer
{
    /// <summary>
    /// The client service. The binding carries no user (basicHttpBinding with security None:
    /// Mono has no WCF message security and its client sends no ClientCredentials over it), so
    /// every call acts for the user who last signed in through the REST call; a station that user
    /// may not manage, or no signed-in user at all, gives an AuthenticationFault. Other faults
    /// carry their message (Mono's WCF passes on only the faults a contract declares otherwise).
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public sealed class SamVibeClientService : ISamVibeClientService
    {
        private const string APP_VERSION_HTTP_HEADER = "x-app-version";

        private readonly ServerData data;
        private readonly ClientDatabaseStore databases;

        public SamVibeClientService(ServerData data, ClientDatabaseStore databases)
        {
            this.data = data;
            this.databases = databases;
        }

        public SamVibeStation[] RetrieveStations()
        {
            CheckVersion(data);
            var user = SignedInUser();
            lock (data.SyncRoot)
            {
                return data.StationsOf(user).Select(x => ToContract(x, user)).ToArray();
            }
        }

        public SamVibeStation RetrieveStation(int stationId)
        {
            throw new NotSupportedException();
        }

        public void StopStation(int stationId)
        {
            CheckVersion(data);
            lock (data.SyncRoot)
            {
                var station = StationOf(SignedInUser(), stationId, ResourcePermissions.StartStopStation);
                station.IsStarted = false;
                station.CurrentTrack = -1;
                station.Log(LogLevel.Info, "Station {0} stopped.", stationId);
            }
        }

        /// <summary>
        /// Starts the station on the first playable item of its library, recorded as a play. A
        /// station without the minimum ad space gives MinimumAdSpaceRequiredFault, and one with
        /// nothing playable ValidMediaItemNotFoundFault. Starting a running station keeps it on
        /// its item.
        /// </summary>
        public void StartStation(int stationId)
        {
            CheckVersion(data);
            lock (data.SyncRoot)
            {
                var station = StationOf(SignedInUser(), stationId, ResourcePermissions.StartStopStation);
                if (!station.HasMinimumAdSpace)
                {
                    station.Log(LogLevel.Warn, "Station {0} was not started: it does not have the minimum ad space required.", stationId);
                    throw new FaultException<MinimumAdSpaceRequiredFault>(new MinimumAdSpaceRequiredFault(), new FaultReason("The station does not have the minimum ad space required to start."));
                }

                if (!station.IsStarted)
                {
                    var first = ServerData.NextPlayable(station, -1);
                    if (first < 0)
                    {
                        station.Log(LogLevel.Warn, "Station {0} was not started: its library holds no playable media item.", stationId);
                        throw new FaultException<ValidMediaItemNotFoundFault>(new ValidMediaItemNotFoundFault(), new FaultReason("The station's library holds no playable media item."));
                    }

                    station.IsStarted = true;
                    station.CurrentTrack = first;
                    RecordPlay(station);
                }

                var onAir = station.Media[station.CurrentTrack];
                station.Log(LogLevel.Info, "Station {0} started: {1} - {2}", stationId, onAir.Artist, onAir.Title);
            }
        }

        /// <summary>
        /// Moves a running station on to the next playable item of its library, recorded as a
        /// play; a stopped station has nothing on air, so nothing changes.
        /// </summary>
        public void SkipToNextTrack(int stationId)
        {
            CheckVersion(data);
            lock (data.SyncRoot)
            {
                var station = StationOf(SignedInUser(), stationId, ResourcePermissions.Skip);
                if (station.IsStarted)
                {
                    station.CurrentTrack = ServerData.NextPlayable(station, station.CurrentTrack);
                    RecordPlay(station);
                    var onAir = station.Media[station.CurrentTrack];
                    station.Log(LogLevel.Info, "Station {0} skipped to: {1} - {2}", stationId, onAir.Artist, onAir.Title);
                }
            }
        }

        public StationStatus RetrieveStationStatus(long stationServiceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The station's state, with the listeners of the data file while it runs and none while
        /// it is stopped.
        /// </summary>
        public StationStatus RetrieveStationStatusv2(int stationId)
        {
            CheckVersion(data);
            lock (data.SyncRoot)
            {
                var station = StationOf(SignedInUser(), stationId, ResourcePermissions.None);
                return station.IsStarted
                    ? new StationStatus(station.Listeners, StationState.Running)
                    : new StationStatus(0, StationState.Stopped);
            }
        }

        public string RetrieveClientDatabaseUrl(int stationId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Starts building the station's client database and returns at once the address it will
        /// be downloaded from; the address answers 404 until the package is ready.
        /// </summary>
        public string RetrieveClientDatabaseUrlAsync(int stationId)
        {
            CheckVersion(data);
            var station = StationForDatabase(stationId);
            var id = databases.BeginBuild(station.Id, station.MediaLibraryId);
            return DownloadUrl(id);
        }

        public long RetrieveMaximumStorageSize(int stationId)
        {
            CheckVersion(data);
            lock (data.SyncRoot)
            {
                return StationOf(SignedInUser(), stationId, ResourcePermissions.None).MaximumStorageSize;
            }
        }

        public string[] GenerateToken(int stationId)
        {
            throw new NotSupportedException();
        }

        private StationRecord StationForDatabase(int stationId)
        {
            lock (data.SyncRoot)
            {
                return StationOf(SignedInUser(), stationId, ResourcePermissions.None);
            }
        }

        /// <summary>
        /// Refuses a client older than the data file's minimum version, read from the
        /// x-app-version header of the HTTP request (the sync service's calls too).
        /// </summary>
        internal static void CheckVersion(ServerData data)
        {
            string appVersion = null;
            object property;
            if (OperationContext.Current.IncomingMessageProperties.TryGetValue(HttpRequestMessageProperty.Name, out property))
                appVersion = ((HttpRequestMessageProperty)property).Headers[APP_VERSION_HTTP_HEADER];

            if (!data.IsSupported(appVersion))
                throw new FaultException<VersionFault>(new VersionFault(), new FaultReason("Application update required."));
        }

        private string SignedInUser()
        {
            var user = data.SignedInUser;
            if (user == null)
                throw new FaultException<AuthenticationFault>(new AuthenticationFault(), new FaultReason("No user has signed in."));

            return user;
        }

        /// <summary>
        /// The station, when the user may manage it with the given rights; else an
        /// AuthenticationFault. Call under the data's lock.
        /// </summary>
        private StationRecord StationOf(string user, int stationId, ResourcePermissions required)
        {
            var station = data.StationsOf(user).FirstOrDefault(x => x.Id == stationId);
            if (station == null || (station.Access[user] & required) != required)
                throw new FaultException<AuthenticationFault>(new AuthenticationFault(),
                    new FaultReason(string.Format(CultureInfo.InvariantCulture, "User {0} may not do this on station {1}.", user, stationId)));

            return station;
        }

        /// <summary>
        /// Records the item going on air as a play in the station's history, which the sync
        /// service sends down. Call under the data's lock.
        /// </summary>
        private static void RecordPlay(StationRecord station)
        {
            var item = station.Media[station.CurrentTrack];
            station.Library.Put("HistoryItem", new Dictionary<string, object>
            {
                { "HistoryItemId", Guid.NewGuid() },
                { "DatePlayed", DateTime.UtcNow },
                { "MediaItemId", item.Id },
                { "Artist", item.Artist },
                { "Title", item.Title },
                { "StationReferenceId", (long)station.Id },
                { "Performances", station.Listeners }
            });
        }

        private static SamVibeStation ToContract(StationRecord station, string user)
        {
            return new SamVibeStation
            {
                StationId = station.Id,
                StationName = station.Name,
                StationDescription = station.Description,
                LogoUrl = station.LogoUrl,
                WebsiteUrl = station.WebsiteUrl,
                IsStarted = station.IsStarted,
                Permissions = station.Access[user]
            };
        }

        /// <summary>
        /// The download address on the host the client called, under the REST prefix.
        /// </summary>
        private static string DownloadUrl(string id)
        {
            var to = OperationContext.Current.IncomingMessageHeaders.To;
            return string.Format(CultureInfo.InvariantCulture, "{0}://{1}/samvibeapi/clientdatabase/{2}", to.Scheme, to.Authority, id);
        }
    }
}
