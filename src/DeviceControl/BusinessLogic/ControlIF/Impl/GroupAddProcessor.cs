/*
 * Creates a group for a list of units. It checks the request in order (blank name, duplicate name,
 * group count, empty unit list), inserts the group inside a database transaction, and registers
 * the new group id with DeviceManager only after the commit succeeds. Any exception during the
 * insert is rolled back, logged and returned as eID_Internal.
 */
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dao;
using DeviceControl.Device;
using System;
using System.Data.Common;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class GroupAddProcessor : IProcessor
    {

        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            GroupAddRequestCommand req = (GroupAddRequestCommand)message;
            ResponseSuccessCommand success = new ResponseSuccessCommand();
            GroupDao groupDao = new GroupDao(connection);
            // Trimming makes a name made only of spaces fail as blank, with eID_0002.
            if (string.IsNullOrEmpty(req.group_name.Trim()))
            {
                // 入力エラーチェック
                return new ResponseErrorCommand() { command = req.command, error_code = "eID_0002", error_prop = "GroupAdd.group_name" };
            }
            if (groupDao.existGroup(req.group_name, null))
            {
                return new ResponseErrorCommand() { error_code = "eID_0004", error_prop = "GroupAdd.group_name" };
            }
            // The limit check compares for equality, so a new group is refused when the stored
            // count is exactly 100.
            if (groupDao.getGroupCount() == 100)
            {
                return new ResponseErrorCommand() { command = req.command, error_code = "eID_0022", error_prop = "GroupAdd.group" };
            }
            if (req.m_unit_id_list.Length == 0)
            {
                return new ResponseErrorCommand() { command = req.command, error_code = "eID_0023", error_prop = "GroupAdd.group" };
            }
            DbTransaction Tran = null;
            // Stays -1 unless addGroup returns; it is only used after a successful commit.
            int iGroupId = -1;
            try
            {
                Tran = connection.GetConnDB().BeginTransaction();
                // グループ情報追加要求
                iGroupId = groupDao.addGroup(req.group_name, req.m_unit_id_list);
                Tran.Commit();
            }
            catch (Exception e)
            {
                if (Tran != null)
                {
                    Tran.Rollback();
                }
                Common.Log.Error("GroupAddProcessor.DoProcess", e);

                return new ResponseErrorCommand() { command = req.command, error_code = "eID_Internal" };
            }

            // グループ管理

            DeviceManager.AddGroupId(req.m_unit_id_list, iGroupId);

            return success;
        }
    }
}
