using System.Collections.Generic;
using DorlaBex.MediaLoader.Contracts.Exceptions;

namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Signs in to the server and lists the stations for the account.
    /// </summary>
    public interface IDravoDexLogOnApiClient
    {
        /// <exception cref="DorlaBex.MediaLoader.Contracts.NetworkCommunicationException">Thrown when communication with the server is not possible</exception>
        /// <exception cref="NetworkCommunicationException">Network communication failed.</exception>
        IAuthenticationCredentials LogOn(string userName, string password);

        /// <exception cref="DorlaBex.MediaLoader.Contracts.NetworkCommunicationException">Thrown when communication with the server is not possible</exception>
        /// <exception cref="NetworkCommunicationException">Thrown when communication with the server is not possible</exception>
        IEnumerable<IStation> RetrieveStations(IAuthenticationCredentials credentials);
    }
}
