// Stand-in for SQL Server Compact (System.Data.SqlServerCe), with only the members this project
// calls, handing on to SQLite through Mono.Data.Sqlite.
// This file is the command of a SqlCeConnection, a wrapper around SqliteCommand that raises
// SQLite's errors as SqlCeException (a failed foreign key as NativeError 25026). Its
// SqlCeParameters are copied into SQLite's parameters when it executes, and SQL CE's ALTER TABLE
// ... ADD CONSTRAINT (a default or a foreign key) goes to SqlCeTableConstraint.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand inner = new SqliteCommand();
        private readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public override string CommandText
        {
            get { return inner.CommandText; }
            set { inner.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return inner.DesignTimeVisible; }
            set { inner.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (SqlCeConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                transaction = (SqlCeTransaction)value;
                inner.Transaction = transaction == null ? null : transaction.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqlCeParameter();
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        public override void Prepare()
        {
            try
            {
                inner.Prepare();
            }
            catch (SqliteException ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        public override int ExecuteNonQuery()
        {
            try
            {
                if (SqlCeTableConstraint.Handles(CommandText))
                {
                    return SqlCeTableConstraint.Execute(connection.Inner, CommandText);
                }

                BindParameters();
                return inner.ExecuteNonQuery();
            }
            catch (SqliteException ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        public override object ExecuteScalar()
        {
            try
            {
                // Only ExecuteNonQuery diverts SQL CE's ALTER TABLE ... ADD CONSTRAINT to
                // SqlCeTableConstraint. ExecuteScalar and readers pass such a statement to SQLite
                // unchanged, whereas SQL Server Compact runs it whichever execute method is used.
                BindParameters();
                return inner.ExecuteScalar();
            }
            catch (SqliteException ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            try
            {
                BindParameters();
                return inner.ExecuteReader(behavior);
            }
            catch (SqliteException ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        /// <summary>
        /// Hands the parameters' names, types and values on to the SQLite command.
        /// </summary>
        private void BindParameters()
        {
            inner.Parameters.Clear();
            foreach (SqlCeParameter parameter in parameters)
            {
                var bound = new SqliteParameter(parameter.ParameterName, parameter.Value);
                if (parameter.HasDbType)
                {
                    bound.DbType = parameter.DbType;
                }

                inner.Parameters.Add(bound);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
