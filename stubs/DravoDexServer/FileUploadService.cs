// Stand-in for the service's server (DravoDexServer): this file is the WCF file upload service
// (IFileUploadService) of the media locker: it hands out the blob address of an upload, checks the
// station's storage and puts the finished file into the station's library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using DorlaBex.MediaLoader.Contracts;
using DravoDex.DravoDexApi.FileUploadService;

namespace DravoDexServer
{
    /// <summary>
    /// The file upload service. As with the client service, the calls act for the user who last
    /// signed in; a station that user may not add media to gives a StationNotFoundFault (the only
    /// fault of the contract for it). A station whose uploaded files fill its maximum storage size
    /// gives a StorageLimitFault.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public sealed class FileUploadService : IFileUploadService
    {
        /// <summary>The status of an item whose upload has begun and not yet completed.</summary>
        private const MediaStatus Uploading = (MediaStatus)200;

        private readonly ServerData data;
        private readonly MediaLocker mediaLocker;

        public FileUploadService(ServerData data, MediaLocker mediaLocker)
        {
            this.data = data;
            this.mediaLocker = mediaLocker;
        }

        /// <summary>
        /// Begins the upload of the item's file: the item is (or becomes) one of the station's
        /// library, uploading; returns the blob address the blocks are put to.
        /// </summary>
        public string InitializeUploadv3(int stationId, Guid mediaItemId)
        {
            lock (data.SyncRoot)
            {
                var station = StationOf(stationId);
                if (StorageUsed(station) >= station.MaximumStorageSize)
                    throw StorageLimit(station);

                var item = station.Media.FirstOrDefault(x => x.Id == mediaItemId);
                if (item == null)
                {
                    item = new MediaItemRecord { Id = mediaItemId, Artist = string.Empty, Title = string.Empty };
                    station.Media.Add(item);
                }

                item.Status = Uploading;
            }

            return mediaLocker.Open(OperationContext.Current.IncomingMessageHeaders.To, stationId, mediaItemId);
        }

        public void UploadBlockv3(int stationId, Guid mediaItemId, byte[] data, int blockId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Joins the blocks into the item's file; the item is then uploaded, in its library row
        /// too, and an item the upload added takes the artist and title of the file's tags. A
        /// file that does not fit into the station's storage is dropped with a StorageLimitFault.
        /// </summary>
        public void UploadCompletedv3(int stationId, Guid mediaItemId, string contentType, int totalBlocks, string fileExtension)
        {
            lock (data.SyncRoot)
            {
                StationOf(stationId);
            }

            var file = mediaLocker.Commit(stationId, mediaItemId, totalBlocks);
            var tags = ReadTags(file, fileExtension);
            lock (data.SyncRoot)
            {
                var station = StationOf(stationId);
                var item = station.Media.First(x => x.Id == mediaItemId);
                var replaced = item.File == null ? 0 : item.File.LongLength;
                if (StorageUsed(station) - replaced + file.LongLength > station.MaximumStorageSize)
                    throw StorageLimit(station);

                item.File = file;
                item.ContentType = contentType;
                item.FileExtension = fileExtension;
                item.Status = MediaStatus.Uploaded;
                if (item.Artist.Length == 0 && item.Title.Length == 0 && tags != null)
                {
                    item.Artist = tags.FirstPerformer ?? string.Empty;
                    item.Title = tags.Title ?? string.Empty;
                }

                station.Library.Put("MediaItem", new Dictionary<string, object> { { "MediaItemId", mediaItemId }, { "MediaStatus", (long)item.Status } });
                station.Log(LogLevel.Info, "Station {0} received {1}{2} ({3} bytes).", stationId, mediaItemId, fileExtension, file.Length);
            }
        }

        /// <summary>
        /// The station, when the signed-in user may add media to it. Call under the data's lock.
        /// </summary>
        private StationRecord StationOf(int stationId)
        {
            var user = data.SignedInUser;
            var station = data.StationsOf(user).FirstOrDefault(x => x.Id == stationId);
            if (station == null || (station.Access[user] & ResourcePermissions.AddEditMedia) != ResourcePermissions.AddEditMedia)
                throw new FaultException<StationNotFoundFault>(new StationNotFoundFault(),
                    new FaultReason(string.Format(CultureInfo.InvariantCulture, "Station {0} is not one the user may upload to.", stationId)));

            return station;
        }

        /// <summary>
        /// The tags of the uploaded file, read as the client's tag reader reads them; null when
        /// its format has none that TagLib reads.
        /// </summary>
        private static TagLib.Tag ReadTags(byte[] file, string fileExtension)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + fileExtension);
            try
            {
                File.WriteAllBytes(path, file);
                using (var tagged = TagLib.File.Create(path))
                {
                    return tagged.Tag;
                }
            }
            catch (TagLib.UnsupportedFormatException)
            {
                return null;
            }
            catch (TagLib.CorruptFileException)
            {
                return null;
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The bytes of the station's uploaded files.
        /// </summary>
        private static long StorageUsed(StationRecord station)
        {
            return station.Media.Where(x => x.File != null).Sum(x => x.File.LongLength);
        }

        private static FaultException<StorageLimitFault> StorageLimit(StationRecord station)
        {
            return new FaultException<StorageLimitFault>(new StorageLimitFault { MediaLibraryId = station.MediaLibraryId },
                new FaultReason("The station's storage is full."));
        }
    }
}
