/*
 * Builds an NHibernate session factory for the local database file and a station id, creating one
 * on first access to SessionFactory and reusing it afterwards.
 */
using NHibernate;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    internal class SessionFactoryLoader
    {
        ISessionFactory _factory;
        IDravoDexPaths _mediaLoaderPaths;
        ICryptographyUtilities _crypto;
        int _stationId;

        public SessionFactoryLoader(
            IDravoDexPaths mediaLoaderPaths,
            int stationId,
            ICryptographyUtilities crypto)
        {
            _crypto = crypto;
            _mediaLoaderPaths = mediaLoaderPaths;
            _stationId = stationId;
        }

        public ISessionFactory SessionFactory
        {
            get
            {
                if (_factory == null)
                {
                    // Passes no config file and the station id given to the constructor.
                    _factory = LoadFactory(null, _stationId);
                }
                return _factory;
            }
        }

        /// <summary>
        /// Each call builds a new factory and does not store it; only the SessionFactory getter
        /// keeps one.
        /// </summary>
        public ISessionFactory LoadFactory(string configFile,int stationId)
        {
        	var cfg = SqlCeDataAccess.ResolveConfiguration(
                configFile,
                _mediaLoaderPaths.LocalDatabaseFile.FullName,
                stationId,
                _crypto);
            
        	return cfg.BuildSessionFactory();
        }
    }
}
