/*
 * Editable genre: fixed identifier, renamable name and a modifiability flag.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IGenre
    {
        Guid GenreId { get; }
        string Name { get; set; }
        bool IsModifiable { get; }
    }
}
