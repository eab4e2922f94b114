namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Collections.Generic;

    /// <summary>
    /// The mockup items generator.
    /// </summary>
    internal static class MockupItemsGenerator
    {
        /// <summary>
        /// The generate design time media type view models.
        /// </summary>
        /// <returns>
        /// The System.Collections.Generic.IEnumerable`1[T -&gt; DorlaBex.MediaLoader.DesignTimeViewModels.MediaTypeDesignViewModel].
        /// </returns>
        internal static IEnumerable<MediaTypeDesignViewModel> GenerateDesignTimeMediaTypeViewModels()
        {
            // The first entry is the one the search view model selects at start, so it should stay
            // the catch-all "Any Media Type" choice.
            return new[]
            {
                new MediaTypeDesignViewModel { TypeName = "Any Media Type" },
                new MediaTypeDesignViewModel { TypeName = "S - Normal song" }
            };
        }
    }

}
