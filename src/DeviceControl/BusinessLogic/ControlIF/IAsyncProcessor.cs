/*
 * Contract for command processors that reply at once and send later results through the supplied
 * notify callback.
 */
using System;
using System.Threading.Tasks;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;

namespace DeviceControl.BusinessLogic.ControlIF {
    interface IAsyncProcessor {
        CommandBase DoProcess(CommandBase message, IDbConnection connection, Func<CommandBase, Task> notifyFunc);
    }
}
