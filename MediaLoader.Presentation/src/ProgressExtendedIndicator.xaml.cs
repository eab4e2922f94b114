using System;
using System.Windows;
using System.Windows.Controls;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.ViewModels;
using System.Diagnostics.CodeAnalysis;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// This control provides visual feedback as well as 
    /// progress indication to the user about process time
    /// that account for an extended period.
    /// </summary>
    public partial class ProgressExtendedIndicator : UserControl, IDisposable
    {
        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="Text"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ProgressExtendedIndicator), new UIPropertyMetadata(null));

        #endregion

        #region Private fields

        private ProgressExtendedViewModel _progressExtendedViewModel;
        private bool disposed;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressExtendedIndicator"/> class.
        /// </summary>
        public ProgressExtendedIndicator()
        {
            InitializeComponent();
            // Starts as empty text rather than the null default from the property metadata, so
            // bindings to Text never see null before any status arrives.
            Text = string.Empty;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Wires the progress object to the assigned indicator control.
        /// </summary>
        public void SetProgressIndicator(INotifiableProgressExtended progress)
        {
            // The view model is built on this control's Dispatcher. SetProgressIndicator must run
            // before any status text or progress can show.
            _progressExtendedViewModel = new ProgressExtendedViewModel(this.Dispatcher, progress);

            _progressExtendedViewModel.PropertyChanged += (s, e) =>
                {
                    // Only StatusMessage is copied into Text; other view model values reach the
                    // panel through its DataContext.
                    if (e.PropertyName == "StatusMessage")
                    {
                        Text = _progressExtendedViewModel.StatusMessage;
                    }
                };

            // DataContext is set after the handler is attached.
            ProgressPanel.DataContext = _progressExtendedViewModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the current progress status text (aside from the progress bar).
        /// This is also a dependency property so it can be used in any bindings.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        #endregion

        #region IDisposable Members

        private void Dispose(bool disposing)
        {
            // Repeat calls do nothing, so Dispose can be called more than once.
            if (disposed) return;

            if (disposing)
            {
                if (_progressExtendedViewModel != null)
                {
                    _progressExtendedViewModel.Dispose();
                    // Cleared so the control stops holding the disposed view model.
                    _progressExtendedViewModel = null;
                }
            }

            disposed = true;
        }

        /// <summary>
        /// Prepares this control for garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
