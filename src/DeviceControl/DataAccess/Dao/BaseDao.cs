namespace DeviceControl.DataAccess.Dao
{
    using System.Data;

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
