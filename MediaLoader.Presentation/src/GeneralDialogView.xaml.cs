using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for GeneralDialogView.xaml
    /// </summary>
    public partial class GeneralDialogView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralDialogView"/> class.
        /// </summary>
        public GeneralDialogView()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the IsVisibleChanged event of the UserControl control.
        /// Used to ensure the message text gets keyboard focus by default.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This tests the control's own Visibility property, not the IsVisible value in e, so
            // focus is requested whenever the event fires while Visibility is Visible.
            if (Visibility == Visibility.Visible)
            {
                // The focus call is queued at Input priority, so it runs after the visibility
                // change has been processed, once the text block can accept focus.
                MessageTextBlock.Dispatcher.BeginInvoke(new ThreadStart(delegate
                {
                    MessageTextBlock.Focus();
                    // Focus sets logical focus, and Keyboard.Focus also moves keyboard focus. Both
                    // depend on Focusable="True" on MessageTextBlock in the XAML.
                    Keyboard.Focus(MessageTextBlock);
                }), System.Windows.Threading.DispatcherPriority.Input);
            }
        }

        #endregion
    }
}
