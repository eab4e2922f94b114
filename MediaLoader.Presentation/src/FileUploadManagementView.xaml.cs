/*
 * WPF user control whose code-behind only builds the elements declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for FileUploadManagementView.xaml
    /// </summary>
    public partial class FileUploadManagementView : UserControl
    {
        public FileUploadManagementView()
        {
            // Without this call, the control's XAML-declared children and named fields are never
            // created.
            InitializeComponent();
        }
    }
}
