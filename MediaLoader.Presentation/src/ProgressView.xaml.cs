using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for LoadingProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl
    {
        public ProgressView()
        {
            InitializeComponent();
        }

        void ProgressIndicator_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued at Loaded priority so the visibility change runs after layout and bindings
            // have been applied, not in the middle of the Loaded event.
            Dispatcher.Invoke(DispatcherPriority.Loaded, (System.Action)(() =>
            {
                // Hack: The progress indicator does not show regardless of IsBusy/IsEnabled/Visibility bindings
                // unless it is declared visible when loaded.
                ProgressIndicator.Visibility = Visibility.Visible;
                // Enabling and making it focusable first lets the Focus call succeed; Focus
                // returns false on a disabled or non-focusable element.
                ProgressIndicator.IsEnabled = true;
                ProgressIndicator.Focusable = true;
                ProgressIndicator.Focus();
            }));
        }
    }
}
