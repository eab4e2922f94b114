using System;
using System.Reflection;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// The version of the running program: that of its entry assembly, or of this assembly when
    /// there is no entry assembly (as when hosted by a test runner).
    /// </summary>
    public sealed class ApplicationCurrentVersion : IApplicationCurrentVersion
    {
        public Version ApplicationVersion
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? typeof(ApplicationCurrentVersion).Assembly;
                return assembly.GetName().Version;
            }
        }
    }
}
