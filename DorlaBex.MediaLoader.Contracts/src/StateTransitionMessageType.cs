namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Kind of a StateTransitionMessage.
    /// </summary>
    public enum StateTransitionMessageType
    {

    }
}
