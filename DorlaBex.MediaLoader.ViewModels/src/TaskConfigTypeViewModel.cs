using System;

namespace DorlaBex.MediaLoader.ViewModels
{
    /// <summary>
    /// One entry of the task type choice: the task config type and the name shown for it.
    /// </summary>
    public sealed class TaskConfigTypeViewModel
    {
        public Type TaskConfigType { get; private set; }

        public string Name { get; private set; }

        public TaskConfigTypeViewModel(Type taskConfigType, string name)
        {
            TaskConfigType = taskConfigType;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
