/*
 * Groups library media items by mood, with an extra leading group for items that have no moods,
 * and edits mood membership through the library's edit API. A marker mood stands for that empty
 * group: listing it yields moodless items, and adding items to it clears their moods. Add and
 * Remove each open an edit on the given items, resolve the mood by id from the edit's mood list,
 * change every edited item's mood set and save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal sealed class GroupedByMoodFilterCategory :
        GroupedFilterCategoryWithEdit<IMoodReadOnly>,
        IGroupedFilterCategoryEdit<IMoodReadOnly>
    {
        readonly IMoodReadOnly _emptyMarker;

        public GroupedByMoodFilterCategory(
            Guid categoryId,
            string categoryName,
            IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
            // The marker is created once per category and is recognised later by comparing its
            // MoodId with the group value's.
            _emptyMarker = new MoodReadOnly("<none>", false);
        }

        protected override IEnumerable<IMoodReadOnly> GenerateGroupByValues()
        {
            List<IMoodReadOnly> result = new List<IMoodReadOnly>();
            // The marker goes first, followed by the distinct moods of all items, sorted with the
            // default ordering of the mood type.
            result.Add(_emptyMarker);
            result.AddRange(
                MediaItemLibrary
                    .RetrieveAll()
                    .SelectMany(x => x.Moods)
                    .Distinct()
                    .OrderBy(y => y));

            return result;
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems(
            IMoodReadOnly groupedValue)
        {
            IEnumerable<IMediaItemReadOnly> result;
            // A null group value is treated like the marker and selects items with an empty mood
            // list.
            if (groupedValue == null || _emptyMarker.MoodId==groupedValue.MoodId)
            {
                result = MediaItemLibrary
                    .RetrieveAll()
                    .Where(x => x.Moods.Count()==0);
            }
            else
            {
                result = MediaItemLibrary
                    .RetrieveAll()
                    .Where(x => x.Moods.Contains(groupedValue));
            }
            return result;
        }

        public override bool CanAdd()
        {
            return true;
        }

        public override void Add(
            IMoodReadOnly groupByValue, 
            IEnumerable<IMediaItemReadOnly> items)
        {
            var library = MediaItemLibrary.Edit(items.Select(x => x.MediaItemId));
            // Adding to the marker group removes all moods from each item instead of adding one.
            if (groupByValue.MoodId == _emptyMarker.MoodId)
            {
                foreach (var item in library.MediaItems)
                {
                    item.MoodSet.Clear();
                }
            }
            else
            {
                var mood = library.MoodManager.Moods
                    .Where(x => x.MoodId == groupByValue.MoodId)
                    .FirstOrDefault();
                if (mood==null)
                {
                    throw new InvalidOperationException("Mood not found" +
                        " on existing list of moods");
                }
                foreach (var item in library.MediaItems)
                {
                    item.MoodSet.Add(mood);
                }                
            }

            library.Save();
        }

        /// <summary>
        /// Explicit interface member, reachable only through IGroupedFilterCategoryEdit; it rejects
        /// a null value or one whose MoodId is Guid.Empty, the same check Remove applies.
        /// </summary>
        bool IGroupedFilterCategoryEdit<IMoodReadOnly>.CanRemove(IMoodReadOnly groupByValue)
        {
            if (groupByValue != null && groupByValue.MoodId != Guid.Empty)
            {
                return true;
            }
            return false;
        }

        public override void Remove(
            IMoodReadOnly groupByValue, 
            IEnumerable<IMediaItemReadOnly> items)
        {
            // Checked before the edit is opened, so a rejected value changes nothing.
            if (groupByValue == null || groupByValue.MoodId == Guid.Empty)
            {
                throw new InvalidOperationException("Not allowed"+
                    " to remove the <None> mood, if no mode was assigned.");
            }

            var library = MediaItemLibrary.Edit(items.Select(x => x.MediaItemId));
            // A mood id missing from the edit's mood list throws before any item is changed, and
            // nothing is saved.
            var mood = library.MoodManager.Moods
                .Where(x => x.MoodId == groupByValue.MoodId)
                .FirstOrDefault();
            if (mood == null)
            {
                throw new InvalidOperationException("Mood not found" +
                    " on existing list of moods");
            }
            foreach (var item in library.MediaItems)
            {
                item.MoodSet.Remove(mood);
            }
            library.Save();
        }
    }
}
