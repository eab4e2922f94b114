using Unity;
using System;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Static access to the Unity container for view models that are built without constructor
    /// injection.
    /// </summary>
    public static class ViewModelContainer
    {
        private static IUnityContainer _container;

        /// <summary>
        /// Set the unity container from outside of the view model layer of classes
        /// </summary>
        public static void SetContainer(IUnityContainer container)
        {
            _container = container;
            DependencyInjectionContainer.SetContainer(container);
        }

        /// <summary>
        /// Resolve an instance of T
        /// </summary>
        /// <typeparam name="T">Type to resolve</typeparam>
        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>
        /// Resolve an instance of T registered with a name
        /// </summary>
        /// <typeparam name="T">Type to resolve</typeparam>
        /// <param name="name">Name of registered type in the unity container</param>
        public static T Resolve<T>(string name)
        {
            return _container.Resolve<T>(name);
        }

        /// <summary>
        /// Resolve an object of type
        /// </summary>
        /// <param name="type">Type to resolve</param>
        public static object Resolve(Type type)
        {
            return _container.Resolve(type);
        }

        /// <summary>
        /// Resolve an instance of type registered with a name
        /// </summary>
        /// <param name="type">Type to resolve</param>
        /// <param name="name">Name of registered type in the unity container</param>
        public static object Resolve(Type type, string name)
        {
            return _container.Resolve(type, name);
        }
    }
}
