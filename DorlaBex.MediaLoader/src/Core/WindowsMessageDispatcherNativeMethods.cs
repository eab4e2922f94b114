using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace DorlaBex.MediaLoader.Core
{
    /// <summary>
    /// Passes ApplicationMessage values between the application and its update manager as a
    /// registered window message, broadcast to the top-level windows. The message is registered
    /// under a name made from the application's executable path, so only the programs of one
    /// installation share it.
    /// </summary>
    public sealed class WindowsMessageDispatcherNativeMethods
    {
        private const string MessageNamePrefix = "DorlaBex.MediaLoader.ApplicationMessage:";
        private static readonly IntPtr HWND_BROADCAST = new IntPtr(0xffff);

        private readonly Window window;
        private readonly uint messageId;

        /// <summary>
        /// A dispatcher that receives through the given window once HookUpWindowProc is called.
        /// </summary>
        public WindowsMessageDispatcherNativeMethods(Window window, string applicationExecutePath)
            : this(applicationExecutePath)
        {
            this.window = window;
        }

        /// <summary>
        /// A dispatcher that only sends.
        /// </summary>
        public WindowsMessageDispatcherNativeMethods(string applicationExecutePath)
        {
            var name = MessageNamePrefix + (applicationExecutePath ?? string.Empty).ToUpper(CultureInfo.InvariantCulture);
            messageId = RegisterWindowMessage(name);
        }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public void HookUpWindowProc()
        {
            if (window == null)
                throw new InvalidOperationException("No window to receive messages.");

            var handle = new WindowInteropHelper(window).EnsureHandle();
            HwndSource.FromHwnd(handle).AddHook(WndProc);
        }

        public void SendMessage(ApplicationMessage message, IntPtr lParam)
        {
            PostMessage(HWND_BROADCAST, messageId, new IntPtr((int)message), lParam);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if ((uint)msg == messageId)
            {
                var handler = MessageReceived;
                if (handler != null)
                {
                    handler(this, new MessageReceivedEventArgs((ApplicationMessage)wParam.ToInt32(), lParam));
                }

                handled = true;
            }

            return IntPtr.Zero;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
