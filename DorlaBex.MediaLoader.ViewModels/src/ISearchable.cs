namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Defines a Searchable object
    /// </summary>
    public interface ISearchable
    {
        /// <summary>
        /// Gets or sets the full text search term.
        /// </summary>
        /// <value>The full text search term.</value>
        string SearchTerm { get; set; }
    }
}
