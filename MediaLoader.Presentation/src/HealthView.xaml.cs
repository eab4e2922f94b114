using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for HealthView.xaml
    /// </summary>
    public partial class HealthView : UserControl
    {
        public HealthView()
        {
            InitializeComponent();
        }
    }
}
