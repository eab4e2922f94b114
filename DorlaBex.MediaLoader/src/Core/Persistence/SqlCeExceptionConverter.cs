using System;
using System.Data.SqlServerCe;
using NHibernate.Exceptions;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    /// <summary>
    /// Hands SQL Server Compact's own exception on unwrapped, so the handlers that catch
    /// SqlCeException and read its NativeError (unit of work, stateless repository, category
    /// manager) see it; any other database error becomes NHibernate's usual ADO exception.
    /// </summary>
    public sealed class SqlCeExceptionConverter : ISQLExceptionConverter
    {
        public Exception Convert(AdoExceptionContextInfo adoExceptionContextInfo)
        {
            Exception sqlCeException = ADOExceptionHelper.ExtractDbException(adoExceptionContextInfo.SqlException) as SqlCeException;
            return sqlCeException ?? SQLStateConverter.HandledNonSpecificException(adoExceptionContextInfo.SqlException, adoExceptionContextInfo.Message, adoExceptionContextInfo.Sql);
        }
    }
}
