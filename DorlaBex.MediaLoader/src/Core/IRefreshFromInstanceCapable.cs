/*
 * Lets an existing instance update itself from another instance of the same type.
 */
namespace DorlaBex.MediaLoader.Core
{
    internal interface IRefreshFromInstanceCapable<T> where T : class
    {
        void RefreshFromInstance(T sourceInstance);
    }
}
