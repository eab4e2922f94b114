using System;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Raised by an <see cref="IProgressProvider"/> when its state changed.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
    }
}
