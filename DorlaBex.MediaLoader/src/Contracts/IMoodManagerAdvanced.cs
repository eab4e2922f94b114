/*
 * Internal mood operation that adds an empty item for a given mood id.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    using System;

    internal interface IMoodManagerAdvanced
    {
        IMood AddEmptyItem(Guid moodId);
    }
}
