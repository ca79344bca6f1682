/*
 * Contract for timed processors: BeginProcess starts the work and returns an interval, DoNotify is
 * called while it runs, and EndProcess stops it and returns an interval.
 */
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;

namespace DeviceControl.BusinessLogic.ControlIF {
    interface IAsyncWithTimer_StopProcessor {
        //開始
        CommandBase BeginProcess(CommandBase message, IDbConnection connection, out long interval);
        //実行中
        CommandBase DoNotify();
        //終了
        CommandBase EndProcess(CommandBase message, out long interval);
    }
}
