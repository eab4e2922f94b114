/*
 * Internal genre operation that adds an empty item for a given genre id.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    using System;

    internal interface IGenreManagerAdvanced
    {
        IGenre AddEmptyItem(Guid genreId);
    }
}
