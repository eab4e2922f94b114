/*
 * Ordered media rows belonging to one playlist category: every row it builds carries the category
 * id given at construction, and both lookups add a criteria restriction on PlaylistCategoryId, so
 * rows of other categories never come back.
 */
namespace DorlaBex.MediaLoader.Core.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using NHibernate.Criterion;

    using DorlaBex.MediaLoader.Contracts;
    using global::MediaLoader.Model;

    internal class PlaylistCategoryItemTable : OrderedMediaItemTable<PlaylistCategoryItemRow>
    {
        #region Constants and Fields

        private readonly Guid _playlistCategoryId;

        #endregion

        #region Constructors

        internal PlaylistCategoryItemTable(Guid playlistCategoryId, IAsyncCommandManager asyncCommandManager, NHibernate.ISessionFactory sessionFactory, ISyncRequest syncRequest)
            : base(asyncCommandManager, sessionFactory, syncRequest)
        {
            _playlistCategoryId = playlistCategoryId;
        }

        #endregion

        #region Methods

        protected override PlaylistCategoryItemRow CreateRow(IOrderedMediaItem sourceItem)
        {
           return new PlaylistCategoryItemRow(_playlistCategoryId, sourceItem);
        }

        public override IEnumerable<PlaylistCategoryItemRow> Retrieve(IEnumerable<Guid> ids)
        {
            var idLookup = ids.ToList();

            // At 500 ids or more this falls to the inherited RetrieveBig, which calls the
            // overriding RetrieveAll below, so the large-lookup path is limited to this category
            // as well.
            if (idLookup.Count >= MaxGuidLookup)
                return this.RetrieveBig(idLookup);

            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // A row must match both the category and one of the requested ids through the
                // mapped id property.
                var criteria = session.CreateCriteria<PlaylistCategoryItemRow>()
                    .Add(Restrictions.Eq("PlaylistCategoryId", _playlistCategoryId))
                    .Add(Restrictions.In("id", idLookup));

                return criteria.List<PlaylistCategoryItemRow>();
            }
        }
        /// <summary>
        /// Loads only this category's rows; RetrieveBig then filters this result by ItemId.
        /// </summary>
        public override IEnumerable<PlaylistCategoryItemRow> RetrieveAll()
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                var criteria = session.CreateCriteria<PlaylistCategoryItemRow>()
                    .Add(Restrictions.Eq("PlaylistCategoryId", _playlistCategoryId));
            
                return criteria.List<PlaylistCategoryItemRow>();
            }
        }

        #endregion
    }
}
