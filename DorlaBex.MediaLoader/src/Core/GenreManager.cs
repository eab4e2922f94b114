/*
 * Keeps the set of genres for one unit of work as a change-tracked list and hands out existing or
 * new genre objects by name. The list is loaded either from the database through a repository or
 * from supplied read-only genres, which are copied and reattached to the session. Genres created
 * by AddOrRetrieve go into the tracking list, so they are written when the unit of work commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaLoader.Model;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class GenreManager : IGenreManager
    {
        /// <summary>
        /// Created through the unit of work, so genres added to it are saved by that unit of work's
        /// commit.
        /// </summary>
        private Persistence.TrackingCollection<Genre> _genres;

        public GenreManager(Persistence.UnitOfWork unitOfWork)
        {
            var exception = ErrorGenerator.NullException(unitOfWork, "unitOfWork");
            if (exception != null)
            {
                throw exception;
            }

            Load(unitOfWork);
        }

        /// <summary>
        /// Builds the list from genres already held in memory instead of querying the database.
        /// </summary>
        public GenreManager(Persistence.UnitOfWork unitOfWork, IEnumerable<IGenreReadOnly> genres)
        {
            var exception = ErrorGenerator.NullException(unitOfWork, "unitOfWork")
                            ?? ErrorGenerator.NullException(genres, "genres");

            if (exception != null)
            {
                throw exception;
            }

            Load(unitOfWork, genres);
        }

        #region IGenreManager Members

        public IEnumerable<IGenre> Genres
        {
            get { return _genres.Cast<IGenre>(); }
        }

        public IGenre AddOrRetrieve(string genreName)
        {
            var exception = ErrorGenerator.NullOrEmpty(genreName, "genreName");
            if (exception != null)
            {
                throw exception;
            }

            // Lookup ignores case, so asking for "rock" returns an existing "Rock" and does not
            // create a duplicate.
            Genre genre = Find(genreName);
            if (genre == null)
            {
                genre = new Genre(genreName, true);
                _genres.Add(genre);
            }

            return genre;
        }

        #endregion

        private void Load(Persistence.UnitOfWork unitOfWork)
        {
            var repository = unitOfWork.CreateRepository<Genre>();
            _genres = unitOfWork.CreateTrackingList(repository.RetrieveAll());
        }

        private void Load(Persistence.UnitOfWork unitOfWork, IEnumerable<IGenreReadOnly> genresReadOnly)
        {
            // Each read-only genre is copied into a new Genre and then reattached to the session,
            // so later changes are tracked against existing rows rather than treated as inserts.
            var genreList = genresReadOnly.Select(x => new Genre(x)).ToList();

            unitOfWork.CreateRepository<Genre>().ReAttach(genreList);

            _genres = unitOfWork.CreateTrackingList(genreList);
        }

        internal Genre Find(string genreName)
        {
            // Returns the first case-insensitive match, or null when none exists.
            return _genres.Where(x => String.Compare(x.Name, genreName, StringComparison.OrdinalIgnoreCase) == 0).
                FirstOrDefault();
        }
    }
}
