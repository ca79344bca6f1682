using System;
using System.IO;
using System.Linq;

using DeviceControl.Common;
using DeviceControl.DataAccess.Command;


using System.Data.SQLite;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    /// <summary>
    /// Executes processing for connecting to the local database.
    /// </summary>
    class DBFileCheckProcessor : IProcessor
    {
        /// <summary>
        /// Executes the specific processing.
        /// </summary>
        /// <param name="message">Command base object.</param>
        /// <param name="connection">Database connection object.</param>
        /// <returns>Command base object.</returns>
        public CommandBase DoProcess(CommandBase message, DataAccess.IDbConnection connection)
        {
            // Checks that file_path opens as a SQLite database containing an m_user table. The
            // shared connection argument is not used.
            DBFileCheckRequestCommand rq = (DBFileCheckRequestCommand)message;

            SQLiteConnection _con = null;

            try
            {
                // A missing path is reported as an error before Open, which would otherwise create
                // a new empty database file there.
                if (!File.Exists(rq.file_path))
                {
                    /* no local db file exists. */
                    return new ResponseErrorCommand();
                }

                /* create new connection to sqlite */
                SQLiteConnectionStringBuilder sb = new SQLiteConnectionStringBuilder
                {
                    DataSource = rq.file_path,
                    Password = "sqlite"
                };

                _con = new SQLiteConnection(sb.ToString());
                _con.Open();

                //connect to database, get count(*) to user table.
                string sql = "select count(*) from m_user";

                SQLiteCommand sqlcom = new SQLiteCommand();
                sqlcom.Connection = _con;
                sqlcom.CommandText = sql;

                // count(*) always yields one row, so HasRows is true whenever the query runs. A
                // failure to open the file or to find the table surfaces as SQLiteException
                // instead.
                using (sqlcom)
                using (SQLiteDataReader reader = sqlcom.ExecuteReader())
                if (reader.HasRows)
                {
                    /* local database connection and user table is correctly. */
                    return new ResponseSuccessCommand();
                }
            }
            catch (SQLiteException e)
            {
                /* local database connection or user table is not correct. */
                Log.Debug(e);
                // Only SQLiteException is caught; any other exception propagates to the caller.
                return new ResponseErrorCommand();
            }
            finally
            {
                try
                {
                    // Close errors are logged at debug level and do not change the result.
                    if (_con != null)
                    {
                        _con.Close();
                        _con = null;
                    }
                }
                catch (Exception e)
                {
                    Log.Debug(e);
                }
            }

            // Reached only if the reader returned no rows.
            return new ResponseErrorCommand();
        }
    }
}
