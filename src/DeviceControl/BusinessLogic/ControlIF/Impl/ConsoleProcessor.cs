/*
 * Runs a polled console session for one unit. BeginProcess sends the begin command and, on
 * success, prepares a DataStatus query. Each DoNotify checks the testCommand flags and, once they
 * show an update with result 0, fetches a ConsoleDto tagged with the unit id. EndProcess returns a
 * success naming the command and clears the stored state without sending anything to the device.
 */
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.Device;
using DeviceControl.Device.Wrapper;
using DeviceControl.DataAccess.Dao;
using DeviceControl.DataAccess.Dto;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class ConsoleProcessor : IAsyncWithTimer_StopProcessor
    {
        private const long intervalConst = 100;
        private ConsoleBeginCommand beginCommand;
        private CommandBase dataStatusCommand;

        #region IAsyncWithTimer_StopProcessor
        public CommandBase BeginProcess(CommandBase message, IDbConnection connection, out long interval)
        {
            interval = intervalConst;

            this.beginCommand = (ConsoleBeginCommand)message;

            ResponseSuccessCommand success = new ResponseSuccessCommand();

            int error = DeviceManager.SetParam((int)beginCommand.m_unit_id, beginCommand);

            if (error != 0)
            {
                // A failed SetParam clears the session, so later DoNotify calls return null.
                interval = 0;
                beginCommand = null;
                return new ResponseErrorCommand();
            }
            this.dataStatusCommand = new CommandBase() { command = "DataStatus"};
            return success;
        }

        public CommandBase DoNotify()
        {
            if (beginCommand == null)
                return null;

            sPMDC_SND_DataStatus dataStatus = (sPMDC_SND_DataStatus)DeviceManager.GetParam((int)beginCommand.m_unit_id, this.dataStatusCommand);

            // No data is read until testCommand reports an update with result 0; null means
            // nothing to send on this tick.
            if (dataStatus.testCommand.result != 0 || !dataStatus.testCommand.isUpdated)
                return null;

            ConsoleDto dto = (ConsoleDto)DeviceManager.GetParam((int)beginCommand.m_unit_id, this.beginCommand);

            if (dto == null)
                return null;

            // Stamps the unit id onto the DTO; the cast above already required m_unit_id to have a
            // value.
            dto.m_unit_id = beginCommand.m_unit_id.Value;


            ResponseSuccessCommand success = new ResponseSuccessCommand()
            {
                command = beginCommand.command,
                data = dto,
            };
            return success;
        }

        public CommandBase EndProcess(CommandBase message, out long interval)
        {
            // Ending with no active session returns null but still reports the normal 100
            // interval.
            if (beginCommand == null)
            {
                interval = intervalConst;
                return null;
            }

            ResponseSuccessCommand success = new ResponseSuccessCommand();

            success.command = this.beginCommand.command;

            beginCommand = null;
            interval = intervalConst;
            dataStatusCommand = null;

            return success;
        }
        #endregion

    }
}
