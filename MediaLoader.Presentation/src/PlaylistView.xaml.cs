using System;
using System.Windows;
using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for PlaylistView.xaml
    /// </summary>
    public partial class PlaylistView : UserControl
    {
        public PlaylistView()
        {
            InitializeComponent();
        }

        void AddMediaButtonClicked(Object sender, RoutedEventArgs e)
        {
			// Configure and show the 'Add New' context menu
			var addNewButton = (Button)sender;
			// Without a placement target the menu would open at the mouse position instead of next
			// to the button; this assumes the sender always has a ContextMenu.
			addNewButton.ContextMenu.PlacementTarget = addNewButton;
			addNewButton.ContextMenu.IsOpen = true;           
        }
    }
}
