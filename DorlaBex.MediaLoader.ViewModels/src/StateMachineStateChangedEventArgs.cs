using System;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// The state a state machine left and the state it entered.
    /// </summary>
    public class StateMachineStateChangedEventArgs : EventArgs
    {
        public StateMachineStateChangedEventArgs(IStateMachineState oldState, IStateMachineState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public IStateMachineState OldState { get; private set; }

        public IStateMachineState NewState { get; private set; }
    }
}
