using System;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    internal sealed class CategoryCache : InstanceCacheBase<ICategoryReadOnly>
    {
        /// <summary>
        /// Cache entries are keyed by CategoryId; existing entries are updated in place through
        /// RefreshFromInstance.
        /// </summary>
        public CategoryCache()
            :base(ReadPrimaryKey, RefreshFromInstance)
        {
        }

        private static Guid ReadPrimaryKey(ICategoryReadOnly item)
        {
            return item.CategoryId;
        }

        private static void RefreshFromInstance(ICategoryReadOnly existingInstance, ICategoryReadOnly sourceInstance)
        {
            // server instance may be the same reference as the one form the cache;  i.e. when both modules are
            //  even though this is a list box source no need to wastefully copy property for property
            if (ReferenceEquals(existingInstance, sourceInstance))
                return;

            // readonly category instances never need to be refreshed
            if (existingInstance.IsModifiable == false)
                return;

            // refresh our internal cache from the database instance
            var refreshable = existingInstance as IRefreshFromInstanceCapable<ICategoryReadOnly>;
            // Modifiable categories must support in-place refresh, otherwise a refresh cannot be
            // honoured and it fails loudly.
            if (refreshable == null)
                throw new InvalidOperationException("Expecting interface to implement IRefreshFromInstanceCapable<T> in order to support database refresh");
            refreshable.RefreshFromInstance(sourceInstance);
        }
    }
}
