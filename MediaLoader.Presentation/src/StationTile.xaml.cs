/*
 * Button that displays one station, exposing its number, name, description and logo as dependency
 * properties for bindings and the tile's template.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class StationTile: Button
    {
        /// <summary>
        /// The CLR wrappers only forward to GetValue/SetValue, so bindings that set the dependency
        /// property directly never run code placed here.
        /// </summary>
        public string StationNumber
        {
            get { return (string)GetValue(StationNumberProperty); }
            set { SetValue(StationNumberProperty, value); }
        }

        public string StationName
        {
            get { return (string)GetValue(StationNameProperty); }
            set { SetValue(StationNameProperty, value); }
        }

        public string StationDescription
        {
            get { return (string)GetValue(StationDescriptionProperty); }
            set { SetValue(StationDescriptionProperty, value); }
        }

        /// <summary>
        /// Null by default, unlike the three text properties, which default to an empty string.
        /// </summary>
        public Uri StationLogo
        {
            get { return (Uri)GetValue(StationLogoProperty); }
            set { SetValue(StationLogoProperty, value); }
        }

        public StationTile()
        {
            // Loads the style by key StationTileStyle from this assembly's StationTile.xaml
            // dictionary. Because it is set as a local value, a style assigned to the tile
            // afterwards replaces it.
            Style = StyleHelper.GetStyleFromDictionary("/MediaLoader.Presentation;component/Controls/Themes/StationTile.xaml", "StationTileStyle");
        }

        /// <summary>
        /// Adds nothing beyond the base template handling.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Registered with StationTile as owner and an empty-string default, so an unset number
        /// reads as "" rather than null.
        /// </summary>
        public static readonly DependencyProperty StationNumberProperty =
            DependencyProperty.Register(
            "StationNumber",
            typeof(string),
            typeof(StationTile),
            new PropertyMetadata(""));

        public static readonly DependencyProperty StationNameProperty =
            DependencyProperty.Register(
            "StationName",
            typeof(string),
            typeof(StationTile),
            new PropertyMetadata(""));

        public static readonly DependencyProperty StationDescriptionProperty =
            DependencyProperty.Register(
            "StationDescription",
            typeof(string),
            typeof(StationTile),
            new PropertyMetadata(""));

        public static readonly DependencyProperty StationLogoProperty =
            DependencyProperty.Register(
            "StationLogo",
            typeof(Uri),
            typeof(StationTile),
            new PropertyMetadata(null));
    }
}
