/*
 * Ordered media rows for the queue; it supplies only the row factory, so writes run through the
 * base class's queued commands and lookups through its unfiltered repository queries.
 */
namespace DorlaBex.MediaLoader.Core.DataAccess
{
    using DorlaBex.MediaLoader.Contracts;
    using global::MediaLoader.Model;

    internal class QueueItemTable : OrderedMediaItemTable<QueueItemRow>
    {
        #region Constructors

        internal QueueItemTable(IAsyncCommandManager asyncCommandManager, NHibernate.ISessionFactory sessionFactory, ISyncRequest syncRequest)
            : base(asyncCommandManager, sessionFactory, syncRequest)
        {
        }

        #endregion

        #region Methods

        protected override QueueItemRow CreateRow(IOrderedMediaItem sourceItem)
        {
            return new QueueItemRow(sourceItem);
        }

        #endregion
    }
}
