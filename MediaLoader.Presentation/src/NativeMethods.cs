using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Calls into the Windows API.
    /// </summary>
    internal static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(ref Win32Point point);

        /// <summary>
        /// The mouse position relative to the visual, read from the system cursor; unlike
        /// Mouse.GetPosition it stays right while a drag is under way.
        /// </summary>
        internal static Point CorrectGetPosition(Visual relativeTo)
        {
            var point = new Win32Point();
            GetCursorPos(ref point);
            return relativeTo.PointFromScreen(new Point(point.X, point.Y));
        }
    }
}
