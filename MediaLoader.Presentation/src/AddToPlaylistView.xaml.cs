using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for AddToPlaylistView.xaml
    /// </summary>
    public partial class AddToPlaylistView : UserControl
    {
        public AddToPlaylistView()
        {
            InitializeComponent();
        }
    }
}
