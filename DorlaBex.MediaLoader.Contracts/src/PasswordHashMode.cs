namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Hash applied to a password before it is sent.
    /// </summary>
    public enum PasswordHashMode
    {
        SHA256
    }
}
