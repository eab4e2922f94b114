/*
 * Single-item forms of the collection-based Cache and Evict: each wraps the item in a one-element
 * array and returns the first item the cache hands back, or null if it returns none.
 */
namespace DorlaBex.MediaLoader.Core
{
    using System.Linq;

    internal static class InstanceCacheExtensions
    {
        #region Public Methods

        public static T Cache<T>(this IInstanceCache<T> instanceCache, T latestData) where T : class
        {
            return instanceCache.Cache(new[] { latestData }).FirstOrDefault();
        }

        public static T Evict<T>(this IInstanceCache<T> instanceCache, T instanceToRemove) where T : class
        {
            return instanceCache.Evict(new[] { instanceToRemove }).FirstOrDefault();
        }

        #endregion
    }
}
