/*
 * Renames a group and replaces its unit list. The checks mirror group creation except for the
 * count limit, since no group is added. The update runs inside a database transaction, and the
 * in-memory mapping is rebuilt only after the commit succeeds.
 */
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dao;
using DeviceControl.Device;
using System;
using System.Data.Common;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class GroupUpdateProcessor : IProcessor
    {

        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            GroupUpdateRequestCommand req = (GroupUpdateRequestCommand)message;
            ResponseSuccessCommand success = new ResponseSuccessCommand();
            GroupDao groupDao = new GroupDao(connection);
            if (string.IsNullOrEmpty(req.group_name.Trim()))
            {
                // 入力エラーチェック
                return new ResponseErrorCommand() { command = req.command, error_code = "eID_0002", error_prop = "GroupUpdate.group_name" };
            }
            // Passes the group's own id so that the name check can take the group being edited
            // into account, unlike the null passed when a group is added.
            if (groupDao.existGroup(req.group_name, req.m_group_id))
            {
                return new ResponseErrorCommand() { error_code = "eID_0004", error_prop = "GroupUpdate.group_name" };
            }
            // A group must keep at least one unit; an empty list fails with eID_0023.
            if (req.m_unit_id_list.Length == 0)
            {
                return new ResponseErrorCommand() { command = req.command, error_code = "eID_0023", error_prop = "GroupUpdate.group" };
            }

            DbTransaction Tran = null;
            try
            {
                Tran = connection.GetConnDB().BeginTransaction();
                // グループ情報更新要求
                // グループ情報管理の更新
                // グループ-ユニット対応管理の再登録
                groupDao.updateGroup(req.m_group_id, req.group_name, req.m_unit_id_list);
                Tran.Commit();
            }
            catch (Exception e)
            {
                if (Tran != null)
                {
                    Tran.Rollback();
                }
                Common.Log.Error("GroupUpdateProcessor.DoProcess", e);
                return new ResponseErrorCommand() { command = req.command, error_code = "eID_Internal" };
            }

            // グループ管理
            DeviceManager.DeleteGroupId(req.m_group_id);
            // Follows DeleteGroupId so that the old unit links for this id are cleared first and
            // only the new list stays linked to it.
            DeviceManager.AddGroupId(req.m_unit_id_list, req.m_group_id);

            return success;
        }
    }
}
