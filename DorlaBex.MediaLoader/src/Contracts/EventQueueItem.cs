namespace DorlaBex.MediaLoader.Contracts
{
    using System;

    /// <summary>
    /// An event waiting in an event queue: who raised it and its arguments, so the queue's worker
    /// can raise it later as it was raised.
    /// </summary>
    public sealed class EventQueueItem<T> where T : EventArgs
    {
        public EventQueueItem(object sender, T eventArgs)
        {
            Sender = sender;
            this.eventArgs = eventArgs;
        }

        public object Sender { get; private set; }

        /// <summary>
        /// The arguments the event is raised with.
        /// </summary>
        public readonly T eventArgs;
    }
}
