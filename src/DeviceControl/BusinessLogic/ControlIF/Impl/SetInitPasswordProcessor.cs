/*
 * Sets a new initial password on one unit, both on the live device and in the database. It first
 * re-registers the unit with the device manager and waits briefly for its data. It then decrypts
 * the incoming password, re-encrypts it in the stored form and pushes it to the device. Only if
 * the device accepts it is the password written to the unit row inside a transaction, after which
 * a final remove-and-add reloads the unit from the database.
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

    class SetInitPasswordProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            SetInitPasswordRequestCommand req = (SetInitPasswordRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            UnitDao unitDao = new UnitDao(connection);
            DeviceDao deviceDao = new DeviceDao(connection);

            DeviceDto device = null;
            DbTransaction transaction = null;
            try
            {
                // 機器情報更新
                List<DeviceDto> deleteList = new List<DeviceDto>();
                device = new DeviceDto();
                device.device_auto_id = req.m_unit_id;
                deleteList.Add(device);
                // Removing then adding the unit makes the manager drop its current entry and
                // rebuild it from the row read by getOneUnitInfo. The stub passed to RemoveDevices
                // has only device_auto_id filled in.
                DeviceManager.RemoveDevices(deleteList);
                DeviceManager.AddDevices(deviceDao.getOneUnitInfo(req.m_unit_id.Value));

                object MData = null;
                // Polls up to 30 times at 100 ms, about 3 seconds, until the device reports
                // current data; the code continues whether or not data arrived.
                for (int i = 0; i < 30; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    MData = DeviceManager.GetCurrentData(device.device_auto_id.Value, true);
                    if (MData != null)
                    {
                        break;
                    }
                }
                // ここまで

                //機器のパスワードを置き換える
                string tmpPass = Common.SecurityUtil.DecryptByAES(req.password);
                // A non-zero return from the device rejects the change with eID_0025 before any
                // transaction is opened, so the database keeps the old password and the final
                // re-registration below is skipped.
                if (DeviceManager.SetDeviceInitPassword(req.m_unit_id.Value,
                    SecurityUtil.PWEncryptByAES(tmpPass,
                     "<SECRET_KEY>",
                     "<PASSWORD_HASH>")) != 0)
                {
                    return new ResponseErrorCommand()
                    {
                        error_code = "eID_0025"
                    };
                }

                //DataBaseの書き換え
                transaction = connection.GetConnDB().BeginTransaction();
                unitDao.updateUnitPW(req.m_unit_id, SecurityUtil.PWEncryptByAES(tmpPass,
                     "<SECRET_KEY>",
                     "<PASSWORD_HASH>"));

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



            // 機器情報更新
            List<DeviceDto> deviceList = new List<DeviceDto>();
            device = new DeviceDto();
            device.device_auto_id = req.m_unit_id;
            deviceList.Add(device);
            DeviceManager.RemoveDevices(deviceList);
            DeviceManager.AddDevices(deviceDao.getOneUnitInfo(req.m_unit_id.Value));

            return res;

        }
    }
}
