using System;
using System.Diagnostics.CodeAnalysis;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Play queue, able to sum the play time of its tracks.
    /// </summary>
    public interface IQueuePlaylist : IOrderedMediaItemList
    {
        /// <remarks>Create review issue for public method requiring an out-parameter. For this method an out-parameter was determined
        /// the most intuitive and most efficient to calculate both values without enumerating the list twice.</remarks>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", Justification = "The words are not meant as a compound word")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#", Justification = "For this instance the out parameter is intuitive to understand.")]
        TimeSpan GetPlayTime(out bool hasUnknownValues);
    }
}
