/*
 * Holds the database connection each derived data-access class is built with and gives them
 * read-only access to it.
 */
namespace DeviceControl.DataAccess.Dao
{

    class BaseDao
    {
        private IDbConnection conn;

        protected BaseDao(IDbConnection conn)
        {
            this.conn = conn;
        }

        protected IDbConnection Conn
        {
            get
            {
                return this.conn;
            }
        }
    }
}
