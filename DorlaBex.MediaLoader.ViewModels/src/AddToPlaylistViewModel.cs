/*
 * Drives a dialog that adds a set of media items to one playlist. An AddToPlaylistMessage from the
 * messenger stores the items, picks a default playlist and shows the view through IsVisible.
 * SaveCommand then hands the items to the selected playlist and hides the view, while
 * CancelCommand hides it and drops the items. Playlists starts as the category manager's playlist
 * categories and follows its Changed event, with each edit posted to the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Provider of add to playlist services.
    /// </summary>
    public class AddToPlaylistViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds only categories whose CategoryType is Playlist; after construction it is changed
        /// only by work queued on the dispatcher.
        /// </summary>
        public ObservableCollection<IPlaylistCategory> Playlists { get; private set; }
        public RelayCommand SaveCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }

        bool _isVisible;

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

        IPlaylistCategory _selectedPlaylist;

        public IPlaylistCategory SelectedPlaylist
        {
            get
            {
                return _selectedPlaylist;
            }
            set
            {
                // Compares references, so PropertyChanged fires only when a different instance is
                // assigned, not an equal one.
                if (!ReferenceEquals(_selectedPlaylist, value))
                {
                    _selectedPlaylist = value;
                    RaisePropertyChanged("SelectedPlaylist");
                }
            }
        }

        private IEnumerable<IMediaItemReadOnly> mediaItems;
        /// <summary>
        /// Read by the Changed handler each time the event fires, not when the handler is attached.
        /// </summary>
        private Dispatcher dispatcher;

        public AddToPlaylistViewModel()
        {
            if (IsInDesignMode)
            {
                return;
            }

            ICategoryManager categoryManager = ViewModelContainer.Resolve<ICategoryManager>();
            Playlists = new ObservableCollection<IPlaylistCategory>(categoryManager.Categories.Where(x => x.CategoryType == CategoryType.Playlist).Cast<IPlaylistCategory>());
            categoryManager.Changed += (sender, e) =>
            {
                // The same filtered playlist set is then either added to or removed from
                // Playlists.
                IEnumerable<IPlaylistCategory> playlists = e.ChangedItems.Where(x => x.CategoryType == CategoryType.Playlist).Cast<IPlaylistCategory>();

                if (e.Action == SetChangedAction.Add)
                {
                    dispatcher.BeginInvoke(new Action(() => Playlists.AddRange(playlists)));
                }
                else
                {
                    // Any action other than Add is treated as removal of the changed items.
                    dispatcher.BeginInvoke(new Action(() => Playlists.RemoveRange(playlists)));
                }
            };

            ViewModelContainer.Resolve<GalaSoft.MvvmLight.Messaging.Messenger>().Register<AddToPlaylistMessage>(this, HandleMessage);
            dispatcher = ViewModelContainer.Resolve<Dispatcher>();

            SaveCommand = new GalaSoft.MvvmLight.Command.RelayCommand(AddMediaItemsOperation, CanAddMediaItems);
            CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CancelOperation);
        }

        private bool CanAddMediaItems()
        {
            // Save is enabled only after a message has supplied items and a playlist is selected;
            // once Cancel nulls mediaItems it is disabled again.
            return SelectedPlaylist != null && mediaItems != null;
        }

        private void AddMediaItemsOperation()
        {
            SelectedPlaylist.AsyncAddToBottom(mediaItems);
            IsVisible = false;
        }

        private void CancelOperation()
        {
            IsVisible = false;
            mediaItems = null;
        }

        private void HandleMessage(AddToPlaylistMessage message)
        {
            // Only one session at a time: a message that arrives while the view is shown throws
            // instead of replacing the pending items.
            if (IsVisible)
            {
                throw new System.InvalidOperationException("View already active. New session unable to start.");
            }

            // Keeps the previous selection across sessions and otherwise takes the first playlist;
            // with an empty Playlists it stays null, so Save remains disabled.
            SelectedPlaylist = SelectedPlaylist ?? Playlists.FirstOrDefault();
            mediaItems = message.MediaItems;
            IsVisible = true;
        }
    }
}
