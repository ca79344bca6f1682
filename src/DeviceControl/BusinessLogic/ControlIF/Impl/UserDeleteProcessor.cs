/*
 * Deletes a user row inside a transaction and, once it commits, tells the device manager to drop
 * that user id. On any exception the transaction is rolled back, the error is logged and
 * eID_Internal is returned, leaving the device manager untouched.
 */
namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    using DeviceControl.Common;
    using DeviceControl.DataAccess;
    using DeviceControl.DataAccess.Command;
    using DeviceControl.DataAccess.Dao;
    using DeviceControl.DataAccess.Dto;
    using DeviceControl.Device;
    using System.Data.Common;

    internal class UserDeleteProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            UserDeleteRequestCommand req = (UserDeleteRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            UserDao userDao = new UserDao(connection);
            DbTransaction transaction = null;
            try
            {
                transaction = connection.GetConnDB().BeginTransaction();
                userDao.deleteUser(req.m_user_id);
                transaction.Commit();
            }
            catch (System.Exception e)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Log.Error("UserDeleteProcessor.DoProcess", e);
                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_Internal"
                };
            }
            // Placed after the commit so the device manager changes only when the database delete
            // succeeded.
            DeviceManager.DeleteUserId(req.m_user_id);
            return res;
        }
    }
}
