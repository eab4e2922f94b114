namespace DorlaBex.MediaLoader.Contracts
{
    using System;

    /// <summary>
    /// Tells whether the command queue's worker has become busy or idle.
    /// </summary>
    public sealed class BusyChangedEventArgs : EventArgs
    {
        public BusyChangedEventArgs(bool isBusy)
        {
            IsBusy = isBusy;
        }

        public bool IsBusy { get; private set; }
    }
}
