/*
 * Answers a paged group-list request by passing the page, query text and data_num straight to the
 * group DAO and wrapping its result in a success response, with no checks of its own.
 */
namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    using DeviceControl.DataAccess;
    using DeviceControl.DataAccess.Command;
    using DeviceControl.DataAccess.Dao;
    using DeviceControl.DataAccess.Dto;

    internal class GroupListProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            GroupListRequestCommand req = (GroupListRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            RecordInfoListDto data = new GroupDao(connection).getGroupList(req.page, req.query, req.data_num);
            res.data = data;

            return res;
        }
    }
}
