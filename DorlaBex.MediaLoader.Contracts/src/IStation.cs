/*
 * Read-only description of a station: identity, name, links, whether it is started and the user's
 * permissions; INotifyPropertyChanged lets views follow changes to these values.
 */
using System;
using System.ComponentModel;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// A station the signed-in user may manage.
    /// </summary>
    public interface IStation : INotifyPropertyChanged
    {
        int StationId { get; }

        string StationName { get; }

        string StationDescription { get; }

        string LogoUrl { get; }

        string WebsiteUrl { get; }

        string ListenUrl { get; }

        bool IsStarted { get; }

        ResourcePermissions Permissions { get; }
    }
}
