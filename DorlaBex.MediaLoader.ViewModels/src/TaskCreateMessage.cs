/*
 * A message that carries a task description in a settable property.
 */
namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class TaskCreateMessage
    {
        public string TaskDescription { get; set; }

        public TaskCreateMessage(string taskDescription)
        {
            TaskDescription = taskDescription;
        }
    }
}
