using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using DorlaBex.MediaLoader.Contracts;
using GalaSoft.MvvmLight.Messaging;
using System.Globalization;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// View model for the media location and categories state of the quick start wizard.
    /// </summary>
    public sealed class QuickStartWizardFileUploadStateViewModel : ViewModelBase, IDragSource, IDropTarget
    {
        /// <summary>
        /// Format string for MediaItemCountMessage. The literal 5 here is separate from
        /// MinimumMediaItemCount, so changing one does not change the other.
        /// </summary>
        private const string ITEM_COUNT_MESSAGE = "Imported {0} of at least 5 items";

        private IQueuePlaylist _queue;
        private IMediaItemLibrary _mediaItemLibrary;

        private QueueSelectionManager _queueSelectionManager;

        private ITagReader _tagReader;
        private IMessenger _messenger;
        private IPlaylistReader _playlistReader;

        /// <summary>
        /// Backing field for MediaItemCount. Only the setter raises change notifications for both
        /// the count and the message.
        /// </summary>
        private int _mediaItemCount;

        /// <summary>
        /// Command for adding music files.
        /// </summary>
        public ICommand AddFilesCommand { get; private set; }

        /// <summary>
        /// Defines the minimum number of media items required before leaving this state. 
        /// </summary>
        public static int MinimumMediaItemCount => 5;

        /// <summary>
        /// Defines the message about the number of items being uploaded.
        /// </summary>
        public string MediaItemCountMessage =>
            string.Format(CultureInfo.CurrentCulture, ITEM_COUNT_MESSAGE, _mediaItemCount);

        /// <summary>
        /// Defines the total number of media items that exist.
        /// </summary>
        public int MediaItemCount
        {
            get => _mediaItemCount;
            // Raises MediaItemCountMessage as well, because that property is derived from this
            // count and has no notification of its own.
            set
            {
                _mediaItemCount = value;
                RaisePropertyChanged(nameof(MediaItemCount));
                RaisePropertyChanged(nameof(MediaItemCountMessage));
            }
        }

        #region Ctor

        public QuickStartWizardFileUploadStateViewModel()
        {

            // Design mode shows a count below the minimum and resolves no services. The queue
            // handler is therefore never attached in the designer.
            if (IsInDesignMode)
            {
                MediaItemCount = 3;
                return;
            }

            // Services come from the shared container. The queue must resolve before the Changed
            // subscription below, or the subscription throws on null.
            _playlistReader = ViewModelContainer.Resolve<IPlaylistReader>();
            _queue = ViewModelContainer.Resolve<IQueuePlaylist>();
            _tagReader = ViewModelContainer.Resolve<ITagReader>();
            _queueSelectionManager = ViewModelContainer.Resolve<QueueSelectionManager>();

            _messenger = ViewModelContainer.Resolve<IMessenger>();
            _mediaItemLibrary = ViewModelContainer.Resolve<IMediaItemLibrary>();

            AddFilesCommand = new RelayCommand(DoAddFilesCommand);

            // Media Item Count changes with the Queue Ordered Media Items
            _queue.Changed += _queue_Changed;
        }

        #endregion

        #region Events

        /// <summary>
        /// A Queue change event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void _queue_Changed(object sender, OrderedListChangedEventArgs e)
        {
            // Null event args are treated as an emptied queue, and the count drops to zero without
            // checking the library.
            if ( e != null )
            {
                // Only AddedOrMoved events recount. Other actions leave the displayed count
                // unchanged.
                if ( e.Action == OrderedListChangedAction.AddedOrMoved )
                {
                    // Refresh the media library count, this avoids double processing of the FileTransferQueueComplete event
                    // due to - add -> move -> remove
                    MediaItemCount = _mediaItemLibrary.RetrieveAll().Count();
                    // Once five or more items exist the wizard moves on. The handler is detached
                    // first, so this transition fires at most once.
                    if ( MediaItemCount >= MinimumMediaItemCount )
                    {
                        SignalStateTransition();
                    }
                }
            }
            else
            {
                // If nothing in the queue then no items are in the library
                MediaItemCount = 0;
            }
        }

        #endregion

        #region Methods - Commands

        /// <summary>
        /// Prompt for file(s) to add to the queue. Triggered from the Add Files button in the StationQueueView.
        /// </summary>
        private void DoAddFilesCommand()
        {
            // Setup the dialog's filter file options for supported audio files.
            var addFilesDialog = new OpenFileDialog
            {
                Filter = FileFilter.BuildAudioFileFilter(_tagReader),
                FilterIndex = 0,
                Multiselect = true
            };

            //Run the dialog
            if (addFilesDialog.ShowDialog().GetValueOrDefault(false))
            {
                //Add the selections to the queue
                IEnumerable<MediaLocationInfo> fileList = addFilesDialog.FileNames.Select(x => new MediaLocationInfo(x)).ToList();
                // Null when no files were chosen. In practice the dialog only returns true with at
                // least one selection.
                var firstRawFile = fileList.Select(x => x.RawMediaLocation).FirstOrDefault();
                // Starts the insert action before the insert, so the selection manager knows which
                // item begins the user's insert.
                _queueSelectionManager.StartUserInsertAction(firstRawFile);
                // New files are always appended after the current bottom item of the queue.
                _queue.Insert(fileList, _queue.BottomItem);
            }
        }

        #endregion

        #region State Event

        /// <summary>
        /// Handlers are detached before the message is sent. This way, further queue changes raised
        /// while the next state reacts cannot send the message a second time.
        /// </summary>
        private void SignalStateTransition()
        {
            DetachHandlers();
            _messenger.Send(new FileUploadStateCompleteMessage());
        }

        private void DetachHandlers()
        {
            _queue.Changed -= _queue_Changed;
        }

        #endregion

        #region Drag - Drop

        /// <summary>
        /// Determines if a dragged object can be accepted.
        /// </summary>
        /// <param name="dragData">Data representing the dragged object.</param>
        /// <returns>True if the object is acceptable, false otherwise.</returns>
        private static bool CanHandleDrop(IDataObject dragData)
        {
            // Accepts both library items and shell file drops. HandleDrop, however, rejects
            // anything that is not a file drop.
            return dragData.GetDataPresent(typeof(IEnumerable<IMediaItemReadOnly>)) || dragData.GetDataPresent(DataFormats.FileDrop);
        }

        /// <summary>
        /// Create data to be used when this object will be dragged.
        /// </summary>
        /// <returns>Dragged data as an DataObject</returns>
        public IDataObject GenerateDragDataObject()
        {
            // The queue items are materialized into a list so the drag data is a snapshot, not a
            // live query.
            var listObjectData = _queue.RetrieveItems().ToList();
            var dataObject = new DataObject(typeof(IEnumerable<IOrderedMediaItem>), listObjectData);
            dataObject.SetData(typeof(IEnumerable<IOrderedMediaItem>), listObjectData);
            return dataObject;
        }

        /// <summary>
        /// Process the data for objects being dropped into this object.
        /// </summary>
        /// <param name="e">Information about the drag and drop action.</param>
        /// <param name="dropInfo">Target information when the drop occurred.</param>
        public void HandleDrop(DragEventArgs e, DropInfo dropInfo)
        {
            if (CanHandleDrop(e.Data))
            {
                // Library item drops pass CanHandleDrop but are rejected below.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    //must check if drop file rights first
                    if (HasFileDropRights())
                    {
                        // This next bit forces the queue to lose keyboard focus so that the keyboard handler can then gain the focus.
                        if (e.Source is UIElement source)
                        {
                            source.Focus();
                        }

                        // Extract playlist(s), directory(s) and file(s).  Playlist first then directory then file.
                        var extractor = new FileDropExtractor(_playlistReader, e.Data);
                        // Each extractor property is null when its category is empty, so these
                        // checks skip empty groups. Playlists go in first, then directories, then
                        // files, each appended at the current bottom.
                        if (extractor.Playlists != null)
                        {
                            _queueSelectionManager.StartUserInsertAction();
                            _queue.InsertPlaylists(extractor.Playlists, _queue.BottomItem);
                        }

                        if (extractor.Directories != null)
                        {
                            _queueSelectionManager.StartUserInsertAction();
                            // The true argument is passed with directories. Its meaning is defined
                            // by IQueuePlaylist.Insert.
                            _queue.Insert(extractor.Directories, true, _queue.BottomItem);
                        }

                        if (extractor.Files != null)
                        {
                            var fileList = extractor.Files.ToList();
                            var firstRawFile = fileList.Select(x => x.RawMediaLocation).FirstOrDefault();
                            _queueSelectionManager.StartUserInsertAction(firstRawFile);
                            _queue.Insert(fileList, _queue.BottomItem);
                        }
                    }
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Decides what the drop effect will be based on the dragged object's characteristics.
        /// </summary>
        /// <param name="e">Information about the drag and drop action.</param>
        public void HandleDragEffects(DragEventArgs e)
        {
            // Move is reported for any acceptable data, including data HandleDrop will later
            // reject.
            e.Effects = CanHandleDrop(e.Data) ? DragDropEffects.Move : DragDropEffects.None;

            e.Handled = true;
        }

        /// <summary>
        /// Checks if the user has permission to drop files into the queue
        /// </summary>
        /// <returns>True if the user has adequate permissions, false otherwise.</returns>
        public bool HasFileDropRights()
        {
            var stationResourcePermissions = ViewModelContainer.Resolve<IStation>().Permissions;

            // Only the Write flag is checked. Other permission flags do not grant drops.
            if (stationResourcePermissions.HasFlag(ResourcePermissions.Write))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
