/*
 * Holds one shared Unity container behind a lock, so view models can fetch it with GetContainer
 * once startup code has stored it with SetContainer.
 */
using Unity;

namespace DorlaBex.MediaLoader.ViewModels
{
    public static class DependencyInjectionContainer
    {
        private static IUnityContainer container;
        private static object locker = new object();

        public static IUnityContainer GetContainer()
        {
            IUnityContainer ret = null;

            lock (locker)
            {
                ret = container;
            }

            return ret;
        }

        public static void SetContainer(IUnityContainer container)
        {
            lock (locker)
            {
                DependencyInjectionContainer.container = container;
            }
        }

        public static void ResetContainer()
        {
            // After this, GetContainer returns null until SetContainer is called again.
            container = null;
        }
    }
}
