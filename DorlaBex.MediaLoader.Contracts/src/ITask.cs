namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// An editable task: its description and what it does.
    /// </summary>
    public interface ITask : ITaskReadOnly
    {
        new string Description { get; set; }

        new string Summary { get; set; }

        ITaskConfig TaskConfig { get; set; }
    }
}
