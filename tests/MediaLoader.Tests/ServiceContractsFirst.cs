using DravoDex.DravoDexApi;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}

namespace MediaLoader.Tests
{
	/// <summary>
	/// Mono's WCF finds a configured contract by its configuration name, searching the loaded
	/// assemblies in load order, and fails on the first one that can't list its types (the WPF
	/// programs, which the tests also load). Loading the service API first keeps its contracts
	/// ahead of them.
	/// </summary>
	internal static class ServiceContractsFirst
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Load()
		{
			typeof(ProxyClientFactory).Assembly.GetTypes();
		}
	}
}
