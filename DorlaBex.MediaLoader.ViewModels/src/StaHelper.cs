/*
 * Runs a subclass's Work method on a new background thread in a single-threaded apartment, which
 * COM-based components often require. Go starts the thread and returns at once without waiting. A
 * reset event is reset before Work and set after it, even when Work throws. Dispose closes that
 * event.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using System;
    using System.Threading;

    internal abstract class StaHelper : IDisposable
    {
        private ManualResetEvent _complete = new ManualResetEvent(false);

        public void Go()
        {
            // As a background thread, it will not keep the process alive if Work is still running
            // when the application exits.
            var t = new Thread(this.DoWork)
                {
                    IsBackground = true
                };

            // The apartment state must be set before Start, because a thread's apartment cannot be
            // changed once it is running.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        private void DoWork()
        {
            try
            {
                _complete.Reset();
                this.Work();
            }
            catch (Exception ex)
            {
                // An exception left unhandled on this thread would end the whole process.
                System.Diagnostics.Trace.WriteLine(ex);
            }
            finally
            {
                _complete.Set();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _complete != null)
            {
                _complete.Close();

                // Clearing the field makes any later Dispose call skip Close.
                _complete = null;
            }
        }

        protected abstract void Work();
    }
}
