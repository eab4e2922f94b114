/*
 * Holds the station's media items, genres, moods and media types in four in-memory caches and
 * keeps them in step with the database. Loading happens once, from the constructor through
 * StartModule, and always fills the genre, mood and media type caches before the items, because
 * every read-only item is built by looking its lookups up in those caches. Afterwards the caches
 * change only through the EntityUpdateEvent handlers registered in the constructor: writes made
 * here (Delete, StoreNewItems) or elsewhere come back as messages, and the handlers evict or
 * reread the named rows. Adding runs on a worker thread, one add at a time, reading tags, storing
 * new items in groups and handing every item out through a blocking collection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using NHibernate;
using MediaLoader.Model;
using DorlaBex.Callezo.Core;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Contracts.Exceptions;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// The station's media library held in memory as read-only items. Changes written through a
    /// unit of work or by the synchronizer reach it as entity update messages, and it reloads the
    /// rows named in them. New media files are read through the tag reader and stored in groups.
    /// </summary>
    internal sealed class MediaItemLibrary : IMediaItemLibrary, IMediaItemLibraryAdvanced, ICleanup
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set from the command line before the library is first created: load the library rows
        /// and their genre and mood links in bulk through stateless sessions.
        /// </summary>
        internal static bool _intialEnableFastLoad;

        /// <summary>
        /// Set from the command line before the library is first created: a location added again
        /// matches an item already in the library by its file name alone.
        /// </summary>
        internal static bool _initialmatchOnFilenameOnly;

        /// <summary>
        /// New items are written in groups of this size, each group in its own unit of work.
        /// </summary>
        private const int AddGroupSize = 50;

        /// <summary>
        /// The entity types given to every unit of work this class opens; they are the same six
        /// types the constructor registers update handlers for.
        /// </summary>
        private static readonly Type[] ExpectedTypes =
            new[] { typeof(IMediaItem), typeof(IMediaType), typeof(IGenre), typeof(IMood), typeof(IEnumerable<IGenre>), typeof(IEnumerable<IMood>) };

        private readonly ISessionFactory _sessionFactory;
        private readonly IAsyncCommandManager _asyncCommandManager;
        private readonly MessagePublisher _messagePublisher;
        private readonly UnitOfWorkFactory _unitOfWorkFactory;
        private readonly ITagReader _tagReader;
        private readonly IPlaylistReader _playlistReader;
        private readonly bool _enableFastLoad;
        private readonly bool _matchOnFilenameOnly;

        private readonly IInstanceCache<IMediaItemReadOnly> _mediaItemCache = new MediaItemCache();
        private readonly IInstanceCache<IGenreReadOnly> _genreCache = new GenreCache();
        private readonly IInstanceCache<IMoodReadOnly> _moodCache = new MoodCache();
        private readonly IInstanceCache<IMediaTypeReadOnly> _mediaTypeCache = new MediaTypeCache();

        private readonly object _loadLocker = new object();
        private readonly object _addLocker = new object();
        private bool _isLoaded;

        public MediaItemLibrary(ISessionFactory sessionFactory, IAsyncCommandManager asyncCommandManager,
                                MessagePublisher messagePublisher, UnitOfWorkFactory unitOfWorkFactory,
                                ITagReader tagReader, IPlaylistReader playlistReader)
        {
            // NullException gives an exception for a null argument, so the ?? chain keeps the
            // first one found and the checks stop there; with no nulls the whole chain is null.
            var ex = sessionFactory.NullException("sessionFactory") ??
                     asyncCommandManager.NullException("asyncCommandManager") ??
                     messagePublisher.NullException("messagePublisher") ??
                     unitOfWorkFactory.NullException("unitOfWorkFactory") ??
                     tagReader.NullException("tagReader") ??
                     playlistReader.NullException("playlistReader");
            if (ex != null) throw ex;

            _sessionFactory = sessionFactory;
            _asyncCommandManager = asyncCommandManager;
            _messagePublisher = messagePublisher;
            _unitOfWorkFactory = unitOfWorkFactory;
            _tagReader = tagReader;
            _playlistReader = playlistReader;
            // Copying the static flags here fixes the loading and matching behaviour for the life
            // of this instance.
            _enableFastLoad = _intialEnableFastLoad;
            _matchOnFilenameOnly = _initialmatchOnFilenameOnly;

            // Handlers are registered before StartModule loads, so changes published while loading
            // are not missed; Cleanup must unregister these same six pairs.
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IMediaItem), MediaItemChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IEnumerable<IGenre>), MediaItemLinksChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IEnumerable<IMood>), MediaItemLinksChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IGenre), GenreChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IMood), MoodChangedMessage);
            _messagePublisher.Register<EntityUpdateEvent>(typeof(IMediaType), MediaTypeChangedMessage);

            // Loading is synchronous, so the constructor returns only with all caches filled.
            StartModule();
        }

        #region Events

        /// <summary>
        /// The four set-changed events have no storage of their own; subscribing attaches directly
        /// to the matching cache's Changed event.
        /// </summary>
        public event EventHandler<SetChangedEventArgs<IGenreReadOnly>> GenreSetChanged
        {
            add { _genreCache.Changed += value; }
            remove { _genreCache.Changed -= value; }
        }

        public event EventHandler<SetChangedEventArgs<IMoodReadOnly>> MoodSetChanged
        {
            add { _moodCache.Changed += value; }
            remove { _moodCache.Changed -= value; }
        }

        public event EventHandler<SetChangedEventArgs<IMediaTypeReadOnly>> MediaTypeSetChanged
        {
            add { _mediaTypeCache.Changed += value; }
            remove { _mediaTypeCache.Changed -= value; }
        }

        public event EventHandler<SetChangedEventArgs<IMediaItemReadOnly>> MediaItemSetChanged
        {
            add { _mediaItemCache.Changed += value; }
            remove { _mediaItemCache.Changed -= value; }
        }

        /// <summary>
        /// Raised only by ReloadItems, for items that were already held before the reload.
        /// </summary>
        public event EventHandler<MediaItemsUpdatedEventArgs> MediaItemsUpdated;

        #endregion

        #region IMediaItemLibrary

        public IEnumerable<IGenreReadOnly> Genres
        {
            get { return _genreCache.RetrieveAll(); }
        }

        public IEnumerable<IMoodReadOnly> Moods
        {
            get { return _moodCache.RetrieveAll(); }
        }

        public IEnumerable<IMediaTypeReadOnly> MediaTypes
        {
            get { return _mediaTypeCache.RetrieveAll(); }
        }

        /// <summary>
        /// Loads the library the first time it is called; later calls do nothing.
        /// </summary>
        public void StartModule()
        {
            lock (_loadLocker)
            {
                // _isLoaded is set only after Load returns, so if Load throws a later call tries
                // the whole load again.
                if (_isLoaded)
                    return;

                Load();
                _isLoaded = true;
            }
        }

        public IEnumerable<IMediaItemReadOnly> RetrieveItems(IEnumerable<Guid> itemIds)
        {
            // ToList takes a snapshot, so later cache changes do not alter the returned sequence.
            return _mediaItemCache.Retrieve(itemIds).ToList();
        }

        public IMediaItemReadOnly RetrieveItem(Guid itemId)
        {
            return _mediaItemCache.Retrieve(itemId);
        }

        public IEnumerable<IMediaItemReadOnly> RetrieveAll()
        {
            return _mediaItemCache.RetrieveAll();
        }

        public IEnumerable<IMediaItemReadOnly> Search(Func<IEnumerable<IMediaItemReadOnly>, IEnumerable<IMediaItemReadOnly>> searchFunc)
        {
            var ex = searchFunc.NullException("searchFunc");
            if (ex != null) throw ex;

            // The function receives every held item and its result is materialized before
            // returning, so deferred filters run here and not later on the caller's enumeration.
            return searchFunc(RetrieveAll()).ToList();
        }

        public IMediaItemEditor Edit(IEnumerable<Guid> itemsToEdit)
        {
            var ex = itemsToEdit.NullException("itemsToEdit");
            if (ex != null) throw ex;

            // The editor is built from the ids alone and does not consult the cache; each call
            // returns a new editor.
            return new MediaItemEditor(_asyncCommandManager, _unitOfWorkFactory, itemsToEdit);
        }

        /// <summary>
        /// Deletes the items' rows; the library drops them when the removal is published.
        /// </summary>
        public void Delete(IEnumerable<Guid> itemsToRemove)
        {
            var ex = itemsToRemove.NullException("itemsToRemove");
            if (ex != null) throw ex;

            // Duplicate ids are dropped before the query; with no ids nothing is opened or
            // committed.
            var ids = itemsToRemove.Distinct().ToList();
            if (ids.Count == 0)
                return;

            // Waits for queued asynchronous commands before writing, so this delete does not
            // overlap them.
            _asyncCommandManager.WaitForQueue();
            using (var unitOfWork = _unitOfWorkFactory.NewUnitOfWork(ExpectedTypes))
            {
                var repository = unitOfWork.CreateRepository<MediaItem>();
                // Ids with no row give null from Retrieve and are filtered out, so unknown ids are
                // ignored rather than failing the delete.
                var rows = repository.Retrieve(ids).Where(x => x != null).ToList();
                repository.Delete(rows);
                unitOfWork.Commit();
            }
        }

        #endregion

        #region IMediaItemLibraryAdvanced

        public IAsyncHandlesWithItems<IMediaItemReadOnly> AddPlaylistsAsync(IEnumerable<MediaLocationInfo> playlists)
        {
            var ex = playlists.NullException("playlists");
            if (ex != null) throw ex;

            // Playlists that cannot be read give no locations.
            return AddAsync(playlists.SelectMany(x => _playlistReader.ReadPlaylist(x) ?? Enumerable.Empty<MediaLocationInfo>()));
        }

        public IAsyncHandlesWithItems<IMediaItemReadOnly> AddDirectoriesAsync(IEnumerable<DirectoryInfo> directories, bool includeSubdirectories)
        {
            var ex = directories.NullException("directories");
            if (ex != null) throw ex;

            return AddAsync(EnumerateMediaFiles(directories, includeSubdirectories));
        }

        public IAsyncHandlesWithItems<IMediaItemReadOnly> AddMediaLocationsAsync(IEnumerable<MediaLocationInfo> mediaLocations)
        {
            var ex = mediaLocations.NullException("mediaLocations");
            if (ex != null) throw ex;

            return AddAsync(mediaLocations);
        }

        /// <summary>
        /// The items are at hand in memory; ids the library does not hold are left out.
        /// </summary>
        public IAsyncHandlesWithItems<IMediaItemReadOnly> RetrieveItemsAsync(IEnumerable<Guid> itemIds, bool preserveOrderAndDuplicates)
        {
            var ex = itemIds.NullException("itemIds");
            if (ex != null) throw ex;

            // With preserveOrderAndDuplicates each id is looked up in turn: ids a, b, a, x where x
            // is unknown give A, B, A. Otherwise the ids are made distinct first and the same
            // input gives A and B once each.
            IEnumerable<IMediaItemReadOnly> items = preserveOrderAndDuplicates
                ? itemIds.Select(RetrieveItem).Where(x => x != null).ToList()
                : RetrieveItems(itemIds.Distinct());

            var handles = new AsyncHandlesWithItems<IMediaItemReadOnly>(_asyncCommandManager, items);
            // Nothing runs in the background, so progress is marked done before the handles are
            // returned.
            handles.Progress.SetDone();
            return handles;
        }

        public IAsyncResult DeleteItemsAsync(IEnumerable<Guid> itemIds)
        {
            // The ids are copied on the caller's thread, so later changes to the caller's sequence
            // do not reach the delete that runs on the task.
            var ids = itemIds.ToList();
            // The returned Task serves as the IAsyncResult; an exception from Delete stays on that
            // task.
            return System.Threading.Tasks.Task.Factory.StartNew(() => Delete(ids));
        }

        #endregion

        public void Cleanup()
        {
            _messagePublisher.Unregister<EntityUpdateEvent>(typeof(IMediaItem), MediaItemChangedMessage);
            _messagePublisher.Unregister<EntityUpdateEvent>(typeof(IEnumerable<IGenre>), MediaItemLinksChangedMessage);
            _messagePublisher.Unregister<EntityUpdateEvent>(typeof(IEnumerable<IMood>), MediaItemLinksChangedMessage);
            _messagePublisher.Unregister<EntityUpdateEvent>(typeof(IGenre), GenreChangedMessage);
            _messagePublisher.Unregister<EntityUpdateEvent>(typeof(IMood), MoodChangedMessage);
            _messagePublisher.Unregister<EntityUpdateEvent>(typeof(IMediaType), MediaTypeChangedMessage);
        }

        #region Loading

        private void Load()
        {
            // Genres, moods and media types are loaded first and the session is disposed before
            // the items are read, because building each item looks its lookups up in these caches.
            using (var stateless = _sessionFactory.OpenStatelessSession())
            {
                _genreCache.Cache(new StatelessRepository<GenreReadOnly>(stateless).RetrieveAll().Cast<IGenreReadOnly>().ToList());
                _moodCache.Cache(new StatelessRepository<MoodReadOnly>(stateless).RetrieveAll().Cast<IMoodReadOnly>().ToList());
                _mediaTypeCache.Cache(new StatelessRepository<MediaTypeReadOnly>(stateless).RetrieveAll().Cast<IMediaTypeReadOnly>().ToList());
            }

            List<IMediaItemReadOnly> items;
            // Fast load reads link rows in bulk; the other path reads the full MediaItem rows
            // through a normal session and builds each item from its own genre and mood sets.
            if (_enableFastLoad)
            {
                items = FastLoadAll();
            }
            else
            {
                using (var session = _sessionFactory.OpenSession())
                {
                    var rows = new Repository<MediaItem>(session).RetrieveAll();
                    items = rows.Select(BuildReadOnly).ToList();
                }
            }

            // All items go into the cache in one call, after every one has been built.
            _mediaItemCache.Cache(items);
            logger.InfoFormat(CultureInfo.InvariantCulture, "Media library loaded: {0} items", items.Count);
        }

        /// <summary>
        /// Reads the item rows and the genre and mood link rows each in one query and joins them in
        /// memory, instead of loading every item's genre and mood sets one item at a time.
        /// </summary>
        private List<IMediaItemReadOnly> FastLoadAll()
        {
            using (var stateless = _sessionFactory.OpenStatelessSession())
            {
                // Item rows and link rows are each read with one query on the same stateless
                // session.
                var rows = new StatelessRepository<MediaItem>(stateless).RetrieveAll();
                // A lookup returns an empty sequence for a missing key, so an item with no genre
                // or mood links gets empty sets instead of failing.
                var genreLinks = new StatelessRepository<MediaItemGenreRow>(stateless).RetrieveAll()
                    .ToLookup(x => x.MediaItemId, x => x.GenreId);
                var moodLinks = new StatelessRepository<MediaItemMoodRow>(stateless).RetrieveAll()
                    .ToLookup(x => x.MediaItemId, x => x.MoodId);

                return rows.Select(x => (IMediaItemReadOnly)new MediaItemReadOnly(
                        x,
                        ResolveMediaType(x.MediaType),
                        _genreCache.Retrieve(genreLinks[x.MediaItemId]),
                        _moodCache.Retrieve(moodLinks[x.MediaItemId])))
                    .ToList();
            }
        }

        /// <summary>
        /// Reads the rows of the given items again. Items new to the library are announced
        /// through MediaItemSetChanged, items already held are refreshed in place and announced
        /// through MediaItemsUpdated.
        /// </summary>
        private void ReloadItems(IEnumerable<Guid> itemIds)
        {
            // Duplicates are removed and an empty request returns before any session is opened,
            // which also covers a link message whose items are none of the held ones.
            var ids = itemIds.Distinct().ToList();
            if (ids.Count == 0)
                return;

            List<IMediaItemReadOnly> items;
            using (var session = _sessionFactory.OpenSession())
            {
                // Ids whose rows are gone give null and are skipped, so the cache is not filled
                // with them.
                var rows = new Repository<MediaItem>(session).Retrieve(ids).Where(x => x != null).ToList();
                // Must run before BuildReadOnly, which resolves genres, moods and media types only
                // from the caches.
                LoadMissingLookups(rows);
                items = rows.Select(BuildReadOnly).ToList();
            }

            // Taken before Cache is called, so it records which items were held before this
            // reload; afterwards every reloaded id would look held.
            var existingIds = new HashSet<Guid>(_mediaItemCache.Retrieve(items.Select(x => x.MediaItemId)).Select(x => x.MediaItemId));
            var cached = _mediaItemCache.Cache(items);

            // Reloading a and b when only a was held gives updated = [a]; b is new and reaches
            // subscribers only through the cache's own Changed event.
            var updated = cached.Where(x => existingIds.Contains(x.MediaItemId)).ToList();
            if (updated.Count > 0)
            {
                // The handler is copied to a local so an unsubscribe on another thread between the
                // null test and the call cannot leave a null delegate.
                var handler = MediaItemsUpdated;
                if (handler != null)
                    handler(this, new MediaItemsUpdatedEventArgs(updated));
            }
        }

        /// <summary>
        /// Genres, moods and media types written in the same commit as the items are announced
        /// after them, so they are read here first when the caches do not hold them yet.
        /// </summary>
        private void LoadMissingLookups(IEnumerable<MediaItem> rows)
        {
            // Only ids the caches lack are gathered, so normally no extra read happens.
            var genreIds = rows.SelectMany(x => x.GenreSet.Items).Select(x => x.GenreId).Distinct()
                .Where(x => _genreCache.Retrieve(x) == null).ToList();
            var moodIds = rows.SelectMany(x => x.MoodSet.Items).Select(x => x.MoodId).Distinct()
                .Where(x => _moodCache.Retrieve(x) == null).ToList();
            var mediaTypeIds = rows.Where(x => x.MediaType != null).Select(x => x.MediaType.MediaTypeId).Distinct()
                .Where(x => _mediaTypeCache.Retrieve(x) == null).ToList();

            // Returns before opening a stateless session when every lookup is already cached.
            if (genreIds.Count == 0 && moodIds.Count == 0 && mediaTypeIds.Count == 0)
                return;

            using (var stateless = _sessionFactory.OpenStatelessSession())
            {
                if (genreIds.Count > 0)
                    _genreCache.Cache(new StatelessRepository<GenreReadOnly>(stateless).Retrieve(genreIds).Cast<IGenreReadOnly>().ToList());
                if (moodIds.Count > 0)
                    _moodCache.Cache(new StatelessRepository<MoodReadOnly>(stateless).Retrieve(moodIds).Cast<IMoodReadOnly>().ToList());
                if (mediaTypeIds.Count > 0)
                    _mediaTypeCache.Cache(new StatelessRepository<MediaTypeReadOnly>(stateless).Retrieve(mediaTypeIds).Cast<IMediaTypeReadOnly>().ToList());
            }
        }

        /// <summary>
        /// The read-only item pairs the row with cached lookup instances found by id.
        /// </summary>
        private IMediaItemReadOnly BuildReadOnly(MediaItem row)
        {
            return new MediaItemReadOnly(
                row,
                ResolveMediaType(row.MediaType),
                _genreCache.Retrieve(row.GenreSet.Items.Select(x => x.GenreId)),
                _moodCache.Retrieve(row.MoodSet.Items.Select(x => x.MoodId)));
        }

        private IMediaTypeReadOnly ResolveMediaType(IMediaType mediaType)
        {
            // An item without a media type gets a null one.
            return mediaType == null ? null : _mediaTypeCache.Retrieve(mediaType.MediaTypeId);
        }

        #endregion

        #region Change messages

        private void MediaItemChangedMessage(EntityUpdateEvent eventData)
        {
            // Removed rows are only evicted; any other change rereads them so the cache holds the
            // committed values.
            if (eventData.ChangeType == DirtyType.Remove)
            {
                _mediaItemCache.Evict(eventData.ChangedItemIds);
            }
            else
            {
                ReloadItems(eventData.ChangedItemIds);
            }
        }

        /// <summary>
        /// The genre and mood links are keyed by the media item, so any change to them reloads the
        /// items.
        /// </summary>
        private void MediaItemLinksChangedMessage(EntityUpdateEvent eventData)
        {
            // Only items already held are reloaded; the filter is lazy and runs when ReloadItems
            // makes the ids distinct. Link changes for items not yet held are left to the item's
            // own message.
            ReloadItems(eventData.ChangedItemIds.Where(x => _mediaItemCache.Retrieve(x) != null));
        }

        private void GenreChangedMessage(EntityUpdateEvent eventData)
        {
            if (eventData.ChangeType == DirtyType.Remove)
            {
                // Removed genres are evicted and nothing is reread; the same pattern holds for
                // moods and media types below.
                _genreCache.Evict(eventData.ChangedItemIds);
                return;
            }

            using (var stateless = _sessionFactory.OpenStatelessSession())
            {
                // Added or changed genres are reread and cached again; items holding the genre are
                // not rebuilt by this handler.
                _genreCache.Cache(new StatelessRepository<GenreReadOnly>(stateless).Retrieve(eventData.ChangedItemIds).Cast<IGenreReadOnly>().ToList());
            }
        }

        private void MoodChangedMessage(EntityUpdateEvent eventData)
        {
            if (eventData.ChangeType == DirtyType.Remove)
            {
                _moodCache.Evict(eventData.ChangedItemIds);
                return;
            }

            using (var stateless = _sessionFactory.OpenStatelessSession())
            {
                _moodCache.Cache(new StatelessRepository<MoodReadOnly>(stateless).Retrieve(eventData.ChangedItemIds).Cast<IMoodReadOnly>().ToList());
            }
        }

        private void MediaTypeChangedMessage(EntityUpdateEvent eventData)
        {
            if (eventData.ChangeType == DirtyType.Remove)
            {
                _mediaTypeCache.Evict(eventData.ChangedItemIds);
                return;
            }

            using (var stateless = _sessionFactory.OpenStatelessSession())
            {
                _mediaTypeCache.Cache(new StatelessRepository<MediaTypeReadOnly>(stateless).Retrieve(eventData.ChangedItemIds).Cast<IMediaTypeReadOnly>().ToList());
            }
        }

        #endregion

        #region Adding

        /// <summary>
        /// Starts the add on a worker and returns at once. The items come out through the handles'
        /// Items as they are found or stored, each location once; enumerating them blocks until
        /// the add is done or cancelled.
        /// </summary>
        private IAsyncHandlesWithItems<IMediaItemReadOnly> AddAsync(IEnumerable<MediaLocationInfo> locations)
        {
            // The blocking collection lets callers consume items as they are produced, while the
            // worker keeps adding.
            var results = new BlockingCollection<IMediaItemReadOnly>();
            var handles = new AsyncHandlesWithItems<IMediaItemReadOnly>(_asyncCommandManager, results);
            var token = handles.TokenSource.Token;
            var progress = handles.Progress;

            // CancellationToken.None lets the task start even after cancellation, so its finally
            // block always runs; cancellation is seen through the token inside AddLocations.
            // LongRunning hints that the add gets a thread of its own.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    progress.SetIndeterminateState(true);
                    AddLocations(locations, results, token);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation and failures are logged and not rethrown; the caller keeps only
                    // the items already handed out.
                    logger.Info("Adding media items was cancelled");
                }
                catch (Exception ex)
                {
                    logger.Error("Adding media items failed", ex);
                }
                finally
                {
                    // CompleteAdding ends any blocking enumeration of Items, whether the add
                    // finished, was cancelled or failed; without it consumers would wait forever.
                    results.CompleteAdding();
                    progress.SetDone();
                }
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            return handles;
        }

        private void AddLocations(IEnumerable<MediaLocationInfo> locations, BlockingCollection<IMediaItemReadOnly> results, CancellationToken token)
        {
            // One add at a time, so the same file added twice at once is stored once.
            lock (_addLocker)
            {
                // Keys are compared ignoring case; when two held items share a key, the first one
                // found is kept.
                var known = new Dictionary<string, IMediaItemReadOnly>(StringComparer.OrdinalIgnoreCase);
                foreach (var item in RetrieveAll())
                {
                    var key = LocationKey(item.MediaLocation);
                    if (key != null && !known.ContainsKey(key))
                        known.Add(key, item);
                }

                var pending = new List<MediaItemInfo>();
                foreach (var location in locations)
                {
                    // Checked before each location, so a cancel stops between locations; pending
                    // items read but not yet stored are dropped, while groups already stored stay
                    // in the library.
                    token.ThrowIfCancellationRequested();
                    if (location == null)
                        continue;

                    var key = LocationKey(location.RawMediaLocation);
                    IMediaItemReadOnly existing;
                    // A key mapped to null marks a location already read in this add but not yet
                    // stored: for locations a, b, a (both new) the second a is skipped, and a and
                    // b are stored together at the end.
                    if (key != null && known.TryGetValue(key, out existing))
                    {
                        // A location repeated within this add is stored and handed out once.
                        if (existing != null)
                        {
                            // Items go out in the locations' order (a playlist's order), so the
                            // new items before this one are stored first.
                            if (pending.Count > 0)
                            {
                                StoreNewItems(pending, known, results);
                                pending = new List<MediaItemInfo>();
                            }
                            results.Add(existing);
                        }
                        continue;
                    }

                    // Tags are read only for locations not matched above, so known files are never
                    // reread.
                    var info = ReadTags(location);
                    if (info == null)
                        continue;

                    // A location with no key (empty) is never matched, so each one is read and
                    // stored.
                    if (key != null)
                        known.Add(key, null);
                    pending.Add(info);

                    // A full group is written at once: 120 new locations are stored as 50, 50 and
                    // then the last 20 after the loop.
                    if (pending.Count >= AddGroupSize)
                    {
                        StoreNewItems(pending, known, results);
                        pending = new List<MediaItemInfo>();
                    }
                }

                if (pending.Count > 0)
                    StoreNewItems(pending, known, results);
            }
        }

        /// <summary>
        /// The key two locations must share to be the same item: the full location, or its file
        /// name alone when matching on file names.
        /// </summary>
        private string LocationKey(string mediaLocation)
        {
            if (string.IsNullOrEmpty(mediaLocation))
                return null;

            if (_matchOnFilenameOnly)
            {
                // Matching on file names lets a moved file match the held item: C:\a\song.mp3 and
                // D:\b\SONG.mp3 share the key song.mp3, case being ignored by the dictionary. A
                // location without a file name falls back to the full text.
                var fileName = new MediaLocationInfo(mediaLocation).FileMediaLocation;
                if (fileName != null)
                    return fileName.Name;
            }

            return mediaLocation;
        }

        /// <summary>
        /// Null when no tag reader strategy handles the location or the file is DRM protected;
        /// both are logged and the location is left out.
        /// </summary>
        private MediaItemInfo ReadTags(MediaLocationInfo location)
        {
            var info = new MediaItemInfo(location);
            try
            {
                // The cast throws if the reader is not an ITagReaderAdvanced; that and any error
                // other than DrmProtectedException end the whole add and are logged by AddAsync.
                var tagReader = (ITagReaderAdvanced)_tagReader;
                if (!tagReader.Read(location, info))
                {
                    logger.Warn("No tag reader handles the location, skipped: " + location);
                    return null;
                }
            }
            catch (DrmProtectedException ex)
            {
                logger.Warn(ex.Message, ex);
                return null;
            }

            return info;
        }

        /// <summary>
        /// Writes one group of new items with their media types, genres and moods in one unit of
        /// work. The commit's messages put the items in the library; they are then handed out and
        /// announced to the upload observer.
        /// </summary>
        private void StoreNewItems(List<MediaItemInfo> infos, Dictionary<string, IMediaItemReadOnly> known, BlockingCollection<IMediaItemReadOnly> results)
        {
            var newIds = new List<Guid>();

            // Waits for queued asynchronous commands before opening the unit of work, as Delete
            // does.
            _asyncCommandManager.WaitForQueue();
            using (var unitOfWork = _unitOfWorkFactory.NewUnitOfWork(ExpectedTypes))
            {
                // The three managers share this unit of work, so media types, genres and moods
                // created for the items are committed together with them.
                var mediaTypeManager = new MediaTypeManager(unitOfWork);
                var genreManager = new GenreManager(unitOfWork);
                var moodManager = new MoodManager(unitOfWork);

                var newItems = new List<MediaItem>();
                foreach (var info in infos)
                {
                    var mediaType = mediaTypeManager.AddOrRetrieve(info.MediaTypeCode, info.MediaTypeName);
                    // Distinct removes repeats among the returned genres, such as a genre tagged
                    // twice, when AddOrRetrieve gives the same instance for it; moods are handled
                    // alike.
                    var genres = info.Genres.Select(x => genreManager.AddOrRetrieve(x)).Distinct().ToList();
                    var moods = info.Moods.Select(x => moodManager.AddOrRetrieve(x)).Distinct().ToList();

                    var mediaItem = new MediaItem(Guid.NewGuid(), info, mediaType, genres, moods, null, null);
                    newItems.Add(mediaItem);
                    newIds.Add(mediaItem.MediaItemId);
                }

                // All items of the group are saved and committed once, so the group is written
                // together or fails together.
                unitOfWork.CreateRepository<MediaItem>().Save(newItems);
                unitOfWork.Commit();
            }

            // Items are read back from the cache, which the commit's messages have filled through
            // ReloadItems; an id not yet cached is left out of the results.
            var added = RetrieveItems(newIds).ToList();
            foreach (var item in added)
            {
                var key = LocationKey(item.MediaLocation);
                // Replacing the null marker with the stored item lets a later repeat of the
                // location hand this item out instead of skipping it.
                if (key != null)
                    known[key] = item;
                results.Add(item);
            }

            if (added.Count > 0)
                _messagePublisher.Publish(typeof(List<IMediaItemReadOnly>), added);
        }

        /// <summary>
        /// The files of the directories whose extension a tag reader strategy supports.
        /// </summary>
        private IEnumerable<MediaLocationInfo> EnumerateMediaFiles(IEnumerable<DirectoryInfo> directories, bool includeSubdirectories)
        {
            // Extensions are compared ignoring case against each file's Extension text.
            var extensions = new HashSet<string>(_tagReader.SupportedFileExtensions.Select(x => x.Ext), StringComparer.OrdinalIgnoreCase);
            var searchOption = includeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            // An iterator: the directories are scanned lazily on the add worker, inside
            // AddLocations' loop and its lock, not when AddDirectoriesAsync is called.
            foreach (var directory in directories)
            {
                // Null and missing directories are skipped instead of ending the scan.
                if (directory == null || !directory.Exists)
                    continue;

                foreach (var file in directory.EnumerateFiles("*", searchOption))
                {
                    if (extensions.Contains(file.Extension))
                        yield return new MediaLocationInfo(file);
                }
            }
        }

        #endregion
    }
}
