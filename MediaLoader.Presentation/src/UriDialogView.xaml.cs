using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for UriDialogView.xaml
    /// </summary>
    public partial class UriDialogView : UserControl
    {
        public UriDialogView()
        {
            InitializeComponent();
        }
    }
}
