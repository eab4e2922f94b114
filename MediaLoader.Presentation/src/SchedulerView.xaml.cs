using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for SchedulerView.xaml: playblocks, separation rules, tasks and scheduled
    /// events, one shown at a time as the scheduler view model says.
    /// </summary>
    public partial class SchedulerView : UserControl
    {
        public SchedulerView()
        {
            InitializeComponent();
        }
    }
}
