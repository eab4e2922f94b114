/*
 * Shows a sample playlist category with a fixed search term and at most three generated items.
 */
namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using ViewModels;

    public class PlaylistCategoryDesignViewModel
    {
        /// <summary>
        /// The search term.
        /// </summary>
        public string SearchTerm { get; set; }

        public IEnumerable<PlaylistCategoryItemViewModel> SelectedItems { get; private set; }

        public PlaylistCategoryDesignViewModel()
        {
            SearchTerm = "bluh";
            var items = DesignTimeItemsGenerator.GeneratePlaylistCategoryItemViewModels();
            // Take is deferred, so SelectedItems reads the generated sequence again on each
            // enumeration and yields fewer than three when it runs short.
            SelectedItems = items.Take(3);
        }
    }
}
