/*
 * Defines a control that shows a station's name, logo and current and peak listener figures
 * through dependency properties, so that its XAML template can bind to them. The constructor gives
 * it a style loaded from a resource dictionary in this assembly. The listener figures are strings,
 * so the caller formats them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    public class StationNameBar : Control
    {
        /// <summary>
        /// The empty-string default means bound text shows nothing instead of null until a name is
        /// set.
        /// </summary>
        public static readonly DependencyProperty StationNameProperty =
            DependencyProperty.Register("StationName", typeof(string), typeof(StationNameBar),
            new PropertyMetadata(""));

        /// <summary>
        /// The logo defaults to null, so the template has to tolerate a missing image.
        /// </summary>
        public static readonly DependencyProperty StationLogoProperty =
            DependencyProperty.Register("StationLogo", typeof(Uri), typeof(StationNameBar),
            new PropertyMetadata(null));
        public static readonly DependencyProperty CurrentListenersProperty =
            DependencyProperty.Register("CurrentListeners", typeof(string), typeof(StationNameBar),
            new PropertyMetadata(""));

        public static readonly DependencyProperty PeakListenersProperty =
            DependencyProperty.Register("PeakListeners", typeof(string), typeof(StationNameBar),
            new PropertyMetadata(""));

        public string StationName
        {
            get { return (string)GetValue(StationNameProperty); }
            set { SetValue(StationNameProperty, value); }
        }

        public Uri StationLogo
        {
            get { return (Uri)GetValue(StationLogoProperty); }
            set { SetValue(StationLogoProperty, value); }
        }

        public string CurrentListeners
        {
            get { return (string)GetValue(CurrentListenersProperty); }
            set { SetValue(CurrentListenersProperty, value); }
        }

        public string PeakListeners
        {
            get { return (string)GetValue(PeakListenersProperty); }
            set { SetValue(PeakListenersProperty, value); }
        }

        public StationNameBar()
        {
            // The style is assigned as a local value in the constructor. A Style set on an
            // instance in XAML is applied afterwards and replaces it.
            Style = StyleHelper.GetStyleFromDictionary("/MediaLoader.Presentation;component/Controls/Themes/StationNameBar.xaml", "StationNameBarStyle");
        }

        /// <summary>
        /// The override only defers to the base class and looks up no named template parts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }


    }
}
