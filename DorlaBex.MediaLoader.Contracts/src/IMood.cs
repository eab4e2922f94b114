/*
 * Editable mood: fixed identifier, renamable name and a modifiability flag.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMood
    {
        Guid MoodId { get; }
        string Name { get; set; }
        bool IsModifiable {get;}

    }

}
