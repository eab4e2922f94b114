namespace DorlaBex.MediaLoader.Presentation.QuickStartWizard
{
    /// <summary>
    /// Wizard step 3: the user starts the station.
    /// </summary>
    public partial class QuickStartWizardStartStationStateView
    {
        public QuickStartWizardStartStationStateView()
        {
            InitializeComponent();
        }
    }
}
