/*
 * Code-behind for the station management view that turns navigation commands, search-box events
 * and messenger notices into tab selection. The constructor subscribes to GeneralDialogMessage on
 * the injected messenger and builds one RelayCommand per tab, each of which only sets IsSelected
 * on a named tab. Two more commands send TerminateRequest values through the same messenger. When
 * a dialog message arrives, the handler moves to the UI thread and unchecks the first ToggleButton
 * found by a depth-first walk of the visual tree.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using GalaSoft.MvvmLight.Messaging;
    using DorlaBex.MediaLoader.ViewModels;
    using GalaSoft.MvvmLight.Command;

    /// <summary>
    /// Interaction logic for ManageStationView.xaml
    /// </summary>
    public partial class ManageStationView
    {
        public ManageStationView(IMessenger messenger)
        {
            this.InitializeComponent();
            // Every GeneralDialogMessage sent on this messenger reaches the handler, which never
            // reads the message content.
            messenger.Register<GeneralDialogMessage>(this, this.HandleNoItemWarning);

            // These are built without a CanExecute delegate, so every jump command is always
            // enabled.
            this.JumpToQueueCommand = new RelayCommand(this.JumpToQueueOperation);
            this.JumpToHistoryCommand = new RelayCommand(this.JumpToHistoryOperation);
            this.JumpToLibraryCommand = new RelayCommand(this.JumpToLibraryOperation);
            this.JumpToPlaylistCommand = new RelayCommand(this.JumpToPlaylistOperation);
            this.JumpToSearchCommand = new RelayCommand(this.JumpToSearchOperation);
            this.JumpToScheduleCommand = new RelayCommand(this.JumpToScheduleOperation);
            this.JumpToHealthCommand = new RelayCommand(this.JumpToHealthOperation);

            // Leaving the station goes through the station state, which asks first while
            // operations still run.
            this.SwitchStationCommand = new RelayCommand(() => messenger.Send(TerminateRequest.SwitchStation));
            // Like the switch command, sign-out only sends a request and changes no state in this
            // view.
            this.SignOutCommand = new RelayCommand(() => messenger.Send(TerminateRequest.SignOut));
        }
               
        #region Methods

        private void HandleNoItemWarning(GeneralDialogMessage message)
        {
            // Invoke blocks the sending thread until the UI thread has run the action, because the
            // message may come from another thread while visual tree access must happen on the
            // dispatcher's thread.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                // This relies on at least one ToggleButton existing in the tree, and on the search
                // button being the first one reached in depth-first order.
                ToggleButton searchButton = FindVisualChild<ToggleButton>(this);
                searchButton.IsChecked = false;
            }));
        }

        /// <summary>
        /// Depth-first pre-order search: each child is tested before its own descendants, and later
        /// siblings are visited only after the whole subtree of earlier ones.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                // A matching element is returned without searching inside it, so a match nested in
                // another match is never reached.
                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            // Null means no descendant of obj matched; obj itself is never tested.
            return null;
        }  
        #endregion

        #region Commanding
        #region Search Box

        private void SearchBar_Click(object sender, RoutedEventArgs e)
        {
            FocusSearchTab();
        }

        /// Justification for CA1811 when member is called from xaml and not picked up by the Compiler
        /// <summary>
        /// Search Term Changed Event Handler
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", 
            "CA1811:AvoidUncalledPrivateCode", Justification = "Justification for CA1811 when member is called from xaml and not picked up by the Compiler")]
        private void SearchBar_SearchTermChanged(object sender, RoutedEventArgs e)
        {
            FocusSearchTab();
        }

        /// <summary>
        /// Both search-box events route here, so clicking the bar or changing the term brings the
        /// search tab forward.
        /// </summary>
        private void FocusSearchTab()
        {
            this.searchTab.IsSelected = true;
        }

        #endregion
        /// <summary>
        /// The constructor sets these once, and the private setters keep outside code, including
        /// XAML, from replacing them.
        /// </summary>
        public ICommand JumpToQueueCommand { get; private set; }
        public ICommand JumpToHistoryCommand { get; private set; }
        public ICommand JumpToLibraryCommand { get; private set; }
        public ICommand JumpToPlaylistCommand { get; private set; }
        public ICommand JumpToSearchCommand { get; private set; }
        public ICommand JumpToScheduleCommand { get; private set; }
        public ICommand JumpToHealthCommand { get; private set; }

        /// <summary>
        /// Ask the station state to return to the station list, or to sign out.
        /// </summary>
        public ICommand SwitchStationCommand { get; private set; }
        public ICommand SignOutCommand { get; private set; }

        /// <summary>
        /// Setting IsSelected on a tab makes its tab control select it and deselect the previous
        /// tab.
        /// </summary>
        private void JumpToQueueOperation()
        {
            this.queueTab.IsSelected = true;
        }
        private void JumpToHistoryOperation()
        {
            this.historyTab.IsSelected = true;
        }
        private void JumpToLibraryOperation()
        {
            this.libraryTab.IsSelected = true;
        }
        private void JumpToPlaylistOperation()
        {
            this.playlistTab.IsSelected = true;
        }
        private void JumpToSearchOperation()
        {
            this.searchTab.IsSelected = true;
        }
        private void JumpToScheduleOperation()
        {
            this.scheduleTab.IsSelected = true;
        }
        private void JumpToHealthOperation()
        {
            this.healthTab.IsSelected = true;
        }
        #endregion
    }
}
