/*
 * Supplies the authenticated screen. It builds its own Unity container holding the orchestrator,
 * credentials, version and cryptography services passed in, plus the station-selection view, a
 * messenger and a log-on API client, and hands that container to ViewModelContainer. Content
 * resolves the view from it on demand, and disposing the state disposes the container.
 */
namespace DravoDex.Bootstrapper
{
    using System;
    using System.Windows;

    using GalaSoft.MvvmLight.Messaging;

    using Unity;

    using DorlaBex.MediaLoader.Contracts;
    using DorlaBex.MediaLoader.Core;
    using DorlaBex.MediaLoader.Presentation;
    using DorlaBex.MediaLoader.ViewModels;


    public sealed class AuthenticatedApplicationState : IApplicationState, IDisposable
    {
        private IUnityContainer _container;

        public AuthenticatedApplicationState(IApplicationOrchestrator orchestrator,
            IAuthenticationCredentials credentials, IApplicationCurrentVersion version,
            ICryptographyUtilities crypto
            )
        {
            ConfigureContainer(orchestrator, credentials, version, crypto);
        }

        public DependencyObject Content
        {
            // The view is registered through RegisterTypeAsSingleton under the name View and is
            // resolved from this container on each get.
            get { return _container.Resolve<DependencyObject>("View"); }
        }

        public void RequestTerminateApplication()
        {
            // After Dispose the container is null, so a terminate request then does nothing.
            if (_container != null)
            {
                _container.Resolve<IApplicationOrchestrator>().Terminate();
            }
        }

        public void Dispose()
        {
            // Calls after the first do nothing. The orchestrator triggers this when it replaces or
            // clears its active state.
            if (_container != null)
            {
                _container.Dispose();
                _container = null;
            }
        }

        private void ConfigureContainer(IApplicationOrchestrator orchestrator,
            IAuthenticationCredentials credentials, IApplicationCurrentVersion version,
            ICryptographyUtilities crypto
            )
        {
            // This is a new top-level container, not a child of the application's container, so
            // only the services registered below are resolvable from it.
            _container = new UnityContainer();

            _container.RegisterInstance(orchestrator);
            _container.RegisterInstance(credentials);
            _container.RegisterInstance(version);
            _container.RegisterInstance(crypto);

            _container.RegisterTypeAsSingleton<DependencyObject, SelectStationView>("View");
            _container.RegisterTypeAsSingleton<IMessenger, Messenger>();
            _container.RegisterType<IDravoDexLogOnApiClient, DravoDexLogOnApiClient>();

            ViewModelContainer.SetContainer(_container);
        }
    }
}
