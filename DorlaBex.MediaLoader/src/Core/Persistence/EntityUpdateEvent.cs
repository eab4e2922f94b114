/*
 * Carries one change type and the IDs of the affected entities, both fixed once the object is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    public sealed class EntityUpdateEvent
    {
        public DirtyType ChangeType { get; private set; }
        public IEnumerable<Guid> ChangedItemIds { get; private set; }

        public EntityUpdateEvent(DirtyType changeType, IEnumerable<Guid> changedItemIds)
        {
            ChangeType = changeType;
            // The IDs are copied to a list, so later changes to the passed sequence leave the
            // event unchanged.
            ChangedItemIds = changedItemIds.ToList();
        }
    }
}
