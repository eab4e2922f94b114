/*
 * Manages the media types available within one unit of work. One constructor loads every media
 * type from the repository. The other copies supplied read-only types into new MediaType objects
 * and reattaches them to the unit of work. Either way, the result is kept in a tracking collection
 * created by the unit of work. AddOrRetrieve looks a type up by code and adds a new one only when
 * none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaLoader.Model;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class MediaTypeManager : IMediaTypeManager
    {
        private TrackingCollection<MediaType> _mediaTypes;

        public MediaTypeManager(UnitOfWork unitOfWork)
        {
            var error = unitOfWork.NullException("unitOfWork");

            if (error != null)
                throw error;

            Load(unitOfWork);
        }

        public MediaTypeManager(UnitOfWork unitOfWork, IEnumerable<IMediaTypeReadOnly> mediaTypes)
        {
            var error = unitOfWork.NullException("unitOfWork") ?? mediaTypes.NullException("mediaTypes");

            if (error != null)
                throw error;

            Load(unitOfWork, mediaTypes);
        }

        public IEnumerable<IMediaType> MediaTypes
        {
            get { return _mediaTypes.Cast<IMediaType>(); }
        }

        public IMediaType AddOrRetrieve(string mediaTypeCode, string mediaTypeName)
        {
            // Only the name is validated; the code is passed to Find as given.
            var error = mediaTypeName.NullOrEmpty("mediaTypeName");
            if (error != null)
                throw error;

            // Matching ignores case, so "MP3" finds an existing type with code "mp3" instead of
            // adding a second one.
            var mediaType = Find(mediaTypeCode);
            if (mediaType == null)
            {
                // A new type gets a fresh Guid and 0 as its last constructor argument. It is added
                // to the tracking collection, not saved directly.
                mediaType = new MediaType(Guid.NewGuid(), mediaTypeCode, mediaTypeName, 0);
                _mediaTypes.Add(mediaType);
            }

            return mediaType;
        }

        public void Load(UnitOfWork unitOfWork)
        {
            var repository = unitOfWork.CreateRepository<MediaType>();
            _mediaTypes = unitOfWork.CreateTrackingList(repository.RetrieveAll());
        }

        public void Load(UnitOfWork unitOfWork, IEnumerable<IMediaTypeReadOnly> mediaTypesReadOnly)
        {
            // Copies each read-only type into a MediaType, then reattaches the copies to the unit
            // of work's repository before tracking them.
            List<MediaType> mediaTypes = mediaTypesReadOnly.Select(x => new MediaType(x)).ToList();

            var repository = unitOfWork.CreateRepository<MediaType>();
            repository.ReAttach(mediaTypes);

            _mediaTypes = unitOfWork.CreateTrackingList(mediaTypes);
        }

        internal MediaType Find(string mediaTypeCode)
        {
            // Returns the first case-insensitive match, or null when there is none.
            return _mediaTypes.Where(x => string.Compare(x.TypeCode, mediaTypeCode, StringComparison.OrdinalIgnoreCase) == 0)
                .FirstOrDefault();
        }
    }
}
