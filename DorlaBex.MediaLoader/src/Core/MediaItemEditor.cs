/*
 * Opens a unit of work over a set of media items chosen by id, for editing together with their
 * moods, genres and media types. The constructor removes duplicate ids and waits on the async
 * command queue. It then creates one unit of work for media items, media types, genres, moods and
 * genre and mood collections. It builds the mood, genre and media type managers on that unit of
 * work and loads the items. Save commits that one unit of work, so item edits and changes made
 * through the managers are committed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaLoader.Model;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.InstanceCaches;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class MediaItemEditor : IMediaItemEditor
    {
        private readonly UnitOfWork _unitOfWork;
        private IList<MediaItem> _mediaItems;
        private readonly IMoodManager _moodManager;
        private readonly IGenreManager _genreManager;
        private readonly IMediaTypeManager _mediaTypeManager;

        public MediaItemEditor(IAsyncCommandManager asyncCommandManager, UnitOfWorkFactory unitOfWorkFactory,
                               IEnumerable<Guid> itemsToEdit)
        {
            // Duplicate ids are removed so that each item is requested only once.
            var idsToEdit = itemsToEdit.Distinct().ToList();
            asyncCommandManager.WaitForQueue();
            _unitOfWork = unitOfWorkFactory.NewUnitOfWork(
                new[] {typeof (IMediaItem), typeof (IMediaType), typeof (IGenre), typeof (IMood), typeof (IEnumerable<IGenre>), typeof(IEnumerable<IMood>)});

            // All three managers share _unitOfWork, so their changes are part of the same Commit
            // in Save.
            _moodManager = new MoodManager(_unitOfWork);
            _genreManager = new GenreManager(_unitOfWork);
            _mediaTypeManager = new MediaTypeManager(_unitOfWork);
            Load(idsToEdit);
        }

        public IEnumerable<IMediaItem> MediaItems
        {
            get { return _mediaItems.Cast<IMediaItem>(); }
        }

        public IMoodManager MoodManager
        {
            get { return _moodManager; }
        }

        public IGenreManager GenreManager
        {
            get { return _genreManager; }
        }

        public IMediaTypeManager MediaTypeManager
        {
            get { return _mediaTypeManager; }
        }

        public void Save()
        {
            _unitOfWork.Commit();
        }

        private void Load(IEnumerable<Guid> itemsToEdit)
        {
            var repository = _unitOfWork.CreateRepository<MediaItem>();
            // Materialised into a list, so MediaItems always reflects this one retrieval.
            _mediaItems = repository.Retrieve(itemsToEdit).ToList();
        }
    }
}
