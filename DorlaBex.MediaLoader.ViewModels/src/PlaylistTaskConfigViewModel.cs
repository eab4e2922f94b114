/*
 * Wraps a PlaylistTaskConfig for editing: every setter writes straight into the wrapped config and
 * raises a change notification. Each selection getter looks its item up by id in lists copied at
 * construction. The selection setters store a name beside the id, so the config carries a readable
 * label without those lists. A null selection is ignored, and an id that matches no entry makes
 * its getter return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaBex.MediaLoader.Contracts;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// Edits a playlist task: the playlist it works on, what it does with it, and for the actions
    /// that add to another playlist, the target playlist and the media type.
    /// </summary>
    public sealed class PlaylistTaskConfigViewModel : TaskConfigViewModel
    {
        /// <summary>
        /// Set only through the TaskConfig setter, which casts; a config of another type throws
        /// InvalidCastException there.
        /// </summary>
        private PlaylistTaskConfig playlistTaskConfig;

        public override TaskConfig TaskConfig
        {
            get { return playlistTaskConfig; }
            protected set { playlistTaskConfig = (PlaylistTaskConfig)value; }
        }

        public IEnumerable<IMediaTypeReadOnly> AvailableMediaTypes { get; private set; }

        public IEnumerable<IPlaylistCategory> AvailablePlaylists { get; private set; }

        public IEnumerable<PlaylistTaskActionType> AvailablePlaylistTaskActions
        {
            // Read afresh on each get: every value of the enum, in the order Enum.GetValues
            // returns them.
            get { return Enum.GetValues(typeof(PlaylistTaskActionType)).Cast<PlaylistTaskActionType>(); }
        }

        public PlaylistTaskActionType PlaylistTaskAction
        {
            get { return playlistTaskConfig.PlaylistTaskAction; }
            set
            {
                // Re-setting the current action writes nothing and raises no notification.
                if (playlistTaskConfig.PlaylistTaskAction != value)
                {
                    playlistTaskConfig.PlaylistTaskAction = value;
                    RaisePropertyChanged(nameof(PlaylistTaskAction));
                }
            }
        }

        /// <summary>
        /// The playlist the task works on; setting it stores its id and name.
        /// </summary>
        public IPlaylistCategory SelectedPlaylist
        {
            // With duplicate ids the first match wins; with no match the result is null.
            get { return AvailablePlaylists.FirstOrDefault(x => x.CategoryId == playlistTaskConfig.PlaylistId); }
            set
            {
                // Null is ignored and the config keeps its previous playlist; there is no equality
                // check, so setting the same playlist again still notifies.
                if (value != null)
                {
                    playlistTaskConfig.PlaylistId = value.CategoryId;
                    playlistTaskConfig.PlaylistName = value.Name;
                    RaisePropertyChanged(nameof(SelectedPlaylist));
                }
            }
        }

        /// <summary>
        /// The playlist that the selected playlist is added to; its name is the config's detail.
        /// </summary>
        public IPlaylistCategory SelectedTargetPlaylist
        {
            get { return AvailablePlaylists.FirstOrDefault(x => x.CategoryId == playlistTaskConfig.AddedPlaylistId); }
            set
            {
                if (value != null)
                {
                    playlistTaskConfig.AddedPlaylistId = value.CategoryId;
                    // The target's name is stored as Detail, not in a name field of its own.
                    playlistTaskConfig.Detail = value.Name;
                    RaisePropertyChanged(nameof(SelectedTargetPlaylist));
                }
            }
        }

        public IMediaTypeReadOnly SelectedMediaType
        {
            get { return AvailableMediaTypes.FirstOrDefault(x => x.MediaTypeId == playlistTaskConfig.MediaTypeId); }
            set
            {
                if (value != null)
                {
                    playlistTaskConfig.MediaTypeId = value.MediaTypeId;
                    RaisePropertyChanged(nameof(SelectedMediaType));
                }
            }
        }

        public PlaylistTaskConfigViewModel(PlaylistTaskConfig taskConfig, IEnumerable<IMediaTypeReadOnly> availableMediaTypes,
            IEnumerable<IPlaylistCategory> availablePlaylistCategories)
        {
            TaskConfig = taskConfig;
            // A null argument throws ArgumentNullException in ToList; the copies make the getters
            // search a fixed snapshot.
            AvailableMediaTypes = availableMediaTypes.ToList();
            AvailablePlaylists = availablePlaylistCategories.ToList();
        }
    }
}
