/*
 * Main view model exposing the active region's state, with property-change notification.
 */
using System.ComponentModel;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IMainViewModel : INotifyPropertyChanged
    {
        IApplicationState RegionActiveControl { get; }
    }
}
