/*
 * Briefly flashes each selected row of a custom data grid by animating the color of the row's
 * background brush toward the selected-control color over 250 ms. For each selected item, the
 * grid's container generator supplies the row, and items with no generated row are skipped. Both
 * colors are read from resources that the passed control must be able to find.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;
using Briretec.SamVibe.CustomToolkitControls;

namespace DorlaBex.MediaLoader.Presentation
{
    public static class ItemAnimation
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", 
            Justification = "The design requires that a more spesific type be used")]
        public static void DoSelectedGridItemsAnimation(UserControl control, CustomDataGrid grid)
        {
            foreach (object item in grid.SelectedItems)
            {
                System.Windows.Controls.DataGridRow dataGridRow = grid.ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.DataGridRow;

                // ContainerFromItem returns null when no row has been generated for the item, so
                // those items get no animation.
                if (dataGridRow != null)
                {
                    ColorAnimation animation = CreateAnimation(control, dataGridRow);
                    Storyboard storyboard = CreateStoryboard(animation);
                    Storyboard.SetTarget(storyboard, dataGridRow);
                    // The path animates the Color of the row's Background, so the row's Background
                    // must be a SolidColorBrush.
                    Storyboard.SetTargetProperty(storyboard, new PropertyPath("(Background).(SolidColorBrush.Color)"));
                    storyboard.Begin();
                }
            }
        }

        private static Storyboard CreateStoryboard(ColorAnimation animation)
        {
            // A repeat count of 1 plays the animation once. With the default fill behavior, the
            // row keeps the final color afterwards.
            return new Storyboard()
            {
                Children = { animation },
                RepeatBehavior = new RepeatBehavior(1)
            };
        }

        private static ColorAnimation CreateAnimation(UserControl control, System.Windows.Controls.DataGridRow row)
        {
            Color c = ((SolidColorBrush)control.FindResource("TextInputBackgroundColorBrush")).Color;
            return new ColorAnimation()
            {
                From = row.AlternationIndex == 1 ? c : Colors.White,
                To = ((SolidColorBrush)control.FindResource("SelectedControlColorBrush")).Color,
                Duration = TimeSpan.FromMilliseconds(250),
                BeginTime = new TimeSpan(0)
            };
        }
    }
}
