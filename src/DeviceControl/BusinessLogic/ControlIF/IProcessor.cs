/*
 * Contract for processors that handle one request command synchronously and return the response
 * command.
 */
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;

namespace DeviceControl.BusinessLogic.ControlIF {
    interface IProcessor {
        CommandBase DoProcess(CommandBase message, IDbConnection connection);
    }
}
