/*
 * Handles a login request by checking the credentials and returning a success response that
 * carries the login data. The password arrives encrypted and is decrypted first. Blank input and
 * unknown users become error responses. For a valid user the code sets the page to open next and
 * the initial-password marker. It then picks one IPv4 address of the host to report as self_ip.
 */
using System;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dao;

namespace DeviceControl.BusinessLogic.ControlIF.Impl {
    class LoginProcessor : IProcessor {

        #region "IProcessor[メンバー]"

        public CommandBase DoProcess(CommandBase message, IDbConnection connection) {
            LoginRequestCommand requestCommand = (LoginRequestCommand)message;
            ResponseSuccessCommand resSuccess = new ResponseSuccessCommand();

            // The password is decrypted in place on the request, so every later check, including
            // the default-pair comparison, sees the plain text.
            requestCommand.password = Common.SecurityUtil.DecryptByAES(requestCommand.password);

            // Input made only of whitespace counts as empty, so "  " gives eID_0002 just as null
            // does.
            if (requestCommand.username == null || String.IsNullOrEmpty(requestCommand.username.Trim())
                || requestCommand.password == null || String.IsNullOrEmpty(requestCommand.password.Trim())) {
                return new ResponseErrorCommand() {
                    error_code = "eID_0002"
                   ,error_prop = "Login.name_pass"
                };
            }

            UserDao dao = new UserDao(connection);
            // A null result means no matching user for this name and password pair, which gives
            // the generic eID_0001 error.
            DataAccess.Dto.LoginDto login = dao.getLoginInfo(requestCommand.username, requestCommand.password);
            if (login == null) {
                return new ResponseErrorCommand() {
                    error_code = "eID_0001"
                };
            }
            resSuccess.data = login;

            login.conn_mode = (int)Definition.DEVICE_USE.MODEM;
            if (login.role != Definition.ROLE.SYSTEM_MANAGE && login.conn_mode != (int)Definition.DEVICE_USE.MODEM) {
                return new ResponseErrorCommand() {
                    error_code = "eID_Role"
                };
            }

            if(login.conn_mode == (int)Definition.DEVICE_USE.MODEM) {
                login.jump_page = Definition.LOGIN.JUMP_TO_COMMUNICATION_PAGE;
                // A system manager who logs in while the device manager holds zero devices is sent
                // to the wired communication settings page instead of the communication page.
                if (DeviceControl.Device.DeviceManager.DeviceCount() == 0 && login.role == Definition.ROLE.SYSTEM_MANAGE) {
                    login.jump_page = Definition.LOGIN.JUMP_TO_WIRED_COMM_SETTING_PAGE;
                }
            }
            
            String defaultID = "Admin";
            String defaultPW = "Admin12345";
            // String.Equals is an exact, case-sensitive comparison, so only an exact match of both
            // the built-in name and the built-in password sets init_user_password to 0. Anything
            // else sets it to 1.
            if (defaultID.Equals(requestCommand.username) && defaultPW.Equals(requestCommand.password)) {
                login.init_user_password = 0;
            }
            else {
                login.init_user_password = 1;
            }

            // self_ip stays empty when the host has no addresses or no IPv4 addresses.
            login.self_ip = "";
            System.Net.IPAddress[] ipAry = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
            if (ipAry != null && ipAry.Length > 0) {
                System.Collections.Generic.List<String> ipStringList = new System.Collections.Generic.List<String>();
                foreach (System.Net.IPAddress target in ipAry) {
                    // Only IPv4 addresses are kept, so IPv6 entries never become self_ip.
                    if (target.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
                        ipStringList.Add(target.ToString());
                    }
                }
                if (ipStringList.Count > 0) {
                    String tempIP;
                    // Selection order: first the earliest address with the NETWORK_SEGMENT_1
                    // prefix, then the earliest matching any of segments 2 to 4, and otherwise the
                    // first IPv4 address in resolver order. For example, with addresses [A, B],
                    // where only B has the segment 1 prefix, B is chosen.
                    tempIP = ipStringList.Find(delegate (String item) {
                        return item.StartsWith(Definition.LOGIN.NETWORK_SEGMENT_1);
                    });
                    if (tempIP != null) {
                        login.self_ip = tempIP;
                        return resSuccess;
                    }

                    tempIP = ipStringList.Find(delegate (String item) {
                        return item.StartsWith(Definition.LOGIN.NETWORK_SEGMENT_2)
                            || item.StartsWith(Definition.LOGIN.NETWORK_SEGMENT_3)
                            || item.StartsWith(Definition.LOGIN.NETWORK_SEGMENT_4);
                    });
                    if (tempIP != null) {
                        login.self_ip = tempIP;
                        return resSuccess;
                    }
                    login.self_ip = ipStringList[0];
                }
            }

            return resSuccess;
        }

        #endregion
    }
}
