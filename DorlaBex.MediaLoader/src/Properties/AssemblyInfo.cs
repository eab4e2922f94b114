using System.Runtime.CompilerServices;

// The bootstrapper registers the core's internal services in its containers; the tests reach
// them the same way.
[assembly: InternalsVisibleTo("DravoDex.Bootstrapper")]
[assembly: InternalsVisibleTo("MediaLoader.Tests")]
