/*
 * Runs an item-information editing session that starts when an ItemInfoEditMessage arrives through
 * the resolved Messenger. HandleMessage marks the view visible, asks IMediaItemLibrary.Edit for an
 * editor over the message's item ids, copies the editor's items and media types into fresh
 * observable collections and selects the first item. Previous and Next step through MediaItems
 * with wrap-around, and Save calls the editor's Save. Save, Cancel and Cleanup all end in
 * CancelOperationCleanup, which drops the editor and the collections. Only one session can be open
 * at a time: a message that arrives while IsVisible is true throws.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class ItemInfoEditorViewModel : ViewModelBase
    {
        #region Private fields

        /// <summary>
        /// Assigned only outside design mode, so it stays null in design mode.
        /// </summary>
        private readonly Messenger _messenger;
        private IMediaItemEditor _mediaItemEditor;
        private IMediaItem _selectedItem;
        private bool _isVisible;
        private ObservableCollection<IMediaItem> _mediaItems;
        private ObservableCollection<IMediaType> _mediaTypes;
        private ObservableCollection<int?> _years;

        #endregion


        public ItemInfoEditorViewModel()
        {
            MediaItems = new ObservableCollection<IMediaItem>();
            MediaTypes = new ObservableCollection<IMediaType>();
            Years = new ObservableCollection<int?>();

            // Years holds a leading null followed by every year from 1920 through the current UTC
            // year; for a current year Y that is Y - 1918 entries.
            Years.Add(null);
            for (int i = 1920; i <= System.DateTime.UtcNow.Year; i++)
            {
                Years.Add(i);
            }

            // In design mode generated sample items fill the list and the first is selected; no
            // messenger is registered and the commands stay null.
            if (IsInDesignMode)
            {
                IEnumerable<IMediaItem> fakeIMediaItems = DesignTimeItemsGenerator.GenerateMediaItems();
                MediaItems = new ObservableCollection<IMediaItem>(fakeIMediaItems);
                SelectedItem = fakeIMediaItems.FirstOrDefault();
            }
            else
            {
                _messenger = ViewModelContainer.Resolve<Messenger>();
                // HandleMessage is the only path that starts a session, and this registration
                // lasts until Cleanup unregisters it.
                _messenger.Register<ItemInfoEditMessage>(this, HandleMessage);

                CancelCommand = new RelayCommand(CancelCommandOperation);
                // CanSave is true only while an editor exists, so Save becomes unavailable once
                // cleanup has cleared the editor.
                SaveCommand = new RelayCommand(SaveCommandOperation, CanSave);
                PreviousItemCommand = new RelayCommand(DoPreviousItemCommand, CanPreviousItemCommand);
                NextItemCommand = new RelayCommand(DoNextItemCommand, CanNextItemCommand);
            }
        }

        #region Public dependency properties

        public ICommand SaveCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand PreviousItemCommand { get; private set; }

        public ICommand NextItemCommand { get; private set; }

        public IMediaItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        public IMediaItemEditor MediaItemEditor
        {
            get { return _mediaItemEditor; }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged("IsVisible");
                }
            }
        }

        public ObservableCollection<IMediaItem> MediaItems
        {
            get { return _mediaItems; }
            private set
            {
                // Assigning the same reference raises no notification, while assigning null, as
                // CancelOperationCleanup does, does raise one.
                if (ReferenceEquals(value, _mediaItems) == false)
                {
                    _mediaItems = value;
                    RaisePropertyChanged("MediaItems");
                }
            }
        }

        public ObservableCollection<IMediaType> MediaTypes
        {
            get { return _mediaTypes; }
            private set
            {
                if (ReferenceEquals(value, _mediaTypes) == false)
                {
                    _mediaTypes = value;
                    RaisePropertyChanged("MediaTypes");
                }
            }
        }

        public ObservableCollection<int?> Years
        {
            get { return _years; }
            private set
            {
                if (ReferenceEquals(value, _years) == false)
                {
                    _years = value;
                    RaisePropertyChanged("Years");
                }
            }
        }

        #endregion

        #region Event handlers

        private bool CanSave()
        {
            return _mediaItemEditor != null;
        }

        /// <summary>
        /// Save must run before cleanup, because cleanup clears the editor; IsVisible is cleared so
        /// the next message can open a new session.
        /// </summary>
        private void SaveCommandOperation()
        {
            if (_mediaItemEditor != null)
            {
                _mediaItemEditor.Save();
            }
            IsVisible = false;
            CancelOperationCleanup();
        }

        private void CancelCommandOperation()
        {
            CancelOperationCleanup();
            IsVisible = false;
        }

        /// <summary>
        /// Stepping needs at least two items, and a null list disables the command as well.
        /// </summary>
        private bool CanPreviousItemCommand()
        {
            bool b = false;
            if (_mediaItems != null && _mediaItems.Count > 1)
            {
                b = true;
            }
            return b;
        }

        private void DoPreviousItemCommand()
        {
            // Wraps around: from index 0 it goes to the last item. If SelectedItem is not in the
            // list, IndexOf gives -1, so the last item is selected.
            int i = _mediaItems.IndexOf(SelectedItem);
            if (i <= 0)
            {
                i = _mediaItems.Count - 1;
            }
            else
            {
                i--;
            }
            SelectedItem = _mediaItems[i];
        }

        private bool CanNextItemCommand()
        {
            bool b = false;
            if (_mediaItems != null && _mediaItems.Count > 1)
            {
                b = true;
            }
            return b;
        }

        private void DoNextItemCommand()
        {
            // If SelectedItem is not in the list, IndexOf gives -1 and the increment selects index
            // 0. At the last index the selection wraps to 0; with 3 items, index 2 goes to 0 and
            // index 0 goes to 1.
            int i = _mediaItems.IndexOf(SelectedItem);
            if (i == _mediaItems.Count - 1)
            {
                i = 0;
            }
            else
            {
                i++;
            }
            SelectedItem = _mediaItems[i];
        }

        #endregion

        #region Private methods

        private void InitializeMediaItemEditor(IEnumerable<System.Guid> mediaItemIds)
        {
            var mediaItemLibrary = ViewModelContainer.Resolve<IMediaItemLibrary>();

            //Dispose of any existing editor sessions.
            CancelOperationCleanup();

            // The editor supplies both lists, and MediaItems.First throws if the editor holds no
            // items.
            _mediaItemEditor = mediaItemLibrary.Edit(mediaItemIds);
            MediaItems = new ObservableCollection<IMediaItem>(_mediaItemEditor.MediaItems);
            MediaTypes = new ObservableCollection<IMediaType>(_mediaItemEditor.MediaTypeManager.MediaTypes);
            SelectedItem = MediaItems.First();
        }

        private void HandleMessage(ItemInfoEditMessage message)
        {
            if (IsVisible)
            {
                // A second edit request while the view is open is rejected rather than replacing
                // the active session.
                throw new System.InvalidOperationException("Item Information Editor view already active. New session unable to start.");
            }
            IsVisible = true;
            InitializeMediaItemEditor(message.MediaItemIdCollection);
        }

        /// <summary>
        /// Does common cleanup operations for both the Cancel and Save command operations.
        /// </summary>
        private void CancelOperationCleanup()
        {
            // Each setter raises a change notification, so bound views see the selection and lists
            // become empty.
            SelectedItem = null;
            MediaItems = null;
            MediaTypes = null;
            _mediaItemEditor = null;
        }

        #endregion

        #region Overrides of Cleanup

        /// <summary>
        /// Unregistering first stops further messages from reaching this instance before the
        /// session state is cleared.
        /// </summary>
        public override void Cleanup()
        {
            _messenger.Unregister<ItemInfoEditMessage>(this, HandleMessage);
            CancelOperationCleanup();
            base.Cleanup();
        }

        #endregion
    }
}
