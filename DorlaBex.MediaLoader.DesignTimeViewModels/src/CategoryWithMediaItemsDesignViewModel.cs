namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Collections.Generic;

    using DorlaBex.MediaLoader.Contracts;
    using DorlaBex.MediaLoader.ViewModels;

    ///<summary>
    /// The category with filtered media items design view model.
    ///</summary>
    public class CategoryWithMediaItemsDesignViewModel
    {
        /// <summary>
        /// Never assigned in this class, so it stays null, and SearchTerm and Status stay null
        /// unless a binding sets them.
        /// </summary>
        public IEnumerable<IMediaItemReadOnly> SelectedMediaItems { get; private set; }

        /// <summary>
        /// Gets the search term.
        /// </summary>
        public string SearchTerm { get; set; }

        /// <summary>
        /// Gets Status.
        /// </summary>
        public string Status { get; set; }
    }
}
