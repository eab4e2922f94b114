/*
 * Code-behind for the task editing control, which points InitialFocusedElement at the task
 * description box and gives each of seven combo boxes a one-time setup on first keyboard focus.
 * Every focus handler passes its combo box and its own flag by reference to
 * LoadAutomationProperties, which opens and closes that dropdown once, marks the flag and then
 * hands focus back to the combo box through the dispatcher.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DorlaBex.MediaLoader.Presentation
{
    public partial class TaskEditView : UserControl
    {
        /// <summary>
        /// Lets callers read which element should get focus first; only this control can set it.
        /// </summary>
        public FrameworkElement InitialFocusedElement
        {
            get { return (FrameworkElement)GetValue(InitialFocusedElementProperty); }
            private set { SetValue(InitialFocusedElementProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so its value is null until the constructor sets it.
        /// </summary>
        private static readonly DependencyProperty InitialFocusedElementProperty =
            DependencyProperty.Register("InitialFocusedElement", typeof(FrameworkElement), typeof(TaskEditView));

        public TaskEditView()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because named elements such as
            // TaskDescriptionTextBox are still null before it runs.
            InitialFocusedElement = TaskDescriptionTextBox;
        }

        /// <summary>
        /// One flag per combo box, so each one is set up on its own; once true, later focus events
        /// for that box do nothing.
        /// </summary>
        private bool playBlockComboBoxHasLoaded;
        void PlayblockComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref playBlockComboBoxHasLoaded);
        }

        private bool selectedPlaylistComboBoxHasLoaded;
        void SelectedPlaylistComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref selectedPlaylistComboBoxHasLoaded);
        }

        private bool taskTypeComboBoxHasLoaded;
        void TaskTypeComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref taskTypeComboBoxHasLoaded);
        }

        private bool addToQueueComboBoxHasLoaded;
        void AddToQueueComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref addToQueueComboBoxHasLoaded);
        }

        private bool mediaTypeComboBoxHasLoaded;
        void MediaTypeComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref mediaTypeComboBoxHasLoaded);
        }

        private bool addToPlaylistComboBoxHasLoaded;
        void AddToPlaylistComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref addToPlaylistComboBoxHasLoaded);
        }

        private bool addToPlaylistQueueComboBoxHasLoaded;
        void AddToPlaylistQueueComboBoxGotKeyboardFocusEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            LoadAutomationProperties(sender as ComboBox, ref addToPlaylistQueueComboBoxHasLoaded);
        }

        // Ugly way to deal with first-time ComboBox exposing its AutomationProperties this way .. :
        // https://connect.microsoft.com/VisualStudio/feedback/details/370476/comboboxautomationpeer-will-not-expose-its-properties-until-its-content-is-set
        private void LoadAutomationProperties(ComboBox comboBox, ref bool flag)
        {
            // Runs only on the first focus while the dropdown is closed.
            if (!flag && !comboBox.IsDropDownOpen)
            {
                // The flag is set before the toggle, so any focus events raised during the toggle
                // find it already true and do not start the work again.
                flag = true;
                // Closing right after opening leaves the dropdown in the state the user left it.
                comboBox.IsDropDownOpen = true;
                comboBox.IsDropDownOpen = false;

                // Queues the delegate at Loaded priority and waits for it, so Focusable and focus
                // are restored only after the toggle's pending work has been processed.
                Dispatcher.Invoke(DispatcherPriority.Loaded,
                    (Action)delegate()
                    {
                        // We want to change the comboboxes' Focusable property back to true even
                        // when the window is not focused; otherwise there will be a bug of the next element
                        // in the tab order being selected (ie, user can't Tab to navigate past the changed property).
                        comboBox.Focusable = true; comboBox.Focus(); 
                    });
            }
        }
    }
}
