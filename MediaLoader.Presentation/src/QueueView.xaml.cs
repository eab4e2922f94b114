using System;
using System.Windows;
using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for QueueView.xaml
    /// </summary>
    public partial class QueueView : UserControl
    {
        public QueueView()
        {
            InitializeComponent();
        }

        void AddMediaButtonClicked(Object sender, RoutedEventArgs e)
        {
            // The 'Add New' menu opens beside the button, as in the playlist view.
            var addNewButton = (Button)sender;
            addNewButton.ContextMenu.PlacementTarget = addNewButton;
            addNewButton.ContextMenu.IsOpen = true;
        }
    }
}
