using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.Callezo.DataStructureExtensions;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Contains arguments about which media type is currently selected.
    /// </summary>
    public sealed class MediaTypeSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Current media type selection.
        /// </summary>
        public MediaTypeViewModel NewSelectedMediaType { get; private set; }

        /// <summary>
        /// Previous media type selection.
        /// </summary>
        public MediaTypeViewModel OldSelectedMediaType { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MediaTypeSelectionChangedEventArgs(MediaTypeViewModel newSelectedMediaType, MediaTypeViewModel oldSelectedMediaType)
        {
            this.NewSelectedMediaType = newSelectedMediaType;
            this.OldSelectedMediaType = oldSelectedMediaType;
        }
    }

    /// <summary>
    /// Allows for the selection of media types.
    /// </summary>
    public sealed class MediaTypeItemViewModel
    {
        /// <summary>
        /// Notification mechanism of selected media type change.
        /// </summary>
        public event EventHandler<MediaTypeSelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Currently selected media type.
        /// </summary>
        private MediaTypeViewModel selectedMediaType;
        
        /// <summary>
        /// Collection of available media types to choose from.
        /// </summary>
        private BufferedObservableCollection<MediaTypeViewModel> availableMediaTypes;

        /// <summary>
        /// Currently selected media type.
        /// </summary>
        public MediaTypeViewModel SelectedMediaType
        {
            get { return this.selectedMediaType; }
            set
            {
                // Null assignments are ignored, so once set, the selection can never be cleared
                // through this property.
                if (value != null)
                {
                    var old = this.selectedMediaType;
                    this.selectedMediaType = value;
                    // The event fires on every non-null assignment, even when the same item is set
                    // again.
                    OnSelectionChanged(new MediaTypeSelectionChangedEventArgs(value, old));
                }
            }
        }

        /// <summary>
        /// Collection of available media types to choose from.
        /// </summary>
        public BufferedObservableCollection<MediaTypeViewModel> AvailableMediaTypes
        {
            get { return this.availableMediaTypes; }
        }

        /// <summary>
        /// The list is copied, so later changes to the source sequence are not reflected.
        /// </summary>
        public MediaTypeItemViewModel(MediaTypeViewModel selectedMediaType, IEnumerable<MediaTypeViewModel> availableMediaTypes)
        {
            this.availableMediaTypes = new BufferedObservableCollection<MediaTypeViewModel>(availableMediaTypes.ToList());

            if (selectedMediaType != null)
            {
                // The selection is matched by MediaTypeId so it refers to the instance held in
                // this list; First throws if no available type has that id. No SelectionChanged is
                // raised here.
                this.selectedMediaType = this.availableMediaTypes.First(x => x.MediaTypeId == selectedMediaType.MediaTypeId);
            }
        }
        
        /// <summary>
        /// Selected media type change notification mechanism.
        /// </summary>
        /// <param name="e"><see cref="MediaTypeSelectionChangedEventArgs"/></param>
        private void OnSelectionChanged(MediaTypeSelectionChangedEventArgs e)
        {
            // Copying the delegate first keeps a handler removed on another thread from leaving a
            // null between the check and the call.
            var temp = this.SelectionChanged;

            if (temp != null)
            {
                temp(this, e);
            }
        }
    }
}
