/*
 * Draws a five-stage progress breadcrumb for the quick start wizard: upload, waiting after upload,
 * start station, waiting after start station, and listen. Setting CurrentBreadcrumbState, in code
 * or through a binding, runs the static change callback, which builds a TransitionManager around
 * the control and asks it to repaint. Each repaint rewrites the fill, text colour and waiting-grid
 * visibility of every named element, so the look depends only on the new state and never on the
 * one before it. The named elements come from the XAML, so InitializeComponent must have run
 * before any state is applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;
using DorlaBex.MediaLoader.Contracts;
using DorlaBex.MediaLoader.ViewModels;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Interaction logic for QuickStartWizardProgressBreadcrumbView.xaml
    /// </summary>
    public partial class QuickStartWizardProgressBreadcrumbView : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="CurrentBreadcrumbState"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CurrentBreadcrumbStateProperty =
            DependencyProperty.Register("CurrentBreadcrumbState", typeof(StateDescription), typeof(QuickStartWizardProgressBreadcrumbView), new PropertyMetadata(default(StateDescription), OnCurrentBreadcrumbStatePropertyChanged));

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickStartWizardProgressBreadcrumbView"/> class.
        /// </summary>
        public QuickStartWizardProgressBreadcrumbView()
        {
            // Creates the named rectangles, text blocks and waiting grids that TransitionManager
            // later restyles.
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the state of the current progress breadcrumb.
        /// This is also a dependency property so it can be used in any bindings.
        /// </summary>
        /// <value>The state of the current progress breadcrumb.</value>
        public StateDescription CurrentBreadcrumbState
        {
            // The cast is safe while values arrive through the typed setter; the stored default is
            // default(StateDescription).
            get { return (StateDescription)GetValue(CurrentBreadcrumbStateProperty); }
            // WPF runs the change callback only when the effective value differs, so assigning the
            // current value again, including the default at start-up, repaints nothing and the
            // XAML's initial styling stays until a different state arrives.
            set { SetValue(CurrentBreadcrumbStateProperty, value); }
        }

        /// <summary>
        /// Called when current breadcrumb state property changed.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        [SuppressMessage("Microsoft.Performance",
            "CA1800:DoNotCastUnnecessarily",
            Justification = "It's a conversion so I'd think it's OK.")]
        private static void OnCurrentBreadcrumbStatePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // A new, short-lived manager is built on every change; it keeps no state, so nothing
            // carries over between transitions.
            var manager = new TransitionManager(source);

            // Each named state is passed straight through, and any other numeric value cast to the
            // enum matches no case, leaving the breadcrumb as it was.
            switch ((StateDescription)e.NewValue)
            {
                case StateDescription.State1:
                    manager.DoStateTransition(StateDescription.State1);
                    break;
                case StateDescription.State2:
                    manager.DoStateTransition(StateDescription.State2);
                    break;
                case StateDescription.State3:
                    manager.DoStateTransition(StateDescription.State3);
                    break;
                case StateDescription.State4:
                    manager.DoStateTransition(StateDescription.State4);
                    break;
                case StateDescription.State5:
                    manager.DoStateTransition(StateDescription.State5);
                    break;
            }
        }

        #endregion

        #region Nested type: TransitionManager

        /// <summary>
        /// Handles animation state transition.
        /// </summary>
        private sealed class TransitionManager
        {
            #region Private fields

            /// <summary>
            /// The control whose elements are restyled; it is set once in the constructor and read
            /// on every transition.
            /// </summary>
            private QuickStartWizardProgressBreadcrumbView _parent; 

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="TransitionManager"/> class.
            /// </summary>
            /// <param name="parent">The parent.</param>
            public TransitionManager(DependencyObject parent)
            {
                // The "as" cast yields null when the source is not this view type.
                _parent = parent as QuickStartWizardProgressBreadcrumbView;
            }

            #endregion

            /// <summary>
            /// Does the state transition.
            /// </summary>
            public void DoStateTransition(StateDescription state)
            {
                // FindResource searches the application's resources and throws if the key is
                // missing, so that brush must be defined for any transition to run.
                var selectedColor = (Brush)Application.Current.FindResource("SelectedControlColorBrush");
                // The segment for the active stage gets the theme brush with white text, and every
                // other segment gets a white fill with black text, so the text stays readable
                // against either background.
                var unselectedColor = Brushes.White;
                var selectedWhiteText = Brushes.White;
                var unselectedBlackText = Brushes.Black;

                // Stage 1: upload is selected.
                if (state == StateDescription.State1)
                {
                    // In every stage block, all four waiting elements, three main rectangles and
                    // five text blocks are assigned, so a stage fully overwrites whatever an
                    // earlier one set.
                    _parent.UploadWaitingGrid.Visibility = Visibility.Hidden;
                    _parent.UploadWaitingRectangle.Fill = unselectedColor;
                    _parent.StartStationWaitingGrid.Visibility = Visibility.Hidden;
                    _parent.StartStationWaitingRectangle.Fill = unselectedColor;

                    _parent.UploadRectangle.Fill = selectedColor;
                    _parent.StartStationRectangle.Fill = unselectedColor;
                    _parent.ListenRectangle.Fill = unselectedColor;

                    // Only the text block of the active segment turns white; the other four are
                    // reset to black.
                    _parent.UploadTextBlock.Foreground = selectedWhiteText;
                    _parent.UploadWaitTextBlock.Foreground = unselectedBlackText;
                    _parent.StartStationTextBlock.Foreground = unselectedBlackText;
                    _parent.StartStationWaitTextBlock.Foreground = unselectedBlackText;
                    _parent.ListenTextBlock.Foreground = unselectedBlackText;
                }
                // Stage 2: upload is complete and is now waiting.
                if (state == StateDescription.State2)
                {
                    // The waiting grid is shown only in this stage and in State4's counterpart;
                    // for example, moving from State2 to State3 hides this grid again and resets
                    // its rectangle to white.
                    _parent.UploadWaitingGrid.Visibility = Visibility.Visible;
                    _parent.UploadWaitingRectangle.Fill = selectedColor;
                    _parent.StartStationWaitingGrid.Visibility = Visibility.Hidden;
                    _parent.StartStationWaitingRectangle.Fill = unselectedColor;

                    // While upload is waiting, the main upload rectangle loses its highlight,
                    // which moves to the waiting rectangle above.
                    _parent.UploadRectangle.Fill = unselectedColor;
                    _parent.StartStationRectangle.Fill = unselectedColor;
                    _parent.ListenRectangle.Fill = unselectedColor;

                    _parent.UploadTextBlock.Foreground = unselectedBlackText;
                    // The upload wait label is the only white text in this stage, matching the
                    // highlighted waiting rectangle.
                    _parent.UploadWaitTextBlock.Foreground = selectedWhiteText;
                    _parent.StartStationTextBlock.Foreground = unselectedBlackText;
                    _parent.StartStationWaitTextBlock.Foreground = unselectedBlackText;
                    _parent.ListenTextBlock.Foreground = unselectedBlackText;
                }
                // Stage 3: start station is selected.
                if (state == StateDescription.State3)
                {
                    // Both waiting grids are hidden here, so no leftover from State2 or State4
                    // stays visible.
                    _parent.UploadWaitingGrid.Visibility = Visibility.Hidden;
                    _parent.UploadWaitingRectangle.Fill = unselectedColor;
                    _parent.StartStationWaitingGrid.Visibility = Visibility.Hidden;
                    _parent.StartStationWaitingRectangle.Fill = unselectedColor;

                    _parent.UploadRectangle.Fill = unselectedColor;
                    // Only the start station rectangle is highlighted in this stage.
                    _parent.StartStationRectangle.Fill = selectedColor;
                    _parent.ListenRectangle.Fill = unselectedColor;

                    _parent.UploadTextBlock.Foreground = unselectedBlackText;
                    _parent.UploadWaitTextBlock.Foreground = unselectedBlackText;
                    _parent.StartStationTextBlock.Foreground = selectedWhiteText;
                    _parent.StartStationWaitTextBlock.Foreground = unselectedBlackText;
                    _parent.ListenTextBlock.Foreground = unselectedBlackText;
                }
                // Stage 4: start station is complete and is now waiting.
                if (state == StateDescription.State4)
                {
                    _parent.UploadWaitingGrid.Visibility = Visibility.Hidden;
                    _parent.UploadWaitingRectangle.Fill = unselectedColor;
                    // This mirrors State2 for the second step: the start-station waiting grid is
                    // shown and its rectangle takes the theme brush.
                    _parent.StartStationWaitingGrid.Visibility = Visibility.Visible;
                    _parent.StartStationWaitingRectangle.Fill = selectedColor;

                    _parent.UploadRectangle.Fill = unselectedColor;
                    // All three main rectangles are white here, so only the waiting segment stands
                    // out.
                    _parent.StartStationRectangle.Fill = unselectedColor;
                    _parent.ListenRectangle.Fill = unselectedColor;

                    _parent.UploadTextBlock.Foreground = unselectedBlackText;
                    _parent.UploadWaitTextBlock.Foreground = unselectedBlackText;
                    _parent.StartStationTextBlock.Foreground = unselectedBlackText;
                    // The start-station wait label turns white to match its highlighted rectangle,
                    // and all other labels are black.
                    _parent.StartStationWaitTextBlock.Foreground = selectedWhiteText;
                    _parent.ListenTextBlock.Foreground = unselectedBlackText;
                }
                // Stage 5: listen is selected.
                if (state == StateDescription.State5)
                {
                    // In the final stage both waiting grids are hidden, as in State1 and State3.
                    _parent.UploadWaitingGrid.Visibility = Visibility.Hidden;
                    _parent.UploadWaitingRectangle.Fill = unselectedColor;
                    _parent.StartStationWaitingGrid.Visibility = Visibility.Hidden;
                    _parent.StartStationWaitingRectangle.Fill = unselectedColor;
                    
                    _parent.UploadRectangle.Fill = unselectedColor;
                    _parent.StartStationRectangle.Fill = unselectedColor;
                    // The listen rectangle takes the theme brush and the other two main rectangles
                    // are reset to white.
                    _parent.ListenRectangle.Fill = selectedColor;

                    _parent.UploadTextBlock.Foreground = unselectedBlackText;
                    _parent.UploadWaitTextBlock.Foreground = unselectedBlackText;
                    _parent.StartStationTextBlock.Foreground = unselectedBlackText;
                    _parent.StartStationWaitTextBlock.Foreground = unselectedBlackText;
                    // Listen becomes the only white label, which completes the move of the
                    // highlight to the last segment.
                    _parent.ListenTextBlock.Foreground = selectedWhiteText;
                }
            }
        }

        #endregion
    }
}
