/*
 * Answers whether a WPF data object holds media items that can be extracted, by asking a set of
 * strategies; one accepting strategy is enough.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    internal sealed class MediaItemExtractor
    {
        #region MEMBERS

        private List<MediaItemExtractorStrategy> strategies;

        #endregion

        #region CTOR

        internal MediaItemExtractor(IEnumerable<MediaItemExtractorStrategy> strategies)
        {
            // Copies the sequence, so later changes to the caller's collection leave the strategy
            // set unchanged.
            this.strategies = new List<MediaItemExtractorStrategy>(strategies);
        }

        #endregion

        #region PUBLIC METHODS

        internal bool CanExtractItems(IDataObject dataObject)
        {
            return this.strategies.Any(x => x.CanExtractItems(dataObject));
        }

        #endregion
    }
}
