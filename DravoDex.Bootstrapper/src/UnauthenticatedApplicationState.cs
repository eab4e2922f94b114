/*
 * Supplies the log-on screen from a private Unity container that the constructor builds. The
 * container holds the three supplied services as instances, plus the view, the messenger and the
 * log-on types, and is then handed to ViewModelContainer. Content and RequestTerminateApplication
 * both resolve from that container, so they rely on Dispose not having run yet.
 */
using System;
using System.Windows;
using Unity;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.Core;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Presentation;
using DorlaBex.MediaLoader.ViewModels;

namespace DravoDex.Bootstrapper
{
	public sealed class UnauthenticatedApplicationState : IApplicationState, IDisposable
	{
		private IUnityContainer _container;

		public UnauthenticatedApplicationState(IApplicationOrchestrator orchestrator, IApplicationCurrentVersion version, ICryptographyUtilities crypto)
		{
			ConfigureContainer(orchestrator, version, crypto);
		}

		public DependencyObject Content
		{
			get
			{
				return _container.Resolve<DependencyObject>("View");
			}
		}

		public void RequestTerminateApplication()
		{
			if (_container != null)
			{
				// This resolves the same orchestrator instance the constructor received; after
				// Dispose the null check makes the call a no-op.
				_container.Resolve<IApplicationOrchestrator>().Terminate();
			}
		}

		public void Dispose()
		{
			if (_container != null)
			{
				_container.Dispose();
				// Clearing the field makes repeated Dispose calls harmless.
				_container = null;
			}
		}

		void ConfigureContainer(IApplicationOrchestrator orchestrator, IApplicationCurrentVersion version, ICryptographyUtilities crypto)
		{
			_container = new UnityContainer();
			_container.RegisterInstance<IApplicationOrchestrator>(orchestrator);
			_container.RegisterInstance<IApplicationCurrentVersion>(version);
			_container.RegisterInstance<ICryptographyUtilities>(crypto);

			// Register the log-on view.
			_container.RegisterTypeAsSingleton<DependencyObject, LogOnView>("View");

			// Register the messenger.
			_container.RegisterTypeAsSingleton<IMessenger, Messenger>();

			// Register Application specific objects
			_container.RegisterType<IDravoDexLogOnApiClient, DravoDexLogOnApiClient>();
			// In Unity, a type registered without a lifetime gives a new instance on each resolve.
			_container.RegisterType<ILogOnCredentialsConfiguration, LogOnCredentialsConfiguration>();

			ViewModelContainer.SetContainer(_container);
		}
	}
}
