/*
 * Collection of operation monitors: each is added explicitly, and AbortAll stops them together.
 */
using System.Collections.Generic;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IOperationMonitorManager
    {
        IEnumerable<IOperationMonitor> Items { get; }

        void AbortAll();

        void Add(IOperationMonitor operationMonitor);
    }
}
