using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The version of the running application, as sent to the service.
    /// </summary>
    public interface IApplicationCurrentVersion
    {
        Version ApplicationVersion { get; }
    }
}
