/*
 * Opens the SQLite database file under Program.rootPath and runs SQL on that single connection,
 * with named parameters. If the file does not exist yet, the constructor loads the schema script
 * into it. A static lock covers the existence check, the open and the schema run, so two instances
 * built at once do not both load the schema. RunSql hands back an open reader, while
 * RunSqlNonQuery disposes its command itself.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace DeviceControl.DataAccess
{
    /// <summary>
    /// SQLite（SQLCipher）データベース接続
    /// </summary>
    class DbSQLiteConnection : IDbConnection
    {
        public const string DB_FILE_NAME = "DeviceControl.db";
        public const string SCHEMA_FILE_NAME = "DeviceControl.sql";

        private static readonly object createLock = new object();

        private SQLiteConnection conn;

        public DbSQLiteConnection()
        {
            string path = Path.Combine(Program.rootPath, DB_FILE_NAME);
            lock (createLock)
            {
                // This check must run before Open, because opening a missing SQLite file creates
                // it, and the check would then always be false.
                bool create = !File.Exists(path);
                conn = new SQLiteConnection(new SQLiteConnectionStringBuilder
                {
                    DataSource = path,
                    Password = "sqlite"
                }.ToString());
                conn.Open();
                if (create)
                {
                    // The schema script comes from the application's base directory, not rootPath,
                    // and runs as one command text.
                    RunSqlNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SCHEMA_FILE_NAME)));
                }
            }
        }

        public DbConnection GetConnDB()
        {
            return conn;
        }

        public DbDataReader RunSql(string sqlStr, Dictionary<string, object> parameters = null)
        {
            // The reader is returned undisposed, so the caller must close it.
            return CreateCommand(sqlStr, parameters).ExecuteReader();
        }

        public int RunSqlNonQuery(string sqlStr, Dictionary<string, object> parameters = null)
        {
            using (SQLiteCommand command = CreateCommand(sqlStr, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public void Close()
        {
            conn.Close();
        }

        private SQLiteCommand CreateCommand(string sqlStr, Dictionary<string, object> parameters)
        {
            SQLiteCommand command = new SQLiteCommand(sqlStr, conn);
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> param in parameters)
                {
                    // Callers pass bare names, and a colon is prepended, so the key "id" with
                    // value 5 binds to :id in the SQL.
                    command.Parameters.AddWithValue(":" + param.Key, param.Value);
                }
            }
            return command;
        }
    }
}
