/*
 * A single Notify call; it takes no data and returns no result.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    public interface INotifyZeroStationService
    {
        void Notify();
    }
}
