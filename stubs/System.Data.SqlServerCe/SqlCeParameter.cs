// Stand-in for SQL Server Compact (System.Data.SqlServerCe), with only the members this project
// calls, handing on to SQLite through Mono.Data.Sqlite.
// This file is a command parameter. NHibernate's SqlServerCeDriver creates it through the
// command and sets its SqlDbType for large objects; the command hands its name, type and value
// on to a SqliteParameter when it executes.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeParameter : DbParameter
    {
        private DbType? dbType;
        private SqlDbType sqlDbType = SqlDbType.NVarChar;
        private string parameterName = string.Empty;
        private string sourceColumn = string.Empty;

        /// <summary>
        /// True once a type has been set; an untyped parameter lets SQLite go by its value.
        /// </summary>
        internal bool HasDbType
        {
            get { return dbType.HasValue; }
        }

        public override DbType DbType
        {
            get { return dbType ?? DbType.String; }
            set { dbType = value; }
        }

        /// <summary>
        /// SQL CE's column type. Its large object types (image, ntext) carry over to the DbType
        /// that SQLite binds by; the others leave the DbType as it is.
        /// </summary>
        public SqlDbType SqlDbType
        {
            get { return sqlDbType; }
            set
            {
                sqlDbType = value;
                if (value == SqlDbType.Image)
                {
                    dbType = DbType.Binary;
                }
                else if (value == SqlDbType.NText)
                {
                    dbType = DbType.String;
                }
            }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName
        {
            get { return parameterName; }
            set { parameterName = value ?? string.Empty; }
        }

        public override int Size { get; set; }

        public override string SourceColumn
        {
            get { return sourceColumn; }
            set { sourceColumn = value ?? string.Empty; }
        }

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            dbType = null;
        }
    }
}
