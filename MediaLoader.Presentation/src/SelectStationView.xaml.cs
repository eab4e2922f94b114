using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for SelectStationView.xaml
    /// </summary>
    public partial class SelectStationView : UserControl
    {
        public SelectStationView()
        {
            InitializeComponent();
        }
    }
}
