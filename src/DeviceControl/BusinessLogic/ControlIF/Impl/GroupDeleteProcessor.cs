/*
 * Deletes a group by id inside a database transaction, rolling back and returning eID_Internal on
 * any exception. Only after the commit succeeds is the id removed from DeviceManager, so the
 * in-memory mapping stays in step with the stored data. The request is not checked before the
 * delete.
 */
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dao;
using DeviceControl.Device;
using System;
using System.Data.Common;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class GroupDeleteProcessor : IProcessor
    {

        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            GroupDeleteRequestCommand req = (GroupDeleteRequestCommand)message;
            ResponseSuccessCommand success = new ResponseSuccessCommand();
            GroupDao groupDao = new GroupDao(connection);

            DbTransaction Tran = null;
            try
            {
                Tran = connection.GetConnDB().BeginTransaction();
                // グループ情報削除要求
                groupDao.deleteGroup(req.m_group_id);
                Tran.Commit();
            }
            catch (Exception e)
            {
                if (Tran != null)
                {
                    Tran.Rollback();
                }
                Common.Log.Error("GroupDeleteProcessor.DoProcess", e);

                return new ResponseErrorCommand() { command = req.command, error_code = "eID_Internal" };
            }

            // グループ管理

            DeviceManager.DeleteGroupId(req.m_group_id);

            return success;
        }
    }
}
