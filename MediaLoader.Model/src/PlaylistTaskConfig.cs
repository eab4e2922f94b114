/*
 * Configuration for a playlist task, serialized by data contract, whose Summary is rebuilt on
 * every read from the chosen action, PlaylistName and Detail. New instances default to the
 * ClearPlaylist action.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    [DataContract]
    public class PlaylistTaskConfig : TaskConfig, DorlaBex.MediaLoader.Contracts.ITaskConfig
    {
        [DataMember]
        public override string Summary
        {
            // Summary has no setter; each get calls Summarize, so it always reflects the current
            // property values.
            get { return Summarize(); }
        }

        [DataMember]
        public Guid MediaTypeId { get; set; }

        [DataMember]
        public Guid PlaylistId { get; set; }

        [DataMember]
        public string PlaylistName { get; set; }

        [DataMember]
        public Guid AddedPlaylistId { get; set; }

        [DataMember]
        public Guid AddedQueueId { get; set; }

        [DataMember]
        public PlaylistTaskActionType PlaylistTaskAction { get; set; }

        [DataMember]
        public String Detail { get; set; }

        /// <summary>
        /// Picks a format string for the action, then fills {0} with PlaylistName and {1} with
        /// Detail; formats without {1} ignore Detail. For example, AddToBottomOfQueue with
        /// PlaylistName "Jazz" gives "Add Playlist 'Jazz' to bottom of Queue". An action not listed
        /// leaves the format empty, so the summary is an empty string.
        /// </summary>
        private String Summarize()
        {
            String summary = String.Empty;

            switch (PlaylistTaskAction)
            {
                case PlaylistTaskActionType.ClearPlaylist:
                    summary = "Clear Playlist '{0}'";
                    break;

                case PlaylistTaskActionType.Shuffle:
                    summary = "Shuffle Playlist '{0}'";
                    break;

                case PlaylistTaskActionType.AddToTopOfQueue:
                    summary = "Add Playlist '{0}' to top of Queue";
                    break;

                case PlaylistTaskActionType.AddToBottomOfQueue:
                    summary = "Add Playlist '{0}' to bottom of Queue";
                    break;

                case PlaylistTaskActionType.AddToTopOfPlaylist:
                    // Here Detail supplies the filter name shown in the second quotes.
                    summary = "Add Playlist '{0}' to '{1}' filter";
                    break;

                case PlaylistTaskActionType.InsertPlaylistInPlaylistTop:
                    summary = "Add Playlist '{0}' to top of Playlist '{1}'";
                    break;

                case PlaylistTaskActionType.InsertPlaylistInPlaylistBottom:
                    summary = "Add Playlist '{0}' to bottom of Playlist '{1}'";
                    break;
            }

            // Uses the current culture, so any culture-dependent formatting follows the running
            // thread's settings.
            return String.Format(System.Globalization.CultureInfo.CurrentCulture,
                    summary, PlaylistName, Detail);
        }

        public PlaylistTaskConfig()
        {
            PlaylistTaskAction = PlaylistTaskActionType.ClearPlaylist;
        }
    }
}
