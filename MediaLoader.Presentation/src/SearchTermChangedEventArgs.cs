/*
 * Carries a search term for an event, turning a null argument into an empty string so SearchTerm
 * is never null.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System;

    public class SearchTermChangedEventArgs : EventArgs
    {
        public SearchTermChangedEventArgs(string searchTerm)
        {
            if (searchTerm == null)
            {
                searchTerm = string.Empty;
            }

            this.SearchTerm = searchTerm;
        }

        public string SearchTerm { get; private set; }
    }
}
