/*
 * Single-call log-on that returns a LogOnServiceResult for the outcome.
 */
namespace DorlaBex.MediaLoader.Contracts
{
    public interface ILogOnService
    {
        LogOnServiceResult LogOn();
    }
}
