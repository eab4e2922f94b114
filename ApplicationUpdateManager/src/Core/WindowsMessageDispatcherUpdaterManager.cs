/*
 * Wraps a WindowsMessageDispatcherNativeMethods built for a given WPF window and application
 * executable path. It forwards outgoing application messages to that object and re-raises its
 * incoming ones. The constructor calls HookUpWindowProc before subscribing to MessageReceived. The
 * handler re-raises each message with this wrapper as sender, so listeners only deal with this
 * class.
 */
using System;
using System.Windows;
using DorlaBex.MediaLoader.Core;
using DorlaBex.MediaLoader.Contracts;

namespace ApplicationUpdateManager.Core
{
    public sealed class WindowsMessageDispatcherUpdaterManager
    {
        #region FIELD

        private WindowsMessageDispatcherNativeMethods windowsMessageDispatcher;

        #endregion

        #region EVENT

        public event EventHandler<MessageReceivedEventArgs> messageReceived;

        #endregion

        #region CTOR

        public WindowsMessageDispatcherUpdaterManager(Window window, string applicationExecutePath)
        {
            windowsMessageDispatcher = new WindowsMessageDispatcherNativeMethods(window, applicationExecutePath);
            windowsMessageDispatcher.HookUpWindowProc();
            windowsMessageDispatcher.MessageReceived += new EventHandler<MessageReceivedEventArgs>(windowsMessageDispatcher_messageReceived);
        }

        #endregion

        #region EVENT HANDLER

        private void windowsMessageDispatcher_messageReceived(object sender, MessageReceivedEventArgs e)
        {
            // With no subscriber attached, a received message is dropped here.
            if (messageReceived != null)
            {
                messageReceived(this, e);
            }
        }

        #endregion

        #region METHODS

        public void SendTestMessage()
        {
            //IntPtr.Zero is just a dummy value as long as the contents of the lParam is empty or null...
            windowsMessageDispatcher.SendMessage(ApplicationMessage.TestMessage, IntPtr.Zero);
        }

        public void SendWindowsMessage(ApplicationMessage message, IntPtr lParam)
        {
            windowsMessageDispatcher.SendMessage(message, lParam);
        }

        /// <summary>
        /// Sends with IntPtr.Zero as lParam, for messages that carry no payload; SendTestMessage
        /// does the same with a fixed message.
        /// </summary>
        public void SendWindowsMessage(ApplicationMessage message)
        {
            windowsMessageDispatcher.SendMessage(message, IntPtr.Zero);
        }

        #endregion
    }
}
