namespace DorlaBex.MediaLoader.Presentation.QuickStartWizard
{
    /// <summary>
    /// Wizard step 1: the user adds the first files to the station's queue.
    /// </summary>
    public partial class QuickStartWizardFileUploadStateView
    {
        public QuickStartWizardFileUploadStateView()
        {
            InitializeComponent();
        }
    }
}
