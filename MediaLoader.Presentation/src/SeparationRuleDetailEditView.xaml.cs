/*
 * A user control that loads its XAML layout and then exposes the name text box through the
 * read-only InitialFocusedElement dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for SeparationRuleDetailEditView.xaml
    /// </summary>
    public partial class SeparationRuleDetailEditView : UserControl
    {
        private static readonly DependencyProperty InitialFocusedElementProperty = DependencyProperty.Register("InitialFocusedElement", typeof(FrameworkElement), typeof(SeparationRuleDetailEditView));

        public FrameworkElement InitialFocusedElement
        {
            get { return (FrameworkElement)GetValue(InitialFocusedElementProperty); }
            private set { SetValue(InitialFocusedElementProperty, value); }
        }

        public SeparationRuleDetailEditView()
        {
            InitializeComponent();
            // Set after InitializeComponent because separationRuleNameTextBox only exists once the
            // XAML is loaded; before that it would be null.
            InitialFocusedElement = separationRuleNameTextBox;
        }
    }
}
