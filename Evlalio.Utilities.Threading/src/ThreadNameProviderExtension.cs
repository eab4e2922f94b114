/*
 * Names the current thread once, from the calling method's declaring type plus a running number
 * shared by all threads, and leaves already named threads unchanged.
 */
using System.Diagnostics;
using System.Threading;

namespace Evlalio.Utilities.Threading
{
    public static class ThreadNameProviderExtension
    {
        private static int _counter;

        static ThreadNameProviderExtension()
        {
            _counter = 0;
        }

        public static void AssignThreadName(this object self)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
            {
                // Frame 1 is the method that called AssignThreadName, since frame 0 is this
                // method.
                var frame = new StackTrace().GetFrame(1);
                // For example, two first calls from type A.B yield A.B_0, then A.B_1.
                Thread.CurrentThread.Name = string.Format("{0}_{1}", frame.GetMethod().DeclaringType.UnderlyingSystemType.FullName, _counter++);
            }
        }
    }
}
