/*
 * Genre collection; AddOrRetrieve returns the genre for a name, adding it if absent.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IGenreManager
    {
        IEnumerable<IGenre> Genres { get; }

        IGenre AddOrRetrieve(string genreName);
    }
}
