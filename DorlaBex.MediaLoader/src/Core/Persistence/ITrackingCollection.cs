/*
 * Collection that records which items were added and removed since tracking was last reset,
 * exposed as untyped object sequences.
 */
namespace DorlaBex.MediaLoader.Core.Persistence
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    #endregion

    internal interface ITrackingCollection
    {
        #region Public Properties

        IEnumerable<Object> AddedItems { get; }

        IEnumerable<Object> RemovedItems { get; }

        #endregion

        #region Public Methods

        void ResetTracking();

        #endregion
    }
}
