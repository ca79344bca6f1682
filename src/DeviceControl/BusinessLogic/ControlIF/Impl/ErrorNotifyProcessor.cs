/*
 * Reports device error information on a one-second-class timer: BeginProcess only records the
 * begin command, and while it is set each DoNotify returns the whole list from
 * DeviceManager.GetErrorInfoList under that command's name. EndProcess clears the command, which
 * stops further notifications.
 */
using System.Collections.Generic;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.Device;
using DeviceControl.DataAccess.Dto;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class ErrorNotifyProcessor : IAsyncWithTimer_StopProcessor
    {

        private const long intervalConst = 1000;
        private CommandBase beginCommand;

        #region IAsyncWithTimer_StopProcessor
        public CommandBase BeginProcess(CommandBase message, IDbConnection connection, out long interval)
        {
            interval = intervalConst;
            this.beginCommand = message;
            ResponseSuccessCommand success = new ResponseSuccessCommand();
            return success;
        }

        public CommandBase DoNotify()
        {
            if (beginCommand == null)
                return null;

            // The full list is sent on every tick, whether or not it has changed since the last
            // one.
            List<ErrorNotifyDto> dtos = DeviceManager.GetErrorInfoList();
            ResponseSuccessCommand success = new ResponseSuccessCommand();

            success.command = this.beginCommand.command;
            success.data = dtos;

            return success;
        }

        public CommandBase EndProcess(CommandBase message, out long interval)
        {
            beginCommand = null;
            interval = intervalConst;
            return null;
        }
        #endregion

    }
}
