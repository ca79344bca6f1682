/*
 * Registers a new unit. It rejects a duplicate IP address and port, an invalid password and a full
 * unit table, then encrypts the password and inserts the unit in a transaction. After the commit
 * the unit is handed to the device manager, and the request waits for the unit's first current
 * data, which becomes the response payload.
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
    using System.Threading;
    using System.Text.RegularExpressions;

    internal class UnitAddProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            UnitAddRequestCommand req = (UnitAddRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            UnitDao unitDao = new UnitDao(connection);
            if (unitDao.existIPAndPort(req.ip_address, req.port, null))
            {
                return new ResponseErrorCommand()
                {
                    error_code = "eID_0032"
                };
            }
            string regLarge = @"[A-Z]";
            string regSmall = @"[a-z]";
            string regNumber = @"[0-9]";
            string regChar = @"[~!@#$%^&*()_+\\\|}{\]\[<>,.\/?`]";
            // A password is optional; when given, it must be 8 to 16 printable ASCII characters (!
            // through ~) and hold at least three of four kinds: upper case, lower case, digit, and
            // a symbol from regChar. Each bracketed group is true when one kind of a triple is
            // missing, and all four groups must be true to reject. Example: Abcdefg1 passes with
            // three kinds, abcdefg1 fails with two, and a hyphen counts toward no kind.
            if (!string.IsNullOrEmpty(req.password))
            {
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
                        error_prop = "UnitAdd.unit"
                    };
                }
            }

            // The limit is an equality test of the current unit count against 100, returning
            // eID_0022.
            if (unitDao.getUnitCount() == 100)
            {
                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_0022",
                    error_prop = "UnitAdd.unit",
                };
            }

            DbTransaction transaction = null;
            int unit_id = -1;
            try
            {
                transaction = connection.GetConnDB().BeginTransaction();

                req.password = SecurityUtil.PWEncryptByAES(req.password,
                    "<SECRET_KEY>",
                    "<PASSWORD_HASH>");
                unit_id = unitDao.addUnit(req.ip_address, req.port, req.password, req.exit_unit_count, req.unit_name);
                transaction.Commit();
            }
            catch (Exception e)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Log.Error("UnitAddProcessor.DoProcess", e);

                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_Internal"
                };
            }

            DeviceDao deviceDao = new DeviceDao(connection);
			DeviceManager.AddDevices(deviceDao.getOneUnitInfo(unit_id));

            // Waits up to 300 times 100 ms, about 30 seconds, for the new unit's current data. If
            // none comes, res.data stays null and success is still returned.
            for (int i = 0; i < 300; i++)
            {
                Thread.Sleep(100);
				res.data = DeviceManager.GetCurrentData(unit_id, true);
                if (res.data != null)
                {
                    break;
                }
            }

            return res;
        }
    }
}
