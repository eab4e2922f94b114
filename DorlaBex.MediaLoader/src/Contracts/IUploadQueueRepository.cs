/*
 * Persistent store for upload queue items: read all, save a batch, update one, or delete either a
 * batch or by media item id. ClientStateDatabaseFileName names the database file behind the store.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using global::MediaLoader.ClientStateModel;

    #endregion

    public interface IUploadQueueRepository
    {
        #region Public Properties

        string ClientStateDatabaseFileName { get; }

        #endregion

        #region Public Methods

        IEnumerable<UploadItem> ReadAll();

        void Save(IEnumerable<UploadItem> items);

        void Update(UploadItem item);

        void Delete(IEnumerable<UploadItem> itemsToDelete);

        void Delete(Guid mediaItemId);

        #endregion
    }
}
