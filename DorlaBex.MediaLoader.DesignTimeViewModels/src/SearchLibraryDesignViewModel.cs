/*
 * Sample state for a library search screen. A static constructor sets the search-field flags and
 * the word collection once, and these are shared by every instance. Each instance then builds its
 * own media type list and fills the search text fields with a matching example, in which the two
 * words on either side of the bar in SearchTerm also appear as MatchAny1 and MatchAny2.
 */
namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Linq;
    using ViewModels;

    public class SearchLibraryDesignViewModel
    {
        public MediaTypeItemDesignViewModel MediaTypes { get; private set; }

        public bool IsAdvancedSearch { get; set; }

        /// <summary>
        /// Runs once, before the first instance is made or any static member is used. Only the
        /// artist, title and album fields are searched, with highlighting on; every other flag
        /// starts false.
        /// </summary>
        static SearchLibraryDesignViewModel()
        {
            ShouldHighlightSearchWords = true;
            ShouldSearchAlbum = true;
            ShouldSearchArtist = true;
            ShouldSearchBuyLink = false;
            ShouldSearchCatalog = false;
            ShouldSearchComment = false;
            ShouldSearchComposer = false;
            ShouldSearchFileName = false;
            ShouldSearchGenres = false;
            ShouldSearchIsrc = false;
            ShouldSearchLabel = false;
            ShouldSearchLyrics = false;
            ShouldSearchMoods = false;
            ShouldSearchPLine = false;
            ShouldSearchTitle = true;
            ShouldSearchTrackNumber = false;
            ShouldSearchUniversalProductCode = false;
            ShouldSearchWebsite = false;
            ShouldSearchYear = false;
            SearchWords = new SearchWordCollection();
        }
        public SearchLibraryDesignViewModel()
        {
            // ToList gives an indexable list, so the first entry, "Any Media Type", can be picked
            // on the next line.
            var mediaTypes = MockupItemsGenerator.GenerateDesignTimeMediaTypeViewModels().ToList();
            // SelectedMediaType is the same object as the first list entry, so a selector bound to
            // AvailableMediaTypes finds it in the list.
            MediaTypes = new MediaTypeItemDesignViewModel { AvailableMediaTypes = mediaTypes, SelectedMediaType = mediaTypes[0] };
            // MatchAll, MatchExact and MatchAny3 are not set here and stay null.
            SearchTerm = "jimi | o";
            Status = "3 items (0:11:55)";
            MatchAny1 = "jimi";
            MatchAny2 = "o";
            AdvancedSearchTerm = "jimi | o";


        }

        /// <summary>
        /// Shared by all instances, and replaced only in the static constructor.
        /// </summary>
        public static SearchWordCollection SearchWords
        {
            get; private set;
        }
        public string SearchTerm
        {
            get;
            set;
        }

        /// <summary>
        /// Only the constructor sets this; other code can read it but not change it.
        /// </summary>
        public string AdvancedSearchTerm
        {
            get;
            private set;
        }

        public string MatchAll
        {
            get;
            set;
        }
        public string MatchExact
        {
            get;
            set;
        }
        public string MatchAny1
        {
            get;
            set;
        }
        public string MatchAny2
        {
            get;
            set;
        }
        public string MatchAny3
        {
            get;
            set;
        }
        public string Status
        {
            get;
            set;
        }

        /// <summary>
        /// These search flags are static: a change made through any instance is seen by every other
        /// instance and stays until it is set again.
        /// </summary>
        public static bool ShouldSearchArtist
        {
            get;
            set;
        }

        public static bool ShouldSearchTitle
        {
            get;
            set;
        }

        public static bool ShouldSearchAlbum
        {
            get;
            set;
        }

        public static bool ShouldSearchFileName
        {
            get;
            set;
        }

        public static bool ShouldSearchYear
        {
            get;
            set;
        }

        public static bool ShouldSearchBuyLink
        {
            get;
            set;
        }

        public static bool ShouldSearchTrackNumber
        {
            get;
            set;
        }

        public static bool ShouldSearchComment
        {
            get;
            set;
        }

        public static bool ShouldSearchGenres
        {
            get;
            set;
        }

        public static bool ShouldSearchLyrics
        {
            get;
            set;
        }

        public static bool ShouldSearchPLine
        {
            get;
            set;
        }

        public static bool ShouldSearchComposer
        {
            get;
            set;
        }

        public static bool ShouldSearchMoods
        {
            get;
            set;
        }

        public static bool ShouldSearchWebsite
        {
            get;
            set;
        }

        public static bool ShouldSearchIsrc
        {
            get;
            set;
        }

        public static bool ShouldSearchLabel
        {
            get;
            set;
        }

        public static bool ShouldSearchCatalog
        {
            get;
            set;
        }

        public static bool ShouldSearchUniversalProductCode
        {
            get;
            set;
        }

        public static bool ShouldHighlightSearchWords
        {
            get;
            set;
        }
    }

}
