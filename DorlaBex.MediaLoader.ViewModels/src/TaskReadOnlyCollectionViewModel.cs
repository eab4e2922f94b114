using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Unity;
using DorlaBex.Callezo.DataStructureExtensions;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>View model that handles read only access to task collection </summary>
    public sealed class TaskReadOnlyCollectionViewModel : ViewModelBase
    {
        private object locker = new object();
        private const string NEW_TASK = "New Task";
        private IScheduleAndRotationManagerReadOnly scheduleAndRotationManagerReadOnly;
        private ITaskReadOnly selectedItem;
        private Messenger messenger;

        /// <summary>Gets or sets the ObservableCollection of task IRs</summary>
        public ObservableCollection<ITaskReadOnly> Tasks { get; private set; }


        /// <summary>Gets or sets the selected event</summary>
        public ITaskReadOnly SelectedItem
        {
            get
            {
                return selectedItem;
            }

            set
            {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>Gets or sets the CreateCommand</summary>
        public SecureRelayCommand CreateCommand { get; private set; }

        /// <summary>Gets or sets the EditCommand</summary>
        public SecureRelayCommand<ITaskReadOnly> EditCommand { get; private set; }

        /// <summary>Gets or sets the RemoveCommand</summary>
        public SecureRelayCommand<ITaskReadOnly> RemoveCommand { get; private set; }

        /// <summary>Initializes a new instance of the TaskReadOnlyCollectionViewModel</summary>
        public TaskReadOnlyCollectionViewModel()
        {
            if (IsInDesignMode)
            {
                return;
            }

            scheduleAndRotationManagerReadOnly = ViewModelContainer.Resolve<IScheduleAndRotationManagerReadOnly>();
            Tasks = new ObservableCollection<ITaskReadOnly>(scheduleAndRotationManagerReadOnly.Tasks);
            // The first task, or null when there are none, is preselected so Edit and Remove have
            // a target.
            SelectedItem = Tasks.FirstOrDefault();
            messenger = DependencyInjectionContainer.GetContainer().Resolve<Messenger>();

            // The manager holds this handler, and nothing shown removes it, so the view model
            // lives as long as the manager.
            scheduleAndRotationManagerReadOnly.TaskSetChanged += ScheduleAndRotationManagerReadOnlyTaskSetChangedEventHandler;
            // Create has no can-execute check; all three commands require the
            // ScheduleAndRotationManagement permission.
            CreateCommand = new SecureRelayCommand(CreateOperation, null, ResourcePermissions.ScheduleAndRotationManagement);
            EditCommand = new SecureRelayCommand<ITaskReadOnly>(EditOperation, CanModify, ResourcePermissions.ScheduleAndRotationManagement);
            RemoveCommand = new SecureRelayCommand<ITaskReadOnly>(RemoveOperation, CanModify, ResourcePermissions.ScheduleAndRotationManagement);
        }

        /// <summary>Diagnose a call back from a IScheduleAndRotationManagerReadOnly.TaskSetChanged call</summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">information about the request</param>
        void ScheduleAndRotationManagerReadOnlyTaskSetChangedEventHandler(object sender, SetChangedEventArgs<ITaskReadOnly> e)
        {
            Action<SetChangedEventArgs<ITaskReadOnly>> anonymousAction = HandleTasksChanged;
            // Set changes may arrive on any thread; the ObservableCollection is bound to the UI,
            // so updates are marshalled to the application dispatcher, which blocks the raising
            // thread until done.
            Application.Current.Dispatcher.Invoke(anonymousAction, e);
        }

        /// <summary>Perform the create task process</summary>
        private void CreateOperation()
        {
            SendAddMessage(NewValidName(scheduleAndRotationManagerReadOnly));
        }

        /// <summary>Perform the edit task process</summary>
        /// <param name="task">the task to edit</param>
        private void EditOperation(ITaskReadOnly task)
        {
            if (task != null)
            {
                // The task is re-checked against the manager's current set, because the selected
                // item may have been removed since it was shown.
                if (scheduleAndRotationManagerReadOnly.Tasks.Any(x => x.TaskId == task.TaskId))
                {
                    SendEditMessage(task.TaskId);
                }
                else
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Task {0} not found on EditCommand", task.Description));
                }
            }
        }

        /// <summary>Perform the remove task process</summary>
        /// <param name="task">the task to remove</param>
        private void RemoveOperation(ITaskReadOnly task)
        {
            if (task != null)
            {
                // The edit session is disposed even when Remove or Save throws; a denied removal
                // is reported to the user instead of propagating.
                using (var siteSettingManager = scheduleAndRotationManagerReadOnly.Edit())
                {
                    // The task is fetched again inside the edit session; if it is already gone
                    // nothing happens.
                    ITask retrievedVersion = siteSettingManager.TaskManager.Retrieve(task.TaskId);

                    if (retrievedVersion != null)
                    {
                        try
                        {
                            siteSettingManager.TaskManager.Remove(retrievedVersion.TaskId);
                            siteSettingManager.Save();
                        }
                        catch (System.InvalidOperationException ex)
                        {
                            MessageBox.Show(ex.Message, "Remove Denied", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
        }

        /// <summary>Determines whether or not this object can be modified</summary>
        /// <param name="task">the task object to examine</param>
        /// <returns>true if this task object is not null and this object can be modified</returns>
        private static bool CanModify(ITaskReadOnly task)
        {
            return task != null && task.CanModify();
        }

        /// <summary>Handles tasks changed</summary>
        /// <param name="e">the event arguments from the task changed event</param>
        private void HandleTasksChanged(SetChangedEventArgs<ITaskReadOnly> e)
        {
            // Only Add and Remove are applied; any other action leaves Tasks unchanged.
            if (e.Action == SetChangedAction.Add)
            {
                lock (locker)
                {
                    Tasks.AddRange(e.ChangedItems);
                }
            }
            else if (e.Action == SetChangedAction.Remove)
            {
                lock (locker)
                {
                    Tasks.RemoveRange(e.ChangedItems);
                }
            }
        }

        /// <summary>Sends the edit message</summary>
        /// <param name="taskId">the task id of the task to be edited</param>
        private void SendEditMessage(Guid taskId)
        {
            TaskEditMessage message = new TaskEditMessage(taskId);
            messenger.Send(message);
        }

        /// <summary>Sends the add message</summary>
        /// <param name="taskName">the name of the task to be added</param>
        private void SendAddMessage(string taskName)
        {
            TaskCreateMessage message = new TaskCreateMessage(taskName);
            messenger.Send(message);
        }

        #region Utility Methods

        /// <summary>Creates a task name that is unique in the database.</summary>
        /// <param name="readonlyScheduleManager">a read only version of the schedule manager</param>
        /// <returns>a unique name for a task</returns>
        private static string NewValidName(IScheduleAndRotationManagerReadOnly readonlyScheduleManager)
        {
            string returnString = string.Empty;

            string newString = string.Empty;
            // Tries "New Task 0", "New Task 1" and so on; with "New Task 0" and "New Task 1"
            // taken, the result is "New Task 2". The loop has no upper bound and stops at the
            // first free description.
            for (Int32 i = 0; ; i++)
            {
                newString = String.Format(CultureInfo.CurrentCulture, "{0} {1}", NEW_TASK, i);

                // Names are compared by exact, case-sensitive string equality on Description.
                if (readonlyScheduleManager.Tasks.Where(j => j.Description == newString).Count() == 0)
                {
                    returnString = newString;
                    break;
                }
            }

            return returnString;
        }

        #endregion
    }
}
