/*
 * Builds the response for a unit-assignment screen. It loads every selectable unit, then loads the
 * units already selected by either a user or a group, and returns both lists together in one
 * successful response.
 */
namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    using DeviceControl.DataAccess;
    using DeviceControl.DataAccess.Command;
    using DeviceControl.DataAccess.Dao;
    using DeviceControl.DataAccess.Dto;
    using System.Collections;

    internal class AllUnitListProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            AllUnitListRequestCommand req = (AllUnitListRequestCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            ArrayList unselect_units = new UnitDao(connection).getALLSelectableUnitList();
            ArrayList select_units;
            // Category 0 reads the selection of the user numbered object_no. Any other value reads
            // it from the group with that number.
            if (req.object_category == 0)
            {
                select_units = new UserDao(connection).getSelectedUnitList(req.object_no);
            }
            else
            {
                select_units = new GroupDao(connection).getSelectedUnitList(req.object_no);
            }

            // The selected units are passed first and the selectable units second, both converted
            // to plain object arrays.
            AllUnitListDto data = new AllUnitListDto(select_units.ToArray(), unselect_units.ToArray());
            res.data = data;

            return res;
        }
    }
}
