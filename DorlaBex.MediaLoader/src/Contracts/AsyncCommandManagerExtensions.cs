namespace DorlaBex.MediaLoader.Contracts
{
    using System.Threading;
    using DorlaBex.MediaLoader.Core.Persistence;

    /// <summary>
    /// Contains IAsyncCommandManager extension methods.
    /// </summary>
    internal static class AsyncCommandManagerExtensions
    {
        /// <summary>
        /// Blocks until every command queued before this call has run. A marker command is queued
        /// behind them; the single worker runs commands in order, so the marker runs last. Must
        /// not be called from a queued command, which would wait for itself.
        /// </summary>
        public static void WaitForQueue(this IAsyncCommandManager asyncCommandManager)
        {
            using (var done = new ManualResetEvent(false))
            {
                asyncCommandManager.QuickEnqueue(new ActionCommand(() => done.Set()));
                done.WaitOne();
            }
        }
    }
}
