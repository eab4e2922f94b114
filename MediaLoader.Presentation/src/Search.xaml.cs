/*
 * Code-behind for the Search view, where double-clicking the grid, pressing Return in it or
 * clicking a menu item each run the selected-items animation on SearchGrid.
 */
using System.Windows.Input;

namespace DorlaBex.MediaLoader.Presentation
{
    public partial class Search
    {
        public Search()
        {
            InitializeComponent();
        }

        private void ItemsGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            InvokeAnimation(e);
        }

        private void ItemsGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) InvokeAnimation(e);
        }

        private void MenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            InvokeAnimation(e);
        }

        private void InvokeAnimation(System.Windows.RoutedEventArgs args)
        {
            ItemAnimation.DoSelectedGridItemsAnimation(this, SearchGrid);
            // Marks the event unhandled, so it keeps routing to any other handlers after the
            // animation starts.
            args.Handled = false;
        }
    }
}
