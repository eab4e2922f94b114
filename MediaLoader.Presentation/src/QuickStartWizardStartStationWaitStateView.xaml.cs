/*
 * Gives keyboard focus to a control from the XAML when this view loads, running the focus steps
 * through the dispatcher at Loaded priority.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for QuickStartWizardStartStationWaitStateView.xaml
    /// </summary>
    public partial class QuickStartWizardStartStationWaitStateView
    {
        public QuickStartWizardStartStationWaitStateView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Invoke blocks until the delegate has run at Loaded priority.
            Dispatcher.Invoke(DispatcherPriority.Loaded, new Action(delegate
                                                                        {
                                                                            // Focus() does nothing unless the element is
                                                                            // focusable, so the flag is set first.
                                                                            InitialFocusControl.Focusable = true;
                                                                            InitialFocusControl.Focus();
                                                                        }));
        }
    }
}
