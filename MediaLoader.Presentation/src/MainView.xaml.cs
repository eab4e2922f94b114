/*
 * Main window code-behind: it binds to a view model resolved from ViewModelContainer and restores
 * size, position and state from user settings. On closing, it saves them again and hands shutdown
 * to the view model's active region control.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System.ComponentModel;
    using System.Windows;
    using DorlaBex.MediaLoader.Contracts;
    using DorlaBex.MediaLoader.Presentation.Properties;
    using DorlaBex.MediaLoader.ViewModels;

    public partial class MainView
    {
        readonly IMainViewModel _mainViewModel;

        public MainView()
        {
            InitializeComponent();

            _mainViewModel = ViewModelContainer.Resolve<IMainViewModel>();

            // These run after InitializeComponent, so the saved values replace any size or
            // position set in the markup.
            Height = Settings.Default.MainWindowHeight;
            Width = Settings.Default.MainWindowWidth;
            Left = Settings.Default.MainWindowLeft;
            Top = Settings.Default.MainWindowTop;
            WindowState = Settings.Default.MainWindowState;

            DataContext = _mainViewModel;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_mainViewModel.RegionActiveControl != null)
            {
                // A minimized window's geometry is not written, so the last saved values stay for
                // the next start.
                if (WindowState != WindowState.Minimized)
                {
                    Settings.Default.MainWindowHeight = Height;
                    Settings.Default.MainWindowWidth = Width;
                    Settings.Default.MainWindowLeft = Left;
                    Settings.Default.MainWindowTop = Top;
                    Settings.Default.MainWindowState = WindowState;

                    Settings.Default.Save();
                }

                _mainViewModel.RegionActiveControl.RequestTerminateApplication();

                // The close is cancelled and ending the application is left to the active control.
                // With no active control, nothing is saved and the window closes.
                e.Cancel = true;
            }
        }
    }
}
