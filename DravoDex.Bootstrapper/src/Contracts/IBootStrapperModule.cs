/*
 * Module contract: initialize against a Unity container, expose progress, and uninitialize.
 */
using Unity;
using DorlaBex.MediaLoader.Contracts;

namespace DravoDex.Bootstrapper.Contracts
{
	internal interface IBootStrapperModule
	{
		INotifiableProgressExtended Progress { get; }
		void Initialize(IUnityContainer container);
		void Uninitialize();
	}
}
