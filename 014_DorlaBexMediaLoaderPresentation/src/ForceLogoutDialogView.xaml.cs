using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for ForceLogoutDialogView.xaml
    /// </summary>
    public partial class ForceLogoutDialogView : UserControl
    {
        public ForceLogoutDialogView()
        {
            InitializeComponent();
        }
    }
}
