/*
 * Returns the list of all groups from GroupDao as the data of a success response. The request
 * carries nothing that is used.
 */
using System.Collections;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dao;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class GroupInfoListProcessor : IProcessor
    {

        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            // The cast is kept only so that a message of the wrong type throws here.
            _ = (GroupInfoListRequestCommand)message;
            ResponseSuccessCommand success = new ResponseSuccessCommand();
            GroupDao groupDao = new GroupDao(connection);

            // グループ一覧取得
            ArrayList groupList = groupDao.getGroupList();

            success.data = groupList;

            return success;
        }
    }
}
