/*
 * Defines a Button subclass with two styleable dependency properties, Icon (any object) and
 * IconMargin (a Thickness). It also tells WPF to look up a default style keyed by its own type, so
 * a template can show them.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    public class IconButton : Button
    {
        public static readonly DependencyProperty IconProperty;
        public static readonly DependencyProperty IconMarginProperty;

        [SuppressMessage(
            "Microsoft.Performance", 
            "CA1810:InitializeReferenceTypeStaticFieldsInline", 
            Justification =
                "Setting DefaultStyleKeyProperty.OverrideMetadata in the Static Constructor "
                + "is part of the prescribed Micrsoft pattern for creating a User Control")]
        static IconButton()
        {
            // Null metadata means no default value and no change callback is given here, so Icon
            // starts as null.
            IconProperty = DependencyProperty.Register(
                "Icon", typeof(object), typeof(IconButton), null);
            IconMarginProperty = DependencyProperty.Register(
                "IconMargin", typeof(Thickness), typeof(IconButton), null);

            // Without this override the control would pick up Button's default style, and no
            // template would show Icon or IconMargin.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(IconButton),
                new FrameworkPropertyMetadata(typeof(IconButton)));
        }

        public object Icon
        {
            get
            {
                return this.GetValue(IconProperty);
            }

            set
            {
                this.SetValue(IconProperty, value);
            }
        }

        public Thickness IconMargin
        {
            get
            {
                // The cast holds because the property was registered with the Thickness type.
                return (Thickness)this.GetValue(IconMarginProperty);
            }

            set
            {
                this.SetValue(IconMarginProperty, value);
            }
        }
    }
}
