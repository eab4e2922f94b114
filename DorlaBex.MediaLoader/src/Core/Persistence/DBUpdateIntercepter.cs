/*
 * Records entity changes seen during an NHibernate session into lists supplied by the caller.
 * Saves are logged as Add, dirty flushes as Update and deletes as Remove. Collection recreation,
 * removal and update are all logged as Update, with the collection and its key. PreFlush copies
 * the entities being flushed into the second list. The caller keeps the same list objects and
 * reads them after a flush.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Type;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    /// <summary>
    /// One recorded change: its kind, the entity or collection, and its id or collection key.
    /// </summary>
    public class DirtyObject
    {
        public DirtyType DirtyType { get; private set; }
        public object Entity { get; private set; }
        public object Id { get; private set; }
        public DirtyObject(DirtyType dirtyType, object entity, object id)
        {
            DirtyType = dirtyType;
            Entity = entity;
            Id = id;
        }
    }

    internal class DBUpdateIntercepter : EmptyInterceptor
    {
        private List<DirtyObject> _dirtyList;
        private List<object> _preFlushEntities;
        /// <summary>
        /// Stores the caller's list references, so entries added here appear in the caller's lists.
        /// </summary>
        public DBUpdateIntercepter(List<DirtyObject> dirtyList, List<object> preFlushEntities)
        {
            _dirtyList = dirtyList;
            _preFlushEntities = preFlushEntities;
        }

        public override bool OnFlushDirty(object entity, object id, object[] currentState, object[] previousState, string[] propertyNames, IType[] types)
        {
            _dirtyList.Add(new DirtyObject(DirtyType.Update, entity, id));
            // Returning false tells NHibernate that the entity state was not modified here.
            return false;
        }

        public override bool OnSave(object entity, object id, object[] state, string[] propertyNames, IType[] types)
        {
            _dirtyList.Add(new DirtyObject(DirtyType.Add, entity, id));
            return false;
        }

        public override void OnDelete(object entity, object id, object[] state, string[] propertyNames, IType[] types)
        {
            _dirtyList.Add(new DirtyObject(DirtyType.Remove, entity, id));
        }

        public override void PreFlush(ICollection entitites)
        {
            _preFlushEntities.AddRange(entitites.Cast<object>());
        }


        public override void PostFlush(ICollection entities)
        {
        }

        /// <summary>
        /// Delegates unchanged to the base implementation.
        /// </summary>
        public override object Instantiate(string clazz, object id)
        {
            return base.Instantiate(clazz, id);
        }

        public override void OnCollectionRecreate(object collection, object key)
        {
            // Collection changes are logged as Update, so a removed or recreated collection shows
            // up as an update of its owner key.
            _dirtyList.Add(new DirtyObject(DirtyType.Update, collection, key));
        }

        public override void OnCollectionRemove(object collection, object key)
        {
            _dirtyList.Add(new DirtyObject(DirtyType.Update, collection, key));
        }

        public override void OnCollectionUpdate(object collection, object key)
        {
            _dirtyList.Add(new DirtyObject(DirtyType.Update, collection, key));
        }
    }
}
