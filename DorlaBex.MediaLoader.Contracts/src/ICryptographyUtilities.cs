namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Builds tokens and password forms for sending to the server and for local storage.
    /// </summary>
    public interface ICryptographyUtilities
    {
        string GenerateAccessToken(int stationId);

        /// <summary>
        /// Hashes with SHA256 unless another mode is given.
        /// </summary>
        string GenerateOverWirePassword(string password, PasswordHashMode passwordHashMode = PasswordHashMode.SHA256);

        /// <summary>The station administrator password (hashed). The result of the function is the password to be used in the local client database.</summary>
        string ClientDatabasePassword(int stationId);
        
        /// <summary>Returns a new salt each time</summary>
        string GenerateSalt();

        /// <summary>Generates the stored password</summary>
        string GenerateStoredPassword(string password, string salt);
    }
}
