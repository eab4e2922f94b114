// Stand-in for SQL Server Compact (System.Data.SqlServerCe), with only the members this project
// calls, handing on to SQLite through Mono.Data.Sqlite.
// This file holds the error raised by the stand-in, carrying SQL CE's native error numbers.
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// The error SQL CE raises, with its native error number.
    /// </summary>
    public sealed class SqlCeException : DbException
    {
        /// <summary>A referenced row does not exist (foreign key constraint failed).</summary>
        internal const int ReferencedRecordMissing = 25026;

        /// <summary>A duplicate value in a unique index or primary key.</summary>
        internal const int DuplicateValue = 25016;

        /// <summary>The database file cannot be found.</summary>
        internal const int FileNotFound = 25046;

        /// <summary>The database file already exists.</summary>
        internal const int FileAlreadyExists = 25114;

        /// <summary>The folder of the database file does not exist.</summary>
        internal const int PathNotValid = 25009;

        internal SqlCeException(string message, int nativeError, Exception innerException)
            : base(message, innerException)
        {
            NativeError = nativeError;
        }

        /// <summary>
        /// SQL CE's error number. Errors SQL CE has no number for here carry SQLite's result code.
        /// </summary>
        public int NativeError { get; private set; }

        /// <summary>
        /// Turns SQLite's error into the one SQL CE raises for the same fault.
        /// </summary>
        internal static SqlCeException From(SqliteException exception)
        {
            int nativeError = (int)exception.ErrorCode;
            if (exception.ErrorCode == SQLiteErrorCode.Constraint)
            {
                if (Regex.IsMatch(exception.Message, "foreign key", RegexOptions.IgnoreCase))
                {
                    nativeError = ReferencedRecordMissing;
                }
                else if (Regex.IsMatch(exception.Message, "unique|primary key", RegexOptions.IgnoreCase))
                {
                    nativeError = DuplicateValue;
                }
            }

            return new SqlCeException(exception.Message, nativeError, exception);
        }
    }
}
