/*
 * Source of StateChanged notifications for observers that track state transitions.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
    public interface IProgressProvider
    {
        event EventHandler<StateChangedEventArgs> StateChanged;
    }
}
