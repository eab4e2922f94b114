// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), with only the members this project
// uses, handing on to WPF's ContentControl.
using System.Windows;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A window placed in another control's layout, showing its content only while open. It
    /// starts closed, so the child windows a view declares stay hidden until opened.
    /// </summary>
    public class ChildWindow : WindowControl
    {
        /// <summary>
        /// Identifies the WindowState dependency property.
        /// </summary>
        public static readonly DependencyProperty WindowStateProperty =
            DependencyProperty.Register("WindowState", typeof(WindowState), typeof(ChildWindow),
                new FrameworkPropertyMetadata(WindowState.Closed, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnWindowStateChanged));

        public ChildWindow()
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Open shows the window's content, Closed hides it.
        /// </summary>
        public WindowState WindowState
        {
            get { return (WindowState)GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }

        private static void OnWindowStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChildWindow)d).Visibility = (WindowState)e.NewValue == WindowState.Open ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
