/*
 * A user control whose code-behind only loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for ScheduledEventEditView.xaml
    /// </summary>
    public partial class ScheduledEventEditView : UserControl
    {
        public ScheduledEventEditView()
        {
            InitializeComponent();
        }
    }
}
