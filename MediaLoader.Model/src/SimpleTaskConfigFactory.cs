/*
 * Builds a TaskConfig for a requested concrete type by comparing it against six known config
 * classes in turn. Only the switch-playblock and playlist types use the other arguments, copying
 * ids and names from the given clockwheel or playlist; the rest are created empty and ignore them.
 * The comparison is exact, so any other type, including a subclass of a known one, throws
 * ArgumentException.
 */
using System;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
    /// <summary>
    /// SimpleTaskConfigFactory class
    /// </summary>
    public static class SimpleTaskConfigFactory
    {
        /// <summary>
        /// Creates a task config object given the type and parameters.
        /// </summary>
        /// <param name="taskConfigType">Type of task config to create</param>
        /// <param name="selectedClockwheel">selectedClockwheel</param>
        /// <param name="selectedPlaylist">selectedPlaylist</param>
        /// <param name="playlistTaskAction">playlistTaskAction</param>
        /// <returns>ITaskConfig</returns>
        public static TaskConfig CreateTaskConfig(Type taskConfigType, IClockwheel selectedClockwheel, ICategoryReadOnly selectedPlaylist, PlaylistTaskActionType? playlistTaskAction )
        {
            if (taskConfigType == typeof(SwitchPlayblockTaskConfig))
            {
                // Checked first because the initializer below reads the clockwheel's id and name.
                if (selectedClockwheel == null)
                    throw new ArgumentNullException("selectedClockwheel", "Can not be null for Type: SwitchPlayblockTaskConfig");
                
                return new SwitchPlayblockTaskConfig()
                {
                    ClockwheelId = selectedClockwheel.ClockwheelId,
                    ClockwheelName = selectedClockwheel.Name
                };
            }
            if (taskConfigType == typeof(PlaylistTaskConfig))
            {
                if (selectedPlaylist == null)
                    throw new ArgumentNullException("selectedPlaylist", "Can not be null for Type: PlaylistTaskConfig");

                // The nullable action must have a value, since the cast below would otherwise
                // throw InvalidOperationException.
                if (playlistTaskAction == null)
                    throw new ArgumentNullException("playlistTaskAction", "Can not be null for Type: PlaylistTaskConfig");

                // PlaylistId takes the playlist's CategoryId, so the config refers to the playlist
                // through its category id.
                return new PlaylistTaskConfig()
                {
                    PlaylistName = selectedPlaylist.Name,
                    PlaylistId = selectedPlaylist.CategoryId,
                    PlaylistTaskAction = (PlaylistTaskActionType)playlistTaskAction
                };
            }
            if (taskConfigType == typeof(QueueSettingTaskConfig))
            {
                return new QueueSettingTaskConfig();
            }
            if (taskConfigType == typeof(ChangeRequestTaskConfig))
            {
                return new ChangeRequestTaskConfig();
            }
            if (taskConfigType == typeof(AddUrlTaskConfig))
            {
                return new AddUrlTaskConfig();
            }
            if (taskConfigType == typeof(EnqueueUsingLogicConfig))
            {
                return new EnqueueUsingLogicConfig();
            }
            // Also reached when taskConfigType is null, since null matches none of the typeof
            // comparisons.
            throw new ArgumentException("Is not a valid TaskConfig Type", "taskConfigType");
        }
    }
}
