/*
 * Turns a sync request into a direct call to the wrapped synchronizer's RequestSynchronization,
 * adding no checks or logic of its own.
 */
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
	internal sealed class SyncRequest : ISyncRequest
	{
		private readonly IMediaLibrarySynchronizer _databaseSync;

		public SyncRequest(IMediaLibrarySynchronizer databaseSync)
		{
			_databaseSync = databaseSync;
		}

		public void RequestSync()
		{
			_databaseSync.RequestSynchronization();
		}
	}
}
