namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// The credentials of the signed-in user.
    /// </summary>
    public interface IAuthenticationCredentials
    {
        string UserName { get; }

        string Password { get; }

        EnvironmentType Environment { get; }
    }
}
