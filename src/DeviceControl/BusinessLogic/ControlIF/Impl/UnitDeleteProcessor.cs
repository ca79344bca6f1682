/*
 * Deletes one unit from the database inside a transaction. Only after the commit succeeds is the
 * unit removed from the device manager, so a failed delete leaves the live device registered and
 * returns eID_Internal.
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


    internal class UnitDeleteProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            UnitDeleteRequestCommand req = (UnitDeleteRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            UnitDao unitDao = new UnitDao(connection);
            DbTransaction transaction = null;
            try
            {
                transaction = connection.GetConnDB().BeginTransaction();

                unitDao.deleteUnit(req.m_unit_id);

                transaction.Commit();
            }
            catch (Exception e)
            {
                if (transaction != null)
                {
                    // Rolling back here undoes the delete; transaction is null only if
                    // BeginTransaction itself threw.
                    transaction.Rollback();
                }

                Log.Error("UnitDeleteProcessor.DoProcess", e);

                return new ResponseErrorCommand()
                {
                    command = req.command,
                    error_code = "eID_Internal"
                };
            }

            // RemoveDevices takes a list of DTOs, and a stub with only device_auto_id set
            // identifies the unit to drop.
            List<DeviceDto> deviceList = new List<DeviceDto>();
            DeviceDto device = new DeviceDto();
            device.device_auto_id = req.m_unit_id;
            deviceList.Add(device);
            DeviceManager.RemoveDevices(deviceList);
            return res;
        }
    }
}
