using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Progress bar with its status text written over it, for a ProgressExtendedViewModel given
    /// as the DataContext.
    /// </summary>
    public partial class ProgressMergedExtendedIndicator : UserControl
    {
        public ProgressMergedExtendedIndicator()
        {
            InitializeComponent();
        }
    }
}
