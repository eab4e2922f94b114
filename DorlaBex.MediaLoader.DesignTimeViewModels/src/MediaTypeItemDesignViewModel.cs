/*
 * Pairs a list of media types with the chosen one; SearchLibraryDesignViewModel fills both from
 * one list.
 */
namespace DorlaBex.MediaLoader.DesignTimeViewModels
{
    using System.Collections.Generic;

    public class MediaTypeItemDesignViewModel
    {
        public MediaTypeDesignViewModel SelectedMediaType { get; set; }
        public IEnumerable<MediaTypeDesignViewModel> AvailableMediaTypes { get; set; }
    }
}
