/*
 * Builds the view model for a task configuration, either for a new config of a given type or for
 * an existing config object. The dispatch is by exact runtime type, so subclasses of the three
 * known configs are rejected with `ArgumentException`. The clockwheel, media type and playlist
 * category sequences given at construction are handed unchanged to every view model created.
 */
using System;
using System.Collections.Generic;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class SimpleTaskConfigViewModelFactory
    {
        private IEnumerable<IClockwheel> _availableClockWheels;
        private IEnumerable<IMediaTypeReadOnly> _availableMediaTypes;
        private IEnumerable<IPlaylistCategory> _availablePlaylistCategories;

        public SimpleTaskConfigViewModelFactory(
            IEnumerable<IClockwheel> availableClockwheels,
            IEnumerable<IMediaTypeReadOnly> availableMediaTypes,
            IEnumerable<IPlaylistCategory> availablePlaylistCategories)
        {
            _availableClockWheels = availableClockwheels;
            _availableMediaTypes = availableMediaTypes;
            _availablePlaylistCategories = availablePlaylistCategories;
        }

        /// <summary>
        /// Creates a fresh config of the requested type, wrapped in its view model.
        /// </summary>
        public TaskConfigViewModel CreateTaskConfigViewModel(Type taskConfigType)
        {
            // Exact type comparison: a derived type matches no branch and falls through to the
            // exception.
            if (taskConfigType == typeof(SwitchPlayblockTaskConfig))
            {
                return new SwitchPlayBlockTaskConfigViewModel(
                    new SwitchPlayblockTaskConfig(), _availableClockWheels);
            }

            if (taskConfigType == typeof(QueueSettingTaskConfig))
            {
                // New queue settings start explicitly with looping off and a minimum queue size of
                // 0.
                return new QueueSettingTaskConfigViewModel(
                    new QueueSettingTaskConfig()
                        {
                            LoopQueue = false,
                            MinimumQueueSize = 0
                        });
            }

            if (taskConfigType == typeof(PlaylistTaskConfig))
            {
                return new PlaylistTaskConfigViewModel(
                    new PlaylistTaskConfig(), _availableMediaTypes, _availablePlaylistCategories);
            }

            throw new ArgumentException("Is not an valid TaskConfig Type",
                "taskConfigType");
        }

        /// <summary>
        /// Wraps an existing config object. A null `taskConfig` throws `NullReferenceException` at
        /// `GetType` before any branch is checked.
        /// </summary>
        public TaskConfigViewModel CreateTaskConfigViewModel(ITaskConfig taskConfig)
        {
            if (taskConfig.GetType() == typeof(SwitchPlayblockTaskConfig))
            {
                return new SwitchPlayBlockTaskConfigViewModel(
                    (SwitchPlayblockTaskConfig)taskConfig, _availableClockWheels);
            }

            if (taskConfig.GetType() == typeof(QueueSettingTaskConfig))
            {
                return new QueueSettingTaskConfigViewModel(
                    (QueueSettingTaskConfig)taskConfig);
            }

            if (taskConfig.GetType() ==  typeof(PlaylistTaskConfig))
            {
                // The exact type check above guarantees that `as` yields a non-null config here.
                return new PlaylistTaskConfigViewModel(
                    taskConfig as PlaylistTaskConfig, _availableMediaTypes,
                    _availablePlaylistCategories);
            }

            throw new ArgumentException("Is not an valid TaskConfig Type",
                "taskConfig");
        }
    }
}
