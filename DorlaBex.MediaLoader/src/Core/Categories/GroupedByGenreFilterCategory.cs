using System.Collections.Generic;
using System.Linq;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Categories
{
    internal sealed class GroupedByGenreFilterCategory : GroupedFilterCategoryWithEdit<IGenreReadOnly>,
                                                         IGroupedFilterCategoryEdit<IGenreReadOnly>
    {
        /// <summary>
        /// Built once per instance; only its GenreId is compared, so a value matches the marker by
        /// id, not by reference.
        /// </summary>
        readonly IGenreReadOnly _emptyMarker;

        public
            GroupedByGenreFilterCategory
            (System.Guid categoryId, string categoryName, IMediaItemLibrary library)
            : base(categoryId, categoryName, library)
        {
            this._emptyMarker = new GenreReadOnly("<none>", false);
        }

        protected override IEnumerable<IGenreReadOnly> GenerateGroupByValues()
        {
            var result = new List<IGenreReadOnly>();

            result.Add(this._emptyMarker);

            // Distinct uses the genre objects' own equality, so a genre shared by many items is
            // listed once.
            var genres = from y in MediaItemLibrary.RetrieveAll().SelectMany(
                    x =>
                        x.Genres
                                         ).Distinct()
                         orderby y
                         select y;

            result.AddRange(genres);

            return result;
        }

        protected override IEnumerable<IMediaItemReadOnly> GenerateMediaItems(IGenreReadOnly groupedValue)
        {
            // Null, or the marker's id, selects items with no genres at all.
            if (groupedValue == null || groupedValue.GenreId == this._emptyMarker.GenreId)
            {
                return from x in MediaItemLibrary.RetrieveAll()
                       where x.Genres.Count() == 0
                       select x;
            }
            else
            {
                return from x in MediaItemLibrary.RetrieveAll()
                       where x.Genres.Contains(groupedValue)
                       select x;
            }
        }

        public override bool CanAdd()
        {
            return true;
        }

        public override void Add(IGenreReadOnly groupByValue, IEnumerable<IMediaItemReadOnly> items)
        {
            IMediaItemEditor editor = MediaItemLibrary.Edit(items.Select(x => x.MediaItemId));

            // Adding items to the marker group adds nothing; it empties each edited item's genre
            // set.
            if (groupByValue.GenreId == this._emptyMarker.GenreId)
            {
                foreach (IMediaItem item in editor.MediaItems)
                {
                    item.GenreSet.Clear();
                }
            }
            else
            {
                // The passed value is read-only, so the matching editable genre is looked up by
                // id; a genre the editor's genre manager does not know stops the call before any
                // item changes or any save.
                IGenre genreInEditor = (
                                           from x in editor.GenreManager.Genres
                                           where x.GenreId == groupByValue.GenreId
                                           select x
                                      ).FirstOrDefault();

                if (genreInEditor == null)
                {
                    throw new System.InvalidOperationException("Genre not found on existing list of genres");
                }


                foreach (IMediaItem item in editor.MediaItems)
                {
                    item.GenreSet.Add(genreInEditor);
                }
            }

            editor.Save();
        }

        bool IGroupedFilterCategoryEdit<IGenreReadOnly>.CanRemove(IGenreReadOnly groupByValue)
        {
            // Removal is refused only for null or an id of Guid.Empty; Remove below throws on the
            // same test.
            if (groupByValue == null || groupByValue.GenreId == System.Guid.Empty)
            {
                return false;
            }
            return true;
        }

        public override void Remove(IGenreReadOnly groupByValue, IEnumerable<IMediaItemReadOnly> items)
        {
            if (groupByValue == null || groupByValue.GenreId == System.Guid.Empty)
            {
                throw new System.InvalidOperationException(
                    "Not allowed to remove the <None> genre, if no mode was assigned.");
            }

            IMediaItemEditor editor = MediaItemLibrary.Edit(items.Select(x => x.MediaItemId));

            IGenre genreInEditor = (
                                       from x in editor.GenreManager.Genres
                                       where x.GenreId == groupByValue.GenreId
                                       select x
                                  )
                .FirstOrDefault();

            if (genreInEditor == null)
            {
                throw new System.InvalidOperationException("Genre not found on existing list of genres");
            }

            foreach (IMediaItem item in editor.MediaItems)
            {
                item.GenreSet.Remove(genreInEditor);
            }
            editor.Save();
        }
    }
}
