using System;
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Looks up categories for one station and reports when categories are added to or removed from
    /// the set.
    /// </summary>
    public interface ICategoryManager
    {
        ICategoryReadOnly FindById(Guid categoryId);
        ICategoryReadOnly FindByName(string categoryName);

        /// <summary>Moddeable categories.</summary>
        ICategoryTree CategoryTree { get; }

        /// <summary>
        /// The station whose categories this manager holds.
        /// </summary>
        int StationId { get; }

        /// <summary>Moddeable categories only.</summary>
        IEnumerable<ICategoryReadOnly> Categories { get; }

        /// <summary>Event raised when the model changes in a meaningful way in the manager
        /// (a category has been added or removed).</summary>
        /// <remarks>
        /// There is also an event raised when individual categroies change, but these categories are responsible
        /// for raising the changed notification.
        /// </remarks>
        event EventHandler<SetChangedEventArgs<ICategoryReadOnly>> Changed;
    }
}
