// Stand-in for SQL Server Compact (System.Data.SqlServerCe), with only the members this project
// calls, handing on to SQLite through Mono.Data.Sqlite.
// This file carries out SQL CE's "ALTER TABLE t ADD CONSTRAINT name DEFAULT value FOR column"
// and "ALTER TABLE t ADD CONSTRAINT name FOREIGN KEY (c) REFERENCES t2(c2) [ON DELETE ...]",
// which SQLite's ALTER TABLE lacks, by SQLite's own procedure for changing a table's definition:
// with foreign keys off, it reads the table's CREATE statement from sqlite_master, adds the
// default to the column's definition or the constraint to the table's, creates the new table,
// copies the rows, drops the old table, renames the new one, recreates the table's indexes and
// triggers, checks the table's foreign keys and commits. Foreign keys can only be turned off
// outside a transaction, so the statement is meant to run outside one (as the schema is built).
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    internal static class SqlCeTableConstraint
    {
        private static readonly Regex AddDefault = new Regex(
            @"^\s*ALTER\s+TABLE\s+(?<table>\w+)\s+ADD\s+CONSTRAINT\s+\w+\s+DEFAULT\s+(?<value>.+?)\s+FOR\s+(?<column>\w+)\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex AddForeignKey = new Regex(
            @"^\s*ALTER\s+TABLE\s+(?<table>\w+)\s+ADD\s+(?<constraint>CONSTRAINT\s+\w+\s+FOREIGN\s+KEY\s*\(.+?)\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// True for the ALTER TABLE statements this class carries out.
        /// </summary>
        public static bool Handles(string sql)
        {
            return sql != null && (AddDefault.IsMatch(sql) || AddForeignKey.IsMatch(sql));
        }

        /// <summary>
        /// Rebuilds the table with the default or foreign key added. Returns -1, as for any DDL.
        /// </summary>
        public static int Execute(SqliteConnection connection, string sql)
        {
            Match defaultMatch = AddDefault.Match(sql);
            Match match = defaultMatch.Success ? defaultMatch : AddForeignKey.Match(sql);
            string table = match.Groups["table"].Value;

            Run(connection, null, "PRAGMA foreign_keys = OFF;");
            try
            {
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    string createSql = null;
                    var indexSqls = new List<string>();
                    using (SqliteCommand command = Command(connection, transaction,
                        "SELECT type, sql FROM sqlite_master WHERE tbl_name = @table COLLATE NOCASE AND sql IS NOT NULL"))
                    {
                        command.Parameters.Add(new SqliteParameter("@table", table));
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (reader.GetString(0) == "table")
                                {
                                    createSql = reader.GetString(1);
                                }
                                else
                                {
                                    indexSqls.Add(reader.GetString(1));
                                }
                            }
                        }
                    }

                    if (createSql == null)
                    {
                        throw new SqlCeException("The specified table does not exist: " + table, (int)SQLiteErrorCode.Error, null);
                    }

                    int open = createSql.IndexOf('(');
                    int close = createSql.LastIndexOf(')');
                    List<string> definitions = SplitDefinitions(createSql.Substring(open + 1, close - open - 1));
                    if (defaultMatch.Success)
                    {
                        int index = definitions.FindIndex(d => string.Equals(FirstName(d), match.Groups["column"].Value, StringComparison.OrdinalIgnoreCase));
                        if (index < 0)
                        {
                            throw new SqlCeException("The column does not exist: " + match.Groups["column"].Value, (int)SQLiteErrorCode.Error, null);
                        }

                        definitions[index] = definitions[index] + " DEFAULT " + match.Groups["value"].Value;
                    }
                    else
                    {
                        definitions.Add(match.Groups["constraint"].Value);
                    }

                    string newTable = table + "_sqlce_rebuild";
                    Run(connection, transaction, "CREATE TABLE \"" + newTable + "\" (" + string.Join(", ", definitions) + ")");
                    Run(connection, transaction, "INSERT INTO \"" + newTable + "\" SELECT * FROM \"" + table + "\"");
                    Run(connection, transaction, "DROP TABLE \"" + table + "\"");
                    Run(connection, transaction, "ALTER TABLE \"" + newTable + "\" RENAME TO \"" + table + "\"");
                    foreach (string indexSql in indexSqls)
                    {
                        Run(connection, transaction, indexSql);
                    }

                    // Like SQL CE, a new foreign key is refused while existing rows break it.
                    using (SqliteCommand check = Command(connection, transaction, "PRAGMA foreign_key_check(\"" + table + "\")"))
                    using (SqliteDataReader reader = check.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            throw new SqlCeException("Existing rows of " + table + " break the foreign key: " + sql, SqlCeException.ReferencedRecordMissing, null);
                        }
                    }

                    transaction.Commit();
                }
            }
            finally
            {
                Run(connection, null, "PRAGMA foreign_keys = ON;");
            }

            return -1;
        }

        /// <summary>
        /// Splits the body of a CREATE TABLE statement at its top-level commas into column and
        /// table constraint definitions.
        /// </summary>
        private static List<string> SplitDefinitions(string body)
        {
            var definitions = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            char quote = '\0';
            foreach (char c in body)
            {
                if (quote != '\0')
                {
                    quote = c == quote ? '\0' : quote;
                }
                else if (c == '\'' || c == '"' || c == '`')
                {
                    quote = c;
                }
                else if (c == '[')
                {
                    quote = ']';
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
                else if (c == ',' && depth == 0)
                {
                    definitions.Add(current.ToString().Trim());
                    current.Clear();
                    continue;
                }

                current.Append(c);
            }

            definitions.Add(current.ToString().Trim());
            return definitions;
        }

        /// <summary>
        /// The first word of a definition, the column's name, without quotes.
        /// </summary>
        private static string FirstName(string definition)
        {
            string[] words = definition.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return words.Length == 0 ? string.Empty : words[0].Trim('"', '[', ']', '`');
        }

        private static SqliteCommand Command(SqliteConnection connection, SqliteTransaction transaction, string sql)
        {
            SqliteCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = sql;
            return command;
        }

        private static void Run(SqliteConnection connection, SqliteTransaction transaction, string sql)
        {
            using (SqliteCommand command = Command(connection, transaction, sql))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
