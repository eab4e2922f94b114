namespace DorlaBex.MediaLoader.Presentation.QuickStartWizard
{
    using System;
    using System.Windows;
    using System.Windows.Threading;
    using GalaSoft.MvvmLight.Messaging;
    using DorlaBex.MediaLoader.ViewModels;

    /// <summary>
    /// Moves the quick start wizard through its steps: file upload, wait for an uploaded file,
    /// start station, wait for the station, listen, and back to None. Each step's view model sends
    /// its complete message; a message moves the wizard on only from the step it completes.
    /// StateChanged is raised only when the step changes.
    /// </summary>
    public sealed class QuickStartWizardStateMachine : IStateMachine
    {
        private readonly Dispatcher _dispatcher;
        private readonly IStateMachineState _fileUploadWaitState;
        private readonly IStateMachineState _startStationState;
        private readonly IStateMachineState _startStationWaitState;
        private readonly IStateMachineState _listenState;
        private IStateMachineState _currentState;

        public QuickStartWizardStateMachine(IMessenger messenger, Dispatcher dispatcher)
        {
            if (messenger == null)
            {
                throw new ArgumentNullException("messenger");
            }
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            _dispatcher = dispatcher;

            // A step's view and view model are made when the step is first shown, since the
            // view models start their polling as they are made.
            NoneState = new QuickStartWizardState(StateDescription.None, () => null);
            FileUploadState = new QuickStartWizardState(StateDescription.FileUpload,
                () => new QuickStartWizardFileUploadStateView { DataContext = new QuickStartWizardFileUploadStateViewModel() });
            _fileUploadWaitState = new QuickStartWizardState(StateDescription.State2,
                () => new QuickStartWizardFileUploadWaitStateView { DataContext = new QuickStartWizardFileUploadWaitStateViewModel() });
            _startStationState = new QuickStartWizardState(StateDescription.State3,
                () => new QuickStartWizardStartStationStateView { DataContext = new QuickStartWizardStartStationStateViewModel() });
            _startStationWaitState = new QuickStartWizardState(StateDescription.State4,
                () => new QuickStartWizardStartStationWaitStateView { DataContext = new QuickStartWizardStartStationWaitStateViewModel() });
            _listenState = new QuickStartWizardState(StateDescription.State5,
                () => new QuickStartWizardListenStateView { DataContext = new QuickStartWizardListenStateViewModel() });

            _currentState = NoneState;

            messenger.Register<FileUploadStateCompleteMessage>(this, HandleFileUploadStateComplete);
            messenger.Register<FileUploadWaitStateCompleteMessage>(this, HandleFileUploadWaitStateComplete);
            messenger.Register<StartStationStateCompleteMessage>(this, HandleStartStationStateComplete);
            messenger.Register<StartStationWaitStateCompleteMessage>(this, HandleStartStationWaitStateComplete);
            messenger.Register<ListenStateCompleteMessage>(this, HandleListenStateComplete);
        }

        public event EventHandler<StateMachineStateChangedEventArgs> StateChanged;

        public IStateMachineState NoneState { get; private set; }

        public IStateMachineState FileUploadState { get; private set; }

        public IStateMachineState CurrentState
        {
            get { return _currentState; }
        }

        public void SetState(IStateMachineState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            if (state == _currentState)
            {
                return;
            }

            var oldState = _currentState;
            _currentState = state;

            var handler = StateChanged;
            if (handler != null)
            {
                handler(this, new StateMachineStateChangedEventArgs(oldState, state));
            }
        }

        private void HandleFileUploadStateComplete(FileUploadStateCompleteMessage message)
        {
            MoveOn(FileUploadState, _fileUploadWaitState);
        }

        private void HandleFileUploadWaitStateComplete(FileUploadWaitStateCompleteMessage message)
        {
            MoveOn(_fileUploadWaitState, _startStationState);
        }

        private void HandleStartStationStateComplete(StartStationStateCompleteMessage message)
        {
            MoveOn(_startStationState, _startStationWaitState);
        }

        private void HandleStartStationWaitStateComplete(StartStationWaitStateCompleteMessage message)
        {
            MoveOn(_startStationWaitState, _listenState);
        }

        private void HandleListenStateComplete(ListenStateCompleteMessage message)
        {
            MoveOn(_listenState, NoneState);
        }

        /// <summary>
        /// Messages come on worker threads too; the step changes on the dispatcher, where the
        /// views are made, and a repeated message finds the wizard past its step and does nothing.
        /// </summary>
        private void MoveOn(IStateMachineState from, IStateMachineState to)
        {
            _dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                if (_currentState == from)
                {
                    SetState(to);
                }
            }));
        }

        /// <summary>
        /// One step of the wizard; its view is made on the first read of Content.
        /// </summary>
        private sealed class QuickStartWizardState : IStateMachineState
        {
            private readonly Lazy<DependencyObject> _content;

            public QuickStartWizardState(StateDescription stateDescriptor, Func<DependencyObject> createContent)
            {
                StateDescriptor = stateDescriptor;
                _content = new Lazy<DependencyObject>(createContent);
            }

            public StateDescription StateDescriptor { get; private set; }

            public DependencyObject Content
            {
                get { return _content.Value; }
            }
        }
    }
}
