/*
 * Answers a paged unit-list request by forwarding page, query and data_num to the unit DAO and
 * returning its record list in a success response, with no checks of its own.
 */
namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    using DeviceControl.DataAccess;
    using DeviceControl.DataAccess.Command;
    using DeviceControl.DataAccess.Dao;
    using DeviceControl.DataAccess.Dto;

    internal class UnitListProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            UnitListRequestCommand req = (UnitListRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            RecordInfoListDto data = new UnitDao(connection).getUnitList(req.page, req.query, req.data_num);
            res.data = data;

            return res;
        }
    }
}
