/*
 * Code-behind for an item editor form whose DataContext is expected to be an
 * ItemInfoEditorViewModel. The constructor sets the initial focus target, builds a command that
 * cycles through four tabs, and collapses two grid rows when the brand hides unused fields. The
 * genre and mood buttons each open a modal editor over the selected item, then clear and restore
 * SelectedItem so the form rereads it. Two focus handlers open and close the media type drop-downs
 * once, then refocus them.
 */
namespace DorlaBex.MediaLoader.Presentation
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using DorlaBex.MediaLoader.Contracts;
    using DorlaBex.MediaLoader.ViewModels;

    /// <summary>
    /// Interaction logic for ItemInfoEditorView.xaml
    /// </summary>
    public partial class ItemInfoEditorView : UserControl
    {
        /// <summary>
        /// Set the first time the matching combo box gets keyboard focus, so the drop-down
        /// workaround runs only once per view instance.
        /// </summary>
        private bool isComboBoxLoaded;
        private bool isExtendedComboBoxLoaded;

        private static readonly DependencyProperty InitialFocusedElementProperty =
            DependencyProperty.Register(
                "InitialFocusedElement", typeof(FrameworkElement), typeof(ItemInfoEditorView));

        public FrameworkElement InitialFocusedElement
        {
            get { return (FrameworkElement)GetValue(InitialFocusedElementProperty); }
            private set { SetValue(InitialFocusedElementProperty, value); }
        }

        public ICommand JumpToNextTabCommand { get; private set; }

        public ItemInfoEditorView()
        {
            InitializeComponent();
            // The setter is private and this is its only assignment, so InitialFocusedElement
            // always names the tracks list.
            InitialFocusedElement = SelectedTracksListBox;
            JumpToNextTabCommand = new RelayCommand(JumpToNextTabOperation);
            // A zero height hides the rows but keeps the grid's row indexes unchanged, so the
            // other rows stay in place.
            if (!ShowUnusedFields)
            {
                rowToHide1.Height = new GridLength(0);
                rowToHide2.Height = new GridLength(0);
            }
        }

        private void GenresEditButton_Click(object sender, RoutedEventArgs e)
        {
            ItemInfoEditorViewModel viewModel = this.DataContext as ItemInfoEditorViewModel;
            IMediaItem mediaItem = viewModel.SelectedItem;
            IGenreManager genreManager = viewModel.MediaItemEditor.GenreManager;

            // The dialog and its view model are both disposed when the using blocks end, which
            // happens only after ShowDialog has returned.
            using (GenreEditorView genreEditorView = new GenreEditorView())
            {
                using (GenresEditorViewModel genresEditorViewModel =
                    new GenresEditorViewModel(mediaItem, genreManager))
                {
                    genreEditorView.DataContext = genresEditorViewModel;
                    genreEditorView.ShowDialog();

                    // Lazy updating of textbox above
                    IMediaItem selectedItem = viewModel.SelectedItem;
                    // Going through null gives the property two real changes, so anything bound to
                    // it reloads even though the item reference is the same.
                    viewModel.SelectedItem = null;
                    viewModel.SelectedItem = selectedItem;
                }
            }
        }
        
        private void MoodsEditButton_Click(object sender, RoutedEventArgs e)
        {
            ItemInfoEditorViewModel viewModel = this.DataContext as ItemInfoEditorViewModel;
            IMediaItem mediaItem = viewModel.SelectedItem;
            IMoodManager moodManager = viewModel.MediaItemEditor.MoodManager;

            using (MoodEditorView moodEditorView = new MoodEditorView())
            {
                using (MoodsEditorViewModel moodsEditorViewModel =
                    new MoodsEditorViewModel(mediaItem, moodManager))
                {
                    moodEditorView.DataContext = moodsEditorViewModel;
                    moodEditorView.ShowDialog();

                    // Lazy updating of textbox above
                    IMediaItem selectedItem = viewModel.SelectedItem;
                    // This is the same refresh as in the genres handler. It must follow
                    // ShowDialog, which blocks until the mood editor closes.
                    viewModel.SelectedItem = null;
                    viewModel.SelectedItem = selectedItem;
                }
            }
        }

        private void MediaTypeComboBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // HACK around an apparent WPF bug that leaves ComboBoxes in disabled state
            // on some machines.
            if (!isComboBoxLoaded && !MediaTypeComboBox.IsDropDownOpen)
            {
                // The flag is set before Focus is called below, because that call raises
                // GotKeyboardFocus again and would otherwise repeat the workaround.
                isComboBoxLoaded = true;
                MediaTypeComboBox.IsDropDownOpen = true;
                MediaTypeComboBox.IsDropDownOpen = false;
                // Invoke at Loaded priority blocks until the action runs, so queued work of higher
                // priority, such as data binding and rendering, finishes first. Focus is therefore
                // restored after the drop-down has closed.
                Dispatcher.Invoke(
                    DispatcherPriority.Loaded,
                    new Action(() =>
                                   {
                                       MediaTypeComboBox.Focusable = true;
                                       MediaTypeComboBox.Focus();
                                   }));
            }
        }

        private void ExtendedTabMediaTypeComboBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // HACK around an apparent WPF bug that leaves ComboBoxes in disabled state
            // on some machines.
            if (!isExtendedComboBoxLoaded && !ExtendedTabMediaTypeComboBox.IsDropDownOpen)
            {
                // Same one-time sequence as for MediaTypeComboBox, with its own flag so each combo
                // box is handled separately.
                isExtendedComboBoxLoaded = true;
                ExtendedTabMediaTypeComboBox.IsDropDownOpen = true;
                ExtendedTabMediaTypeComboBox.IsDropDownOpen = false;
                Dispatcher.Invoke(
                    DispatcherPriority.Loaded,
                    new Action(() =>
                                   {
                                       ExtendedTabMediaTypeComboBox.Focusable = true;
                                       ExtendedTabMediaTypeComboBox.Focus();
                                   }));
            }
        }

        private void JumpToNextTabOperation()
        {
            // The tabs cycle Basic, Extended, Comments, Lyrics. When Lyrics or no tab is selected,
            // the else branch goes back to Basic.
            if (this.BasicInfoTabItem.IsSelected)
            {
                ExtendedInfoTabItem.IsSelected = true;
            }
            else if (this.ExtendedInfoTabItem.IsSelected)
            {
                CommentsTabItem.IsSelected = true;
            }
            else if (this.CommentsTabItem.IsSelected)
            {
                LyricsTabItem.IsSelected = true;
            }
            else
            {
                this.BasicInfoTabItem.IsSelected = true;
            }
        }

        public bool ShowUnusedFields
        {
            // This is read from the current brand on each access, but the constructor checks it
            // only once, so later changes do not bring the hidden rows back.
            get { return ApplicationBrand.Current.ShowUnusedFields; }
        }
    }
}
