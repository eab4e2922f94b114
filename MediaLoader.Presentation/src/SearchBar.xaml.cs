/*
 * Wraps a text box so each text change is copied into the SearchTerm dependency property and
 * announced as a bubbling SearchTermChanged routed event. Handlers receive plain RoutedEventArgs
 * and read the new text from SearchTerm on the control. A loaded handler gives the text box
 * keyboard focus.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for SearchBar.xaml
    /// </summary>
    public partial class SearchBar : UserControl
    {
        public static readonly DependencyProperty SearchTermProperty = DependencyProperty.Register(
            "SearchTerm", typeof(string), typeof(SearchBar), null);
        public static readonly RoutedEvent SearchTermChangedEvent = 
            EventManager.RegisterRoutedEvent(
            "SearchTermChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchBar));

        public SearchBar()
        {
            this.InitializeComponent();
            this.SearchTermTextBox.TextChanged += this.OnTextChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Marking TextChanged handled stops it bubbling past this control, so outer listeners
            // see only SearchTermChanged.
            e.Handled = true;
            // SearchTerm is updated before the event is raised, so handlers already see the new
            // text.
            this.SearchTerm = ((TextBox)sender).Text;
            this.RaiseEvent(new RoutedEventArgs(SearchTermChangedEvent));
        }

        public string SearchTerm
        {
            get
            {
                return this.GetValue(SearchTermProperty) as string;
            }

            set
            {
                this.SetValue(SearchTermProperty, value);
            }
        }

        [Category("Behavior")]
        public event RoutedEventHandler SearchTermChanged
        {
            add
            {
                this.AddHandler(SearchTermChangedEvent, value);
            }

            remove
            {
                this.RemoveHandler(SearchTermChangedEvent, value);
            }
        }

        private void SearchTermTextBoxLoadedEventHandler(object sender, RoutedEventArgs e)
        {
            // The action runs at Loaded priority, after queued work of higher priority. It makes
            // the box visible, enabled and focusable before calling Keyboard.Focus, which cannot
            // move focus to an element that is unable to take it.
            this.Dispatcher.Invoke(
                DispatcherPriority.Loaded, new Action(() =>
                                                          {
                                                              this.SearchTermTextBox.Visibility = Visibility.Visible;
                                                              this.SearchTermTextBox.IsEnabled = true;
                                                              this.SearchTermTextBox.Focusable = true;
                                                              Keyboard.Focus(this.SearchTermTextBox);
                                                          }));
        }
    }
}
