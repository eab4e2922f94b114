/*
 * Keeps a unit-of-work tracking list of moods and hands out moods by name, reusing an existing one
 * or creating a new one. The list is filled either from the repository or from copies of
 * caller-supplied read-only moods. Both constructors check their arguments and then call Load,
 * which replaces the whole list. AddOrRetrieve looks names up through Find, so a name already
 * present is returned instead of being added again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;
using Model = MediaLoader.Model;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// This class implements IMoodManager which provides some management
    /// elements for moods.
    /// </summary>
    internal sealed class MoodManager : IMoodManager
    {
        #region Field(s)

        private TrackingCollection<Model.Mood> _moods;

        #endregion


        #region Constructor(s)

        public MoodManager(UnitOfWork unitOfWork)
        {
            var error = ErrorGenerator.NullException(unitOfWork, "unitOfWork");
            if (error != null) throw error;
            Load(unitOfWork);
        }

        public MoodManager(UnitOfWork unitOfWork, IEnumerable<IMoodReadOnly> moods)
        {
            // The ?? operator keeps the first non-null error, so a null unitOfWork is reported
            // even when moods is also null.
            var error = ErrorGenerator.NullException(unitOfWork, "unitOfWork") ?? ErrorGenerator.NullException(moods, "moods");
            if (error != null) throw error;

            Load(unitOfWork, moods);
        }

        #endregion

        #region Interface IMoodManager Implementation

        public IEnumerable<IMood> Moods
        {
            get { return _moods.Cast<IMood>(); }
        }

        public IMood AddOrRetrieve(string moodName)
        {
            var error = ErrorGenerator.NullOrEmpty(moodName, "moodName");
            if (error != null)
                throw error;

            // Find ignores case, so "Calm" returns an existing "calm" mood rather than creating a
            // second one.
            var mood = Find(moodName);
            if (mood == null)
            {
                mood = new Model.Mood(moodName, true);
                _moods.Add(mood);
            }

            return mood;
        }

        #endregion

        public void Load(UnitOfWork unitOfWork)
        {
            var repository = unitOfWork.CreateRepository<Model.Mood>();
            _moods = unitOfWork.CreateTrackingList(repository.RetrieveAll());
        }
        public void Load(UnitOfWork unitOfWork, IEnumerable<IMoodReadOnly> moodsReadOnly)
        {
            var tmpList = moodsReadOnly.Select(x => new Model.Mood(x)).ToList();

            var repository = unitOfWork.CreateRepository<Model.Mood>();
            // The new Mood copies are reattached to the repository before the tracking list wraps
            // them.
            repository.ReAttach(tmpList);
            _moods = unitOfWork.CreateTrackingList(tmpList);
        }

        internal Model.Mood Find(string moodName)
        {
            // Returns the first ordinal case-insensitive match, or null when no mood has that
            // name.
            return _moods.Where(x => string.Compare(x.Name, moodName, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();
        }
    }
}
