/*
 * Exposes an attached InputBindings property so markup can hand a whole InputBindingCollection to
 * any UIElement. When the value changes, the callback copies that collection into the element's
 * own InputBindings. The static get and set accessors read and write the attached value.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;

namespace DorlaBex.MediaLoader.Presentation
{
    public static class AttachedCollections
    {
        /// <summary>
        /// The default collection is created once and shared by every element. Since WPF runs
        /// change callbacks only for assigned values, the default is never copied into any element.
        /// </summary>
        public static readonly DependencyProperty InputBindingsProperty = DependencyProperty.RegisterAttached("InputBindings", typeof(InputBindingCollection), typeof(AttachedCollections), new FrameworkPropertyMetadata(new InputBindingCollection(), new PropertyChangedCallback((sender, e) =>
        {
            // when this dependency property is set/initialized in the presentation layer, we merge those input binding into this UI element's input bindings
            var uiElement = sender as UIElement;
            // Targets that are not UIElements are ignored, because only UIElement carries
            // InputBindings.
            if (uiElement == null)
            {
                return;
            }

            // Clearing first means a new value replaces all bindings already on the element rather
            // than adding to them.
            uiElement.InputBindings.Clear();
            uiElement.InputBindings.AddRange((InputBindingCollection)e.NewValue);
        })));

        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "The design requires that a more spesific type be used")]
        public static InputBindingCollection GetInputBindings(UIElement element)
        {
            return (InputBindingCollection)element.GetValue(InputBindingsProperty);
        }

        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification="The design requires that a more spesific type be used")]
        public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings)
        {
            element.SetValue(InputBindingsProperty, inputBindings);
        }
    }
}
