/*
 * A user control whose code-behind does nothing beyond loading the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for TerminateRunningOperationsView.xaml
    /// </summary>
    public partial class TerminateRunningOperationsView : UserControl
    {
        public TerminateRunningOperationsView()
        {
            InitializeComponent();
        }
    }
}
