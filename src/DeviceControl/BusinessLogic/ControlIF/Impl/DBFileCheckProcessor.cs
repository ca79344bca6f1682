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
        public DataAccess.Command.CommandBase DoProcess(DataAccess.Command.CommandBase message, DataAccess.IDbConnection connection)
        {
            DeviceControl.DataAccess.Command.DBFileCheckRequestCommand rq = (DeviceControl.DataAccess.Command.DBFileCheckRequestCommand)message;

            SQLiteConnection _con = null;

            try
            {
                if (!File.Exists(rq.file_path))
                {
                    /* no local db file exists. */
                    return new DeviceControl.DataAccess.Command.ResponseErrorCommand();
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

                System.Data.SQLite.SQLiteCommand sqlcom = new System.Data.SQLite.SQLiteCommand();
                sqlcom.Connection = _con;
                sqlcom.CommandText = sql;

                using (SQLiteDataReader reader = sqlcom.ExecuteReader())
                if (reader.HasRows)
                {
                    /* local database connection and user table is correctly. */
                    return new DeviceControl.DataAccess.Command.ResponseSuccessCommand();
                }
            }
            catch (SQLiteException e)
            {
                /* local database connection or user table is not correct. */
                Log.Debug(e);
                return new DeviceControl.DataAccess.Command.ResponseErrorCommand();
            }
            finally
            {
                try
                {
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

            return new DeviceControl.DataAccess.Command.ResponseErrorCommand();
        }
    }
}
