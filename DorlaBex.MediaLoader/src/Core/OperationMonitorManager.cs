using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Keeps the monitored operations; AbortAll stops each one that can be stopped.
    /// </summary>
    internal class OperationMonitorManager : IOperationMonitorManager
    {
        private readonly List<IOperationMonitor> items = new List<IOperationMonitor>();

        /// <summary>
        /// A copy, so callers may enumerate while monitors are added.
        /// </summary>
        public IEnumerable<IOperationMonitor> Items
        {
            get
            {
                lock (items)
                {
                    return items.ToList();
                }
            }
        }

        public void AbortAll()
        {
            foreach (var item in Items)
            {
                if (item.Abortable.CanAbort())
                {
                    item.Abortable.Abort();
                }
            }
        }

        public void Add(IOperationMonitor operationMonitor)
        {
            lock (items)
            {
                items.Add(operationMonitor);
            }
        }
    }
}
