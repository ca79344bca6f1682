/*
 * Updates a unit's address, port, password and exit unit count. It refuses an IP address and port
 * pair that existIPAndPort reports as taken and checks any new password with the same rule as unit
 * registration, then writes the change in a transaction. After the commit the unit is removed from
 * and re-added to the device manager, which reloads it from the database so the manager holds the
 * updated settings.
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
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Text.RegularExpressions;

    internal class UnitUpdateProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            UnitUpdateRequestCommand req = (UnitUpdateRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            UnitDao unitDao = new UnitDao(connection);
            if (unitDao.existIPAndPort(req.ip_address, req.port, req.m_unit_id))
            {
                // This early return sets no command field, unlike the other error responses in
                // this method.
                return new ResponseErrorCommand()
                {
                    error_code = "eID_0032"
                };
            }

            // An empty or null password skips validation. Otherwise it must be 8 to 16 characters
            // in ! to ~ and contain at least three of upper case, lower case, digit and a regChar
            // symbol. For example, Passw0rd has three kinds and passes, while PASSWORD1 has two
            // and fails.
            if (!String.IsNullOrEmpty(req.password))
            {
                string regLarge = @"[A-Z]";
                string regSmall = @"[a-z]";
                string regNumber = @"[0-9]";
                string regChar = @"[~!@#$%^&*()_+\\\|}{\]\[<>,.\/?`]";
                if (!Regex.IsMatch(req.password, @"^[!-~]+$")
                    || req.password.Length < 8
                    || req.password.Length > 16
                    || (!Regex.IsMatch(req.password, regLarge) || !Regex.IsMatch(req.password, regSmall) || !Regex.IsMatch(req.password, regNumber))
                    && (!Regex.IsMatch(req.password, regLarge) || !Regex.IsMatch(req.password, regSmall) || !Regex.IsMatch(req.password, regChar))
                    && (!Regex.IsMatch(req.password, regLarge) || !Regex.IsMatch(req.password, regNumber) || !Regex.IsMatch(req.password, regChar))
                    && (!Regex.IsMatch(req.password, regSmall) || !Regex.IsMatch(req.password, regNumber) || !Regex.IsMatch(req.password, regChar))
                    )
                {
                    return new ResponseErrorCommand()
                    {
                        command = req.command,
                        error_code = "eID_0018",
                        error_prop = "UnitAdd.password"
                    };
                }
            }

            DbTransaction transaction = null;
            try
            {
                transaction = connection.GetConnDB().BeginTransaction();

                // An empty or null password is normalized to an empty string rather than
                // encrypted, so updateUnit receives either the encrypted form or an empty value.
                if (!String.IsNullOrEmpty(req.password))
                {
                    req.password = SecurityUtil.PWEncryptByAES(req.password,
                        "<SECRET_KEY>",
                        "<PASSWORD_HASH>");
                }
                else
                {
                    req.password = "";
                }

                unitDao.updateUnit(req.m_unit_id, req.ip_address, req.port, req.password, req.exit_unit_count);

                transaction.Commit();
            }
            catch (Exception e)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Log.Error("UnitUpdateProcessor.DoProcess", e);

                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_Internal"
                };
            }

            List<DeviceDto> deviceList = new List<DeviceDto>();
            DeviceDto device = new DeviceDto();
            device.device_auto_id = req.m_unit_id;
            deviceList.Add(device);
            // The remove-and-add happens only after a successful commit, and getOneUnitInfo reads
            // the row just written.
            DeviceManager.RemoveDevices(deviceList);
            DeviceManager.AddDevices(new DeviceDao(connection).getOneUnitInfo(req.m_unit_id.Value));
            return res;
        }
    }
}
