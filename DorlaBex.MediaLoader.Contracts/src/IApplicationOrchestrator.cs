namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Moves the program between its states.
    /// </summary>
    public interface IApplicationOrchestrator
    {
        void Initialize();

        /// <summary>
        /// Signed in: go on to choosing a station.
        /// </summary>
        void SelectStation(IAuthenticationCredentials credentials);

        void ManageStation(IStation station);

        void SignOut();

        void Terminate();
    }
}
