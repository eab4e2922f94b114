using System.Windows;
using Xceed.Wpf.Toolkit.Primitives;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// ChildWindow derived class that has an icon property for the header icon on dialogs.
    /// </summary>
    public class IconChildWindow : Xceed.Wpf.Toolkit.ChildWindow
    {
        /// <summary>
        /// Identifies the Icon dependency property.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register( "Icon", typeof( object ), typeof( IconChildWindow ), null);

        /// <summary>
        /// Holds any object, so dialog templates can bind a Path, an image or text into the header
        /// icon slot.
        /// </summary>
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
    }
}
