using System;
using System.Windows;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Moves the quick start wizard between its states and tells when the state changed.
    /// </summary>
    public interface IStateMachine
    {
        IStateMachineState NoneState { get; }

        IStateMachineState FileUploadState { get; }

        IStateMachineState CurrentState { get; }

        event EventHandler<StateMachineStateChangedEventArgs> StateChanged;

        void SetState(IStateMachineState state);
    }

    /// <summary>
    /// One state of the wizard: its step and the view shown for it.
    /// </summary>
    public interface IStateMachineState
    {
        StateDescription StateDescriptor { get; }

        DependencyObject Content { get; }
    }
}
