/*
 * Adapts an IOperationMonitor for display. It wraps the monitor's progress in a ProgressViewModel
 * tied to the given dispatcher and keeps a copy of the description taken at construction. Cleanup
 * is passed on to the progress view model.
 */
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;
using System;
using System.Windows.Threading;
using GalaSoft.MvvmLight;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class OperationMonitorViewModel : ViewModelBase
    {
        private readonly ProgressViewModel _progress;
        private readonly string _description;

        public OperationMonitorViewModel(Dispatcher dispatcher, IOperationMonitor operationMonitor)
        {
            _progress = new ProgressViewModel(dispatcher, operationMonitor.Progress);
            // Read once, so later changes to the monitor's description are not shown.
            _description = operationMonitor.Description;
        }

        public ProgressViewModel Progress
        {
            get
            {
                return _progress;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public override void Cleanup()
        {
            _progress.Cleanup();
        }
    }
}
