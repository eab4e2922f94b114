/*
 * Progress sink: SetProgress attaches a progress object and NotifyDone reports completion.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    public interface IProgressService
    {
        void SetProgress(INotifiableProgressExtended progress);
        void NotifyDone();
    }
}
