using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for GenreEditorView.xaml
    /// </summary>
    public partial class GenreEditorView : Window, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenreEditorView"/> class.
        /// </summary>
        public GenreEditorView()
        {
            InitializeComponent();

            // The genre editor's view model sends this token when its changes are accepted or
            // cancelled; the registration lasts until Dispose unregisters it.
            Messenger.Default.Register<string>(this, "CLOSE_GENRE_EDITOR_WINDOW", s => Close());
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
