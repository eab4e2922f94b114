using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for MoodEditorView.xaml
    /// </summary>
    public partial class MoodEditorView : Window, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MoodEditorView"/> class.
        /// </summary>
        public MoodEditorView()
        {
            InitializeComponent();

            // Any string message sent with this token closes the window; the payload is ignored.
            // The registration lasts until Dispose unregisters it.
            Messenger.Default.Register<string>(this, "CLOSE_MOOD_EDITOR_WINDOW", s => Close());
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes every Messenger registration with this window as recipient, including
                // the close handler.
                Messenger.Default.Unregister(this);
            }
        }

        /// <summary>
        /// Prepares us for garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
