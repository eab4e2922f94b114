/*
 * Wraps one read-only task as a row in the event editor's ordered task list.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    using GalaSoft.MvvmLight;

    using DorlaBex.MediaLoader.Contracts;

    public class TaskItemViewModel : ViewModelBase
    {

        public ITaskReadOnly Task { get; set; }

        public TaskItemViewModel(ITaskReadOnly taskReadOnly)
        {
            Task = taskReadOnly;
        }
    }
}
