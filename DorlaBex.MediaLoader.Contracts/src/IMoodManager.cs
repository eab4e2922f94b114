/*
 * Mood collection whose AddOrRetrieve returns the mood for a name.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMoodManager
    {
        IEnumerable<IMood> Moods { get; }

        IMood AddOrRetrieve(string moodName);
    }
}
