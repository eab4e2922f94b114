/*
 * Hosts the quick start wizard markup and exposes its breadcrumb, through a read-only dependency
 * property, as the element to focus first.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for QuickStartWizardShellView.xaml
    /// </summary>
    public partial class QuickStartWizardShellView : UserControl
    {
        private static readonly DependencyProperty InitialFocusedElementProperty = DependencyProperty.Register("InitialFocusedElement", typeof(FrameworkElement), typeof(QuickStartWizardShellView));

        public FrameworkElement InitialFocusedElement
        {
            get { return (FrameworkElement)GetValue(InitialFocusedElementProperty); }
            private set { SetValue(InitialFocusedElementProperty, value); }
        }

        public QuickStartWizardShellView()
        {
            this.InitializeComponent();
            // The setter is private, so this assignment is the only value this class ever gives
            // the property.
            this.InitialFocusedElement = WizardBreadCrumb;
        }
    }
}
