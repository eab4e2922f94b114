/*
 * Progress state extended with a readable status message.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IProgressExtended : IProgress
    {
        string StatusMessage { get; }
    }
}
