/*
 * Creates a user account after a chain of checks, each returning its own error code: a blank login
 * id, an existing login id, a password failing the strength rule, a full user table, and a
 * user-level authority with no units. The user row is then inserted in a transaction. After the
 * commit, the new user id is registered with the device manager together with the listed units.
 */
namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    using DeviceControl.Common;
    using DeviceControl.DataAccess;
    using DeviceControl.DataAccess.Command;
    using DeviceControl.DataAccess.Dao;
    using DeviceControl.DataAccess.Dto;
    using DeviceControl.Device;
    using System;
    using System.Data.Common;
    using System.Text.RegularExpressions;

    internal class UserAddProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            UserAddRequestCommand req = (UserAddRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            UserDao userDao = new UserDao(connection);
            // Trim means a login id made only of spaces counts as empty and returns eID_0002.
            if (String.IsNullOrEmpty(req.login_id.Trim()))
            {
                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_0002",
                    error_prop = "UserAdd.login_id"
                };
            }
            if (userDao.existUser(req.login_id, null))
            {
                return new ResponseErrorCommand()
                {
                    error_code = "eID_0004",
                    error_prop = "UserAdd.login_id"
                };
            }
            string regLarge = @"[A-Z]";
            string regSmall = @"[a-z]";
            string regNumber = @"[0-9]";
            string regChar = @"[~!@#$%^&*()_+\\\|}{\]\[<>,.\/?`]";
            // Unlike in the unit processors, the password here is always checked: it must be 8 to
            // 16 printable ASCII characters with at least three of upper case, lower case, digit
            // and a regChar symbol. Example: abc12345 has two kinds and is rejected, while
            // abc@1234 adds a symbol and passes.
            if (!Regex.IsMatch(req.login_password, @"^[!-~]+$")
                || req.login_password.Length < 8
                || req.login_password.Length > 16
                || (!Regex.IsMatch(req.login_password, regLarge) || !Regex.IsMatch(req.login_password, regSmall) || !Regex.IsMatch(req.login_password, regNumber))
                && (!Regex.IsMatch(req.login_password, regLarge) || !Regex.IsMatch(req.login_password, regSmall) || !Regex.IsMatch(req.login_password, regChar))
                && (!Regex.IsMatch(req.login_password, regLarge) || !Regex.IsMatch(req.login_password, regNumber) || !Regex.IsMatch(req.login_password, regChar))
                && (!Regex.IsMatch(req.login_password, regSmall) || !Regex.IsMatch(req.login_password, regNumber) || !Regex.IsMatch(req.login_password, regChar))
                )
            {
                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_0018",
                    error_prop = "UnitAdd.password"
                };
            }

            // Like the unit limit, this compares the user count for equality with 100.
            if (userDao.getUserCount() == 100)
            {
                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_0022",
                    error_prop = "UserAdd.user",
                };
            }

            // Authority id 3 must come with at least one unit. int.Parse throws on a non-numeric
            // id, and this call sits outside the try block.
            int userAuthUser = 3;
            if (int.Parse(req.m_user_authority_id) == userAuthUser
                && (req.m_unit_id_list.Length == 0))
            {
                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_0023",
                    error_prop = "UserAdd.user",
                };
            }

            DbTransaction transaction = null;
            int user_id = -1;
            try
            {
                transaction = connection.GetConnDB().BeginTransaction();
                // The password is passed to addUser exactly as received.
                user_id = userDao.addUser(req.login_id, req.login_password, req.m_user_authority_id, req.m_unit_id_list);
                transaction.Commit();
            }
            catch (Exception e)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Log.Error("UserAddProcessor.DoProcess", e);

                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_Internal"
                };
            }


            // This runs only after a successful commit, so user_id is the id returned by addUser
            // rather than the initial -1.
            DeviceManager.AddUserId(req.m_unit_id_list, user_id);
            return res;
        }
    }
}
