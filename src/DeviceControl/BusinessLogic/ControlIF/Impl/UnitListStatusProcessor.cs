/*
 * Streams the status of all devices. BeginProcess always succeeds and saves the request, and every
 * DoNotify then returns the device manager's current list status under that request's command.
 * EndProcess clears the saved request so notifications stop.
 */
namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    using DeviceControl.DataAccess;
    using DeviceControl.DataAccess.Command;
    using DeviceControl.Device;

    internal class UnitListStatusProcessor : IAsyncWithTimer_StopProcessor
    {
        /// <summary>
        /// Sets one second between notifications, reported from both BeginProcess and EndProcess.
        /// </summary>
        private const long intervalConst = 1000L;
        private CommandBase beginCommand;

        public CommandBase BeginProcess(CommandBase message, IDbConnection connection, out long interval)
        {
            interval = intervalConst;
            beginCommand = message;
            return new ResponseSuccessCommand();
        }

        public CommandBase DoNotify()
        {
            if (beginCommand == null)
            {
                return null;
            }
            else
            {
                return new ResponseSuccessCommand
                {
                    command = beginCommand.command,
                    data = DeviceManager.GetDeviceListStatus(),
                };
            }
        }

        public CommandBase EndProcess(CommandBase message, out long interval)
        {
            beginCommand = null;
            interval = intervalConst;
            return null;
        }
    }
}
