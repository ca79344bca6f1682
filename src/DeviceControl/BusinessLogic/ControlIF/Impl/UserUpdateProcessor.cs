/*
 * Validates and saves a change to a user's login id, password, authority and viewable units, then
 * updates the device manager's user-to-unit mapping. The request must pass four checks in order: a
 * non-blank login id, a login id not used by another user, the password policy, and the unit-list
 * rule for authority 3. Each failing check returns its own error code. The database write runs
 * inside a transaction begun on the shared connection. The device manager mapping is changed only
 * after the commit succeeds.
 */
using System;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Dao;
using DeviceControl.DataAccess.Command;

namespace DeviceControl.BusinessLogic.ControlIF.Impl {
    class UserUpdateProcessor : IProcessor {

        #region "IProcessor[メンバー]"

        public CommandBase DoProcess(CommandBase message, IDbConnection connection) {
            UserUpdateRequestCommand requestCommand = (UserUpdateRequestCommand)message;

            ResponseSuccessCommand resSuccess = new ResponseSuccessCommand();

            UserDao userDao = new UserDao(connection);

            // Trim is called on login_id directly, so this check assumes login_id is not null.
            // Whitespace-only ids are rejected as empty.
            if (String.IsNullOrEmpty(requestCommand.login_id.Trim())) {
                return new ResponseErrorCommand() {
                    command = requestCommand.command,
                    error_code = "eID_0002"
                   ,error_prop = "UserUpdate.login_id"
                };
            }

            // m_user_id is passed with the login id, so the duplicate check can leave out the user
            // being edited.
            if (userDao.existUser(requestCommand.login_id, requestCommand.m_user_id)) {
                return new ResponseErrorCommand() {
                    error_code = "eID_0004"
                   ,error_prop = "UserUpdate.login_id"
                };
            }

            String strUpper = "[A-Z]";
            String strLower = "[a-z]";
            String strDigit = "[0-9]";
            // The symbol class is written as a regular expression inside a C# string. The doubled
            // backslashes escape the backslash, the brackets and the slash inside the character
            // class.
            String strSymbol = "[~!@#$%^&*()_+\\\\|}{\\]\\[<>,.\\/?`]";

            // パスワード条件
            //  ・アルファベット大文字・小文字・数字・記号から、3種類以上を使用。
            //  ・8桁以上、16桁以内
            if (!System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, "^[!-~]+$") ||
                (requestCommand.login_password.Length < 8 || requestCommand.login_password.Length > 16) ||
                (!System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strUpper) ||
                 !System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strLower) ||
                 !System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strDigit)) &&
                (!System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strUpper) ||
                 !System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strLower) ||
                 !System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strSymbol)) &&
                (!System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strUpper) ||
                 !System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strDigit) ||
                 !System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strSymbol)) &&
                (!System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strLower) ||
                 !System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strDigit) ||
                 !System.Text.RegularExpressions.Regex.IsMatch(requestCommand.login_password, strSymbol))) {
                return new ResponseErrorCommand() {
                    command = requestCommand.command,
                    error_code = "eID_0018"
                   ,error_prop = "UserUpdate.login_id"
                };
            }

            //権限条件
            //・3の場合は閲覧する機器を1つ以上指定しなければならない。
            int operating_user = 3;
            // Int32.Parse throws on a non-numeric authority id. This check runs before the try
            // block, so such a failure leaves the method as an exception rather than an error
            // response.
            if (Int32.Parse(requestCommand.m_user_authority_id) == operating_user
                && requestCommand.m_unit_id_list.Length == 0) {
                    return new ResponseErrorCommand() {
                        command = requestCommand.command,
                        error_code = "eID_0023"
                        ,error_prop = "UserUpdate.user"
                    };
            }

            // Any exception between BeginTransaction and Commit rolls the transaction back and
            // returns eID_Internal, and the device manager mapping below is then left unchanged.
            System.Data.Common.DbTransaction transaction = null;
            try {
                transaction = connection.GetConnDB().BeginTransaction();

                userDao.updateUser(requestCommand.m_user_id, requestCommand.login_id, requestCommand.login_password, requestCommand.m_user_authority_id, requestCommand.m_unit_id_list);

                transaction.Commit();
            }
            catch (Exception e) {
                if (transaction != null) {
                    transaction.Rollback();
                }
                Common.Log.Error("UserDeleteProcessor.DoProcess", e);

                return new ResponseErrorCommand() {
                    command = requestCommand.command,
                    error_code = "eID_Internal",
                };
            }

            // DeleteUserId runs before AddUserId, so the device manager drops this user id before
            // it is added again for the units in the new list.
            DeviceControl.Device.DeviceManager.DeleteUserId(requestCommand.m_user_id);
            DeviceControl.Device.DeviceManager.AddUserId(requestCommand.m_unit_id_list, requestCommand.m_user_id);

            return resSuccess;
        }

        #endregion
    }
}
