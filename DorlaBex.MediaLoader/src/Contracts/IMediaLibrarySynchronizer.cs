/*
 * Public synchronizer contract that adds start and forced synchronization to the base events,
 * progress and abort handle. The attribute suppresses a code-analysis rule about empty interfaces.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;

    #endregion

    [SuppressMessage(
        "Microsoft.Design",
        "CA1040:AvoidEmptyInterfaces",
        Justification = "Used to facillitate Unit Testing with the Unity Dependency Injection container")]
    public interface IMediaLibrarySynchronizer : ISynchronizerBase, IDisposable
    {
        void StartSynchronization();

        void ForceSynchronization();
    }
}
