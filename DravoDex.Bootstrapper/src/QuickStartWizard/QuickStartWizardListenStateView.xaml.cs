namespace DorlaBex.MediaLoader.Presentation.QuickStartWizard
{
    /// <summary>
    /// Wizard step 5: the user listens to the station; listening ends the wizard.
    /// </summary>
    public partial class QuickStartWizardListenStateView
    {
        public QuickStartWizardListenStateView()
        {
            InitializeComponent();
        }
    }
}
