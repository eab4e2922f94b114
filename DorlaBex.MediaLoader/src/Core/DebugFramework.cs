/*
 * Exposes a single debug action that passes a synchronization request straight to the media
 * library synchronizer that Unity injects, and holds no state beyond that reference.
 */
using MediaLoader.Model;
using Unity;
using NHibernate;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core.Persistence;
using DorlaBex.Callezo.Core;

namespace DorlaBex.MediaLoader.Core
{
    class DebugFramework : IDebugFramework
    {
        /// <summary>
        /// Set once by the constructor and read only by RequestSynchronization.
        /// </summary>
        private IMediaLibrarySynchronizer mediaLibrarySynchronizer;
        /// <summary>
        /// Marks the constructor Unity uses when building this type.
        /// </summary>
        [InjectionConstructor]
        public DebugFramework(IMediaLibrarySynchronizer mediaLibrarySynchronizer)
        {
            this.mediaLibrarySynchronizer = mediaLibrarySynchronizer;
        }

        public void RequestSynchronization()
        {
            mediaLibrarySynchronizer.RequestSynchronization();
        }
    }
}
