/*
 * Supervises the wait for running operations to finish before the station is terminated, and
 * reports one outcome through the messenger: completed, aborted or return to station. The
 * constructor subscribes to the progress of each current operation monitor. It starts a
 * grace-period timer when any unfinished operation is grace-abortable, then checks once whether
 * all operations are already done. Abort stays disabled until the longest remaining grace period
 * has passed, while AbortCommandText shows a countdown refreshed once a second. Every outcome path
 * calls SafeCleanup, which removes the progress handlers and stops the timer.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Threading;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using Contracts;

    public sealed class TerminateRunningOperationsViewModel : ViewModelBase
    {
        public TerminateRunningOperationsViewModel()
        {
            if (IsInDesignMode)
            {
                return;
            }
            this._operationMonitorManager = ViewModelContainer.Resolve<IOperationMonitorManager>();
            this._messenger = ViewModelContainer.Resolve<IMessenger>();

            this.AbortOperationsCommand = new RelayCommand(this.Abort, this.CanAbort);
            this.ReturnToStationCommand = new RelayCommand(this.ReturnToStation, this.CanReturnToStation);

            // Order matters here. Handlers and the grace period are set up before CheckIsDone,
            // which may report completion at once and call SafeCleanup. With no monitors at all,
            // All is true, so completion is reported from inside the constructor.
            this.RegisterEvents();
            this.InitGracePeriod();
            this.CheckIsDone();
        }

        public ICommand AbortOperationsCommand { get; private set; }

        public ICommand ReturnToStationCommand { get; private set; }

        public void Abort()
        {
            // The flag is set before AbortAll. If aborting makes operations report done
            // synchronously, RunningOperationsCompleted then sees Aborted and sends no second
            // result.
            this._aborted = true;
            this._operationMonitorManager.AbortAll();
            this.RaisePropertyChanged("Aborted");
            this._messenger.Send(TerminateRunningStationResult.AbortedRunningOperations);
            this.SafeCleanup();
        }

        public bool CanAbort()
        {
            // HasGracePeriodExpired's setter calls InvalidateRequerySuggested, so this is
            // re-evaluated as soon as the grace period ends.
            return !this.Aborted && this.HasGracePeriodExpired;
        }

        public void ReturnToStation()
        {
            this._messenger.Send(TerminateRunningStationResult.ReturnToStation);
            this.SafeCleanup();
        }

        public bool CanReturnToStation()
        {
            // Returning to the station is allowed during the grace period but not after an abort.
            return !this.Aborted;
        }

        public void RunningOperationsCompleted()
        {
            // we don't want the runningOperationsCompleted message to be sent more than once.
            // don't worry if the user clicks abort and the operations complete at the same time.  
            // just choose one result when we get to this point.
            if (!this.Aborted)
            {

                this._messenger.Send(TerminateRunningStationResult.RunningOperationsCompleted);
                this.SafeCleanup();
            }
        }

        public IEnumerable<OperationMonitorViewModel> BusyOperations
        {
            get
            {
                // Each read builds a fresh list, with a new wrapper for every unfinished monitor,
                // and each wrapper is given the resolved Dispatcher.
                Dispatcher dispatcher = ViewModelContainer.Resolve<Dispatcher>();
                return
                    this._operationMonitorManager.Items.Where(x => !x.Progress.IsDone)
                        .Select(x => new OperationMonitorViewModel(dispatcher, x)).ToList();
            }
        }

        public bool IsDone
        {
            get { return this._isDone; }
        }

        public bool Aborted
        {
            get { return this._aborted; }
        }

        public string AbortCommandText
        {
            get
            {
                if (!this.HasGracePeriodExpired)
                {
                    // For example, one unfinished grace operation of 30 s with 12.4 s elapsed
                    // leaves 17.6 s, shown as "Waiting for critical operation (18)". At zero or
                    // below, the fallback text is returned even before the timer sets the flag.
                    double secondsLeft = this.CalculateSecondsLeft();
                    if (secondsLeft > 0)
                    {
                        return string.Format(CultureInfo.CurrentCulture, "Waiting for critical operation ({0:0})",
                            secondsLeft);
                    }
                }
                return "Cancel running operations immediately";
            }
        }

        public bool HasGracePeriodExpired
        {
            get { return this._hasGracePeriodExpired; }
            private set
            {
                if (value != this._hasGracePeriodExpired)
                {
                    this._hasGracePeriodExpired = value;
                    this.RaisePropertyChanged("HasGracePeriodExpired");
                    this.RaisePropertyChanged("AbortCommandText");
                    // this is the only property that RelayCommand exposes so that it can interact with the 
                    // CommandManager class.   All RelayCommands need to have their CanExecuteChanged event 
                    // fired when this occurs.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private readonly IMessenger _messenger;

        private readonly IOperationMonitorManager _operationMonitorManager;
        private DateTime _dateInitialized;
        private DispatcherTimer _timer;
        private bool _isDone;
        private bool _aborted;
        private bool _hasGracePeriodExpired;

        public override void Cleanup()
        {
            this.SafeCleanup();
            base.Cleanup(); // Call the base class
        }

        private void SafeCleanup()
        {
            this.UnregisterEvents();
            this.StopTimer();
        }

        private void RegisterEvents()
        {
            // Only monitors present at construction are subscribed; UnregisterEvents walks the
            // manager's Items as they are at cleanup time.
            foreach (var operationMonitor in this._operationMonitorManager.Items)
            {
                operationMonitor.Progress.ProgressChanged += this.OperationProgressChangedEvent;
            }
        }

        private void UnregisterEvents()
        {
            foreach (var operationMonitor in this._operationMonitorManager.Items)
            {
                operationMonitor.Progress.ProgressChanged -= this.OperationProgressChangedEvent;
            }
        }

        private void OperationProgressChangedEvent(object sender, ProgressChangedEventArgs e)
        {
            this.CheckIsDone();
        }

        private void CheckIsDone()
        {
            // All returns true over an empty Items, so having no operations counts as done.
            var isDone = this._operationMonitorManager.Items.All(x => x.Progress.IsDone);
            // Only a change of state is acted on. Because _isDone starts false, completion is
            // reported on the first false-to-true transition and not again while the state stays
            // done.
            if (isDone != this._isDone)
            {
                this._isDone = isDone;
                this.RaisePropertyChanged("IsDone");
                if (this._isDone)
                {
                    this.RunningOperationsCompleted();
                }
            }
        }

        private TimeSpan MaxGracePeriod()
        {
            TimeSpan maxGracePeriod = TimeSpan.Zero;
            // Only unfinished operations with AbortMethod.Grace count, so the period shrinks as
            // they finish. Grace periods of 10 s and 30 s give 30 s; once the 30 s one is done,
            // only 10 s is left.
            var items =
                this._operationMonitorManager.Items.Where(
                    x => x.Abortable.AbortMethod == AbortMethod.Grace && !x.Progress.IsDone).Select(x => x.Abortable.GracePeriod).ToList();
            if (items.Count > 0)
            {
                maxGracePeriod = items.Max();
            }
            return maxGracePeriod;
        }

        private double CalculateSecondsLeft()
        {
            double secondsElapsed;
            double maxGracePeriodSeconds;


            // Elapsed time is measured in UTC from InitGracePeriod; a negative result means the
            // grace period is over.
            secondsElapsed = DateTime.UtcNow.Subtract(this._dateInitialized).TotalSeconds;
            maxGracePeriodSeconds = this.MaxGracePeriod().TotalSeconds;


            return maxGracePeriodSeconds - secondsElapsed;
        }

        private void InitGracePeriod()
        {
            this._dateInitialized = DateTime.UtcNow;
            // The period has expired from the start when no unfinished grace-abortable operation
            // exists, which leaves Abort enabled and no timer running.
            this.HasGracePeriodExpired = this.MaxGracePeriod() == TimeSpan.Zero;

            // if any running operations are grace abortable, start the timer
            if (!this.HasGracePeriodExpired) this.StartTimer();
        }

        private void StartTimer()
        {
            // Stopping any existing timer first keeps at most one timer from this instance active.
            this.StopTimer();
            this._timer = new DispatcherTimer();
            this._timer.Tick += this.GracePeriodTimerTick;
            this._timer.Interval = TimeSpan.FromSeconds(1);
            this._timer.IsEnabled = true;
        }

        private void StopTimer()
        {
            if (this._timer != null)
            {
                // Disabling the timer stops further ticks. The field is then cleared, so a
                // repeated call does nothing.
                this._timer.IsEnabled = false;
                this._timer = null;
            }
        }

        private void GracePeriodTimerTick(object sender, EventArgs e)
        {
            // Re-evaluated each second. Because MaxGracePeriod ignores finished operations, the
            // period can expire early when the longest grace operation completes.
            this.HasGracePeriodExpired = this.CalculateSecondsLeft() <= 0;

            if (this.HasGracePeriodExpired)
                this.StopTimer();

            // Raised on every tick, because the setter raises it only on an actual change, while
            // the countdown text changes each second.
            this.RaisePropertyChanged("AbortCommandText");
        }
    }
}
