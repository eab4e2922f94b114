namespace DorlaBex.MediaLoader.Presentation.QuickStartWizard
{
    using System.Diagnostics;
    using System.Windows.Navigation;

    /// <summary>
    /// Wizard step 2: waits until an uploaded file is ready for broadcast.
    /// </summary>
    public partial class QuickStartWizardFileUploadWaitStateView
    {
        public QuickStartWizardFileUploadWaitStateView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The tips open in the default browser.
            Process.Start(new ProcessStartInfo(e.Uri.ToString()));
            e.Handled = true;
        }
    }
}
