namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// What a task does, with a summary shown in the task lists.
    /// </summary>
    public interface ITaskConfig
    {
        string Summary { get; }
    }
}
