/*
 * Picks one of the given stations, with cancellation reported as an exception.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface ISelectStationService
    {
        /// <exception cref="Contracts.Exceptions.OperationCancelledException">User canceled operation.</exception>
        IStation SelectStation(IEnumerable<IStation> stations);
    }
}
