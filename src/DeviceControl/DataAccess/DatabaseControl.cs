/*
 * Hands out a new DbSQLiteConnection, as IDbConnection, on every call.
 */
namespace DeviceControl.DataAccess
{
    public class DatabaseControl
    {
        public static IDbConnection GetDbAccessor()
        {
            return new DbSQLiteConnection();
        }
    }
}
