/*
 * Drives a view that edits an existing scheduled task or creates a new one. Work starts when a
 * TaskEditMessage or TaskCreateMessage arrives: the handler gets an editable manager, builds a
 * config view model factory from its clockwheels, the library's media types and the playlist
 * categories, then loads or adds the task and shows the view. Save copies the selected config onto
 * the task and saves the manager; Cancel does not. Both end in Exit, which clears the selection
 * and disposes the manager.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DorlaBex.MediaLoader.Contracts;
using System.Linq;
using System.Collections.Generic;
using MediaLoader.Model;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class TaskEditViewModel : ViewModelBase
    {
        private Messenger messenger;

        /// <summary>
        /// Editable manager from Edit(). It is non-null only between a message handler and Exit,
        /// which disposes it.
        /// </summary>
        private IScheduleAndRotationManager scheduleAndRotationManager;
        private ICategoryManager _categoryManager;
        private IMediaItemLibrary _mediaItemLibrary;

        private bool isViewVisible;
        /// <summary>
        /// Rebuilt by each message handler from the current clockwheels, media types and playlist
        /// categories; null after Exit.
        /// </summary>
        private SimpleTaskConfigViewModelFactory simpleTaskConfigViewModelFactory;

        private ITask taskToEdit;

        private bool isClockwheelsVisible;
        private bool isQueueSettingsVisible;

        private ObservableCollection<TaskConfigTypeViewModel> taskTypes;
        private TaskConfigTypeViewModel selectedTaskType;

        private TaskConfigViewModel selectedTask;

        private ITask TaskToEdit
        {
            get => taskToEdit;
            set
            {
                // Description and its uniqueness check both derive from this task, so both are
                // re-raised.
                taskToEdit = value;
                RaisePropertyChanged(nameof(Description));
                RaisePropertyChanged(nameof(IsDescriptionUniqueAndNotEmpty));
            }
        }

        public bool IsViewVisible
        {
            get => isViewVisible;
            set
            {
                // Notifies only on an actual change; the other visibility flags follow the same
                // pattern.
                if (isViewVisible != value)
                {
                    isViewVisible = value;
                    RaisePropertyChanged(nameof(IsViewVisible));
                }
            }
        }

        public bool IsClockwheelsVisible
        {
            get => isClockwheelsVisible;
            set
            {
                if (isClockwheelsVisible != value)
                {
                    isClockwheelsVisible = value;
                    RaisePropertyChanged(nameof(IsClockwheelsVisible));
                }
            }
        }

        public bool IsQueueSettingsVisible
        {
            get => isQueueSettingsVisible;
            set
            {
                if (isQueueSettingsVisible != value)
                {
                    isQueueSettingsVisible = value;
                    RaisePropertyChanged(nameof(IsQueueSettingsVisible));
                }
            }
        }

        public bool IsDescriptionUniqueAndNotEmpty
        {
            get
            {
                var result = true;

                if (scheduleAndRotationManager != null)
                {
                    // Counts tasks whose description equals this one ignoring case. The edited
                    // task is itself in the list, so a count of 1 passes; with tasks "News" and
                    // "news" the count is 2 and the check fails. Without a manager, only emptiness
                    // is checked.
                    result = scheduleAndRotationManager.TaskManager.Tasks
                        .Where(x => x.Description.ToUpperInvariant().Equals(Description.ToUpperInvariant())).Count() <= 1;
                }

                return result && Description.Length > 0;
            }
        }

        public string Description
        {
            get
            {
                if (taskToEdit != null)
                {
                    return taskToEdit.Description;
                }

                return string.Empty;
            }

            set
            {
                // The comparison ignores case, so changing only capitalisation, such as "news" to
                // "News", neither stores the value nor notifies. A task must be loaded before this
                // setter runs.
                if (!taskToEdit.Description.ToUpperInvariant().Equals(value.ToUpperInvariant()))
                {
                    taskToEdit.Description = value;
                    RaisePropertyChanged(nameof(Description));
                    RaisePropertyChanged(nameof(IsDescriptionUniqueAndNotEmpty));
                }
            }
        }

        public ObservableCollection<TaskConfigTypeViewModel> TaskTypes
        {
            get => taskTypes;
            private set
            {
                taskTypes = value;
                RaisePropertyChanged(nameof(TaskTypes));
            }
        }

        public TaskConfigTypeViewModel SelectedTaskType
        {
            get => selectedTaskType;
            set
            {
                // A non-null type keeps the current SelectedTask when its config is already of
                // that type, and otherwise replaces it with a fresh one from the factory; null
                // clears SelectedTask. This lets the handlers set SelectedTask first and the type
                // afterwards without losing the loaded config.
                selectedTaskType = value;
                // ensure a SelectedTask exists if a SelectedTaskType exists, if not create it
                if (value != null)
                {
                    if (SelectedTask == null)
                    {
                        SelectedTask = simpleTaskConfigViewModelFactory.CreateTaskConfigViewModel(selectedTaskType.TaskConfigType);
                    }
                    else if (SelectedTask.TaskConfig.GetType() != value.TaskConfigType)
                    {
                        SelectedTask = simpleTaskConfigViewModelFactory.CreateTaskConfigViewModel(selectedTaskType.TaskConfigType);
                    }
                }
                else
                {
                    SelectedTask = null;
                }
                RaisePropertyChanged(nameof(SelectedTaskType));
                RaisePropertyChanged(nameof(SelectedTask));
            }
        }

        public TaskConfigViewModel SelectedTask
        {
            get => selectedTask;
            set
            {
                selectedTask = value;
                RaisePropertyChanged(nameof(SelectedTask));
            }
        }

        public ICommand SaveCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public TaskEditViewModel()
        {
            if (IsInDesignMode)
            {
                // In design mode the constructor stops here, leaving TaskTypes, the commands and
                // the messenger unset.
                return;
            }

            // Order matters: the create handler starts new tasks with the first entry,
            // SwitchPlayblockTaskConfig.
            TaskTypes = new ObservableCollection<TaskConfigTypeViewModel>();
            TaskTypes.Add(new TaskConfigTypeViewModel(typeof(SwitchPlayblockTaskConfig), "Switch to Playblock"));
            TaskTypes.Add(new TaskConfigTypeViewModel(typeof(QueueSettingTaskConfig), "Change Queue Settings"));
            TaskTypes.Add(new TaskConfigTypeViewModel(typeof(PlaylistTaskConfig), "Playlist Tasks"));

             
            SaveCommand = new RelayCommand(SaveOperation, CanSave); ;
            CancelCommand = new RelayCommand(CancelOperation);

            messenger = ViewModelContainer.Resolve<Messenger>();
            messenger.Register<TaskEditMessage>(this, HandleTaskEditMessage);
            messenger.Register<TaskCreateMessage>(this, HandleTaskCreateMessage);
        }

        private void SaveOperation()
        {
            // Save runs before Exit because Exit disposes and clears the manager.
            TaskToEdit.TaskConfig = SelectedTask.TaskConfig;
            scheduleAndRotationManager.Save();
            Exit();
        }

        private void CancelOperation()
        {
            Exit();
        }

        private bool CanSave()
        {
            // Saving needs a selected config and a unique, non-empty description; a
            // SwitchPlayblock config also needs its ClockwheelId to match a clockwheel in the
            // editable manager. After Exit, SelectedTask is null, so the check stops here before
            // the cleared manager is used.
            if (SelectedTask == null)
            {
                return false;
            }

            if (!IsDescriptionUniqueAndNotEmpty)
            {
                return false;
            }

            if (SelectedTask.TaskConfig.GetType() == typeof(SwitchPlayblockTaskConfig))
            {
                var taskConfig = (SwitchPlayblockTaskConfig)SelectedTask.TaskConfig;

                if (!scheduleAndRotationManager.ClockwheelManager.Clockwheels.Any(x => x.ClockwheelId == taskConfig.ClockwheelId))
                {
                    return false;
                }
            }

            return true;
        }

        private void HandleTaskEditMessage(TaskEditMessage message)
        {
            // Each session gets its own manager from Edit(), which Exit disposes.
            scheduleAndRotationManager = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>().Edit();
            _categoryManager = ViewModelContainer.Resolve<ICategoryManager>();
            _mediaItemLibrary = ViewModelContainer.Resolve<IMediaItemLibrary>();

            // Only categories of type PlaylistCategory are passed on, cast to IPlaylistCategory.
            simpleTaskConfigViewModelFactory = new SimpleTaskConfigViewModelFactory(
                scheduleAndRotationManager.ClockwheelManager.Clockwheels,
                _mediaItemLibrary.MediaTypes,
                _categoryManager.Categories.Where(i => i.CategoryType == CategoryType.PlaylistCategory).Cast<IPlaylistCategory>().AsEnumerable());

            // message.TaskId must match a task here, since taskToEdit is read on the next lines.
            TaskToEdit = scheduleAndRotationManager.TaskManager.Tasks.FirstOrDefault(x => x.TaskId == message.TaskId);

            // SelectedTask is set before SelectedTaskType so the type setter finds a matching
            // config and keeps it rather than creating a blank one.
            SelectedTask = simpleTaskConfigViewModelFactory.CreateTaskConfigViewModel(taskToEdit.TaskConfig);

            SelectedTaskType = TaskTypes.FirstOrDefault(x => x.TaskConfigType == taskToEdit.TaskConfig.GetType());

            IsViewVisible = true;
        }

        private void HandleTaskCreateMessage(TaskCreateMessage message)
        {
            scheduleAndRotationManager = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>().Edit();
            _categoryManager = ViewModelContainer.Resolve<ICategoryManager>();
            _mediaItemLibrary = ViewModelContainer.Resolve<IMediaItemLibrary>();

            simpleTaskConfigViewModelFactory = new SimpleTaskConfigViewModelFactory(
                scheduleAndRotationManager.ClockwheelManager.Clockwheels,
                _mediaItemLibrary.MediaTypes,
                _categoryManager.Categories.Where(i => i.CategoryType == CategoryType.PlaylistCategory).Cast<IPlaylistCategory>().AsEnumerable());

            // Create the Task from the first task type and set up the edit process
            SelectedTask = simpleTaskConfigViewModelFactory.CreateTaskConfigViewModel(TaskTypes.FirstOrDefault().TaskConfigType);

            // The new task is added to the manager at once, with the first type's config and the
            // message's description. Cancel exits without calling Save on the manager.
            TaskToEdit = scheduleAndRotationManager.TaskManager.Add(SelectedTask.TaskConfig, message.TaskDescription);

            // The matching type's config is already SelectedTask, so the setter keeps it.
            SelectedTaskType = TaskTypes.FirstOrDefault(x => x.TaskConfigType == (TaskToEdit.TaskConfig.GetType()));
            IsViewVisible = true;
        }

        public override void Cleanup()
        {
            // Removes the two subscriptions made in the constructor before the base cleanup.
            messenger.Unregister<TaskEditMessage>(this, HandleTaskEditMessage);
            messenger.Unregister<TaskCreateMessage>(this, HandleTaskCreateMessage);

            base.Cleanup();
        }

        private void Exit()
        {
            // Setting the type to null also clears SelectedTask, which makes CanSave return false
            // and so disables SaveCommand.
            SelectedTaskType = null;

            simpleTaskConfigViewModelFactory = null;

            // Disposed before the reference is cleared; the next message handler resolves a new
            // manager.
            scheduleAndRotationManager.Dispose();
            scheduleAndRotationManager = null;

            IsViewVisible = false;
        }
    }
}
