/*
 * Returns one page of users by handing page, query and data_num to the user DAO and placing its
 * record list in a success response; the request is not validated here.
 */
namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    using DeviceControl.DataAccess;
    using DeviceControl.DataAccess.Command;
    using DeviceControl.DataAccess.Dao;
    using DeviceControl.DataAccess.Dto;

    internal class UserListProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            UserListRequestCommand req = (UserListRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            RecordInfoListDto data = new UserDao(connection).getUserList(req.page, req.query, req.data_num);
            res.data = data;

            return res;
        }
    }
}
