using System.Windows;
using System.Windows.Controls;
using DorlaBex.MediaLoader.ViewModels;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for LogOnView.xaml
    /// </summary>
    public partial class LogOnView : UserControl
    {
        public LogOnView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox does not bind its password, so each change is handed to the view model
        /// here.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as LogOnViewModel;
            if (viewModel != null)
            {
                viewModel.Password = PasswordBox.Password;
            }
        }
    }
}
