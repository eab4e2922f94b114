using System;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// A window message received from the other program and the parameter it carried.
    /// </summary>
    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(ApplicationMessage message, IntPtr windowHandle)
        {
            Message = message;
            WindowHandle = windowHandle;
        }

        public ApplicationMessage Message { get; private set; }

        /// <summary>
        /// The message's parameter (a process id, an update option, or zero).
        /// </summary>
        public IntPtr WindowHandle { get; private set; }
    }
}
