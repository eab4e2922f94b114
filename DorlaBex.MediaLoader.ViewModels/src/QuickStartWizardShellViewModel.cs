/*
 * Hosts the quick start wizard, showing the state machine's current state as Content and as a
 * breadcrumb, and controlling visibility through IsVisible. The constructor puts the machine in
 * its None state, then runs a startup check on a background delegate. If the brand enables the
 * wizard and the library is empty, the check moves the machine to its file upload state on the
 * dispatcher and shows the wizard. When a later transition returns to None, the view model
 * unsubscribes, drops the state machine and hides itself.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>Quick Start Wizard shell view model class</summary>
    public sealed class QuickStartWizardShellViewModel : ViewModelBase
    {
        IMediaItemLibrary _mediaItemLibrary;
        IStateMachine _stateMachine;
        DependencyObject _content;
        StateDescription _currentBreadCrumbState;
        Action _cleanup;
        Action _startupProcess;
        Dispatcher _dispatcher;

        bool _isVisible;

        /// <summary>Gets the cancel command</summary>
        public ICommand CancelCommand { get; private set; }

        public StateDescription CurrentBreadcrumbState
        {
            get
            { return _currentBreadCrumbState; }

            set
            {
                _currentBreadCrumbState = value;
                RaisePropertyChanged(() => CurrentBreadcrumbState);
            }
        }

        public DependencyObject Content
        {
            get { return _content; }
            set
            {
                _content = value;
                RaisePropertyChanged(() => Content);
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        /// <summary>Initializes a new instance of the QuickStartWizardShellViewModel class.</summary>
        public QuickStartWizardShellViewModel()
        {
            if (IsInDesignMode)
            {
                CurrentBreadcrumbState = StateDescription.FileUpload;
            }
            else
            {
                _mediaItemLibrary = ViewModelContainer.Resolve<IMediaItemLibrary>();
                _dispatcher = ViewModelContainer.Resolve<Dispatcher>();
                _stateMachine = ViewModelContainer.Resolve<IStateMachine>();

                _stateMachine.StateChanged += _stateMachine_StateChanged;

                // Content is read straight from CurrentState here, because the StateChanged
                // handler treats a None state as the end of the wizard.
                _stateMachine.SetState(_stateMachine.NoneState);
                Content = _stateMachine.CurrentState.Content;

                CancelCommand = new RelayCommand(DoCancelCommand);
                IsVisible = false;

                _cleanup = DoCleanUp;
                _startupProcess = DoWizardRunIfNecessary;
                // The delegate is passed as its own async state so the callback can call EndInvoke
                // on it, which rethrows any exception from the startup check.
                _startupProcess.BeginInvoke(WizardRunCallback, _startupProcess);
            }
        }

        void DoCancelCommand()
        {
            HideWizard();
        }

        void _stateMachine_StateChanged(object sender, StateMachineStateChangedEventArgs e)
        {
            // Any state other than None means the wizard is still running, so its content and
            // breadcrumb are shown.
            if (e.NewState.StateDescriptor != StateDescription.None)
            {
                Content = e.NewState.Content;
                ToggleBreadcrumb();
            }
            else
            {
                //Last state performs clean-up
                _cleanup.BeginInvoke(DoCleanUpCallBack, _cleanup);
            }
        }

        void DoCleanUp()
        {
            // Once this runs, _stateMachine is null, so ToggleBreadcrumb and
            // SetStateMachineToStartState must not be called afterwards.
            _stateMachine.StateChanged -= _stateMachine_StateChanged;
            _stateMachine = null;
        }

        void DoCleanUpCallBack(IAsyncResult result)
        {
            Action cleanup = (Action)result.AsyncState;
            cleanup.EndInvoke(result);
            // The wizard is hidden only after EndInvoke has confirmed that cleanup finished.
            HideWizard();
        }

        void ToggleBreadcrumb()
        {
            CurrentBreadcrumbState = _stateMachine.CurrentState.StateDescriptor;
        }

        void DoWizardRunIfNecessary()
        {
            // The whole library is counted only to test for zero items.
            long mediaItemCount = _mediaItemLibrary.RetrieveAll().LongCount();

            if (ApplicationBrand.Current.ShowQuickStartWizard && mediaItemCount == 0)
            {
                SetStateMachineToStartState();
                ShowWizard();
            }
        }

        void WizardRunCallback(IAsyncResult result)
        {
            Action startupProcess = (Action)result.AsyncState;
            startupProcess.EndInvoke(result);
        }

        void ShowWizard()
        {
            IsVisible = true;
        }

        void HideWizard()
        {
            IsVisible = false;
        }

        void SetStateMachineToStartState()
        {
            // Invoke blocks until the state is set on the dispatcher thread, so ShowWizard runs
            // after the first page's content is in place.
            _dispatcher.Invoke(new Action(() =>
            {
                _stateMachine.SetState(_stateMachine.FileUploadState);
            }));
        }
    }
}
