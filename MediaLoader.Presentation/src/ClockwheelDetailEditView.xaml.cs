/*
 * Sets up an editing view that names its play block text box as the first element to focus. On
 * first keyboard focus, each of three combo boxes has its drop-down opened and closed once. The
 * three handlers share one helper that takes each box's own flag by reference.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for ClockwheelDetailEditView.xaml
    /// </summary>
    public partial class ClockwheelDetailEditView : UserControl
    {
        private static readonly DependencyProperty InitialFocusedElementProperty = DependencyProperty.Register("InitialFocusedElement", typeof(FrameworkElement), typeof(ClockwheelDetailEditView));
        
        public FrameworkElement InitialFocusedElement
        {
            get { return (FrameworkElement)GetValue(InitialFocusedElementProperty); }
            private set { SetValue(InitialFocusedElementProperty, value); }
        }
        
        public ClockwheelDetailEditView()
        {
            this.InitializeComponent();
            
            // Exposes the name text box as the element that should receive focus first.
            this.InitialFocusedElement = playBlockNameTextBox;
        }

        private bool categoryComboBoxHasLoaded;
        private bool ruleComboBoxHasLoaded;
        private bool logicComboBoxHasLoaded;
        
        private void CategoryComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref categoryComboBoxHasLoaded);
        }

        private void RuleComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref ruleComboBoxHasLoaded);
        }

        private void LogicComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref logicComboBoxHasLoaded);
        }

        
        /// <summary>
        /// Does nothing once flag is set or while the drop-down is open. Otherwise it sets flag
        /// first, so the focus change below, which raises this handler again, cannot repeat the
        /// work.
        /// </summary>
        private void LoadAutomationProperties(ComboBox comboBox, ref bool flag)
        {
            if (!flag && !comboBox.IsDropDownOpen)
            {
                flag = true;
                // Opening and at once closing the drop-down makes WPF build its popup content,
                // which it would otherwise create only on the first real open.
                comboBox.IsDropDownOpen = true;
                comboBox.IsDropDownOpen = false;
                // Invoke blocks, but at Loaded priority, so queued work of higher priority runs
                // before the box takes focus back.
                this.Dispatcher.Invoke(DispatcherPriority.Loaded, new System.Action(() =>
                    {
                        comboBox.Focusable = true;
                        comboBox.Focus();
                    }));
            }
        
        }

    }
}
