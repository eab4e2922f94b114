using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for CategoryItemsView.xaml
    /// </summary>
    public partial class CategoryItemsView : UserControl
    {
        public CategoryItemsView()
        {
            InitializeComponent();
        }
    }
}
