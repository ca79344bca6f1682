/*
 * Runs a polled channel level session for one unit. BeginProcess sends the begin command to the
 * device, each DoNotify reads the DataStatus flags and, once level data is updated with result 0,
 * fetches the mic information array, and EndProcess sends the same command back with type "end".
 * Only one session is held at a time, and chLock guards replacing or clearing beginCommand.
 */
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Dto;
using DeviceControl.DataAccess.Command;
using DeviceControl.Device;
using DeviceControl.Device.Wrapper;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class ChannelLevelProcessor : IAsyncWithTimer_StopProcessor
    {
        /// <summary>
        /// Interval returned through the out parameter while a session is active; failed starts and
        /// ends with no session report 0 instead.
        /// </summary>
        private const long intervalConst = 100;
        private ChannelLevelBeginCommand beginCommand;
        private CommandBase dataStatusCommand;

        private object chLock = new object();

        #region IAsyncWithTimer_StopProcessor
        public CommandBase BeginProcess(CommandBase message, IDbConnection connection, out long interval)
        {
            interval = intervalConst;

            ChannelLevelBeginCommand req = (ChannelLevelBeginCommand)message;

            lock (chLock)
            {
                // A new begin replaces any running session: the old command is first sent again
                // with type "end" so its unit stops, and only then is the new request stored.
                if (beginCommand != null)
                {
                    beginCommand.type = "end";
                    DeviceManager.SetParam((int)beginCommand.m_unit_id, beginCommand);
                }
                this.beginCommand = req;
            }

            int error = DeviceManager.SetParam((int)beginCommand.m_unit_id, beginCommand);
            if (error != 0)
            {
                // On a device error the session is dropped, so later DoNotify calls return null,
                // and interval 0 goes back with the error.
                interval = 0;
                beginCommand = null;
                return new ResponseErrorCommand() { error_code = "eID_No_Message"};
            }
            // Query object for GetParam that reads the status flags, while passing beginCommand to
            // GetParam fetches the data itself.
            this.dataStatusCommand = new CommandBase() { command = "DataStatus"};
            ResponseSuccessCommand success = new ResponseSuccessCommand();
            return success;
        }

        public CommandBase DoNotify()
        {
            if (beginCommand == null)
                return null;

            sPMDC_SND_DataStatus dataStatus = (sPMDC_SND_DataStatus)DeviceManager.GetParam((int)beginCommand.m_unit_id, this.dataStatusCommand);

            Common.Log.Debug("*** ChennalLevel dataStatus.levelInform.isUpdated : " + dataStatus.levelInform.isUpdated + "; dataStatus.levelInform.result : " + dataStatus.levelInform.result);

            // Null means there is nothing to report on this tick: the data is fetched only after
            // levelInform shows an update with result 0.
            if (dataStatus.levelInform.result != 0 || !dataStatus.levelInform.isUpdated)
                return null;


            MicInfoDto[] data = (MicInfoDto[])DeviceManager.GetParam((int)beginCommand.m_unit_id, this.beginCommand);

            if (data == null)
                return null;

            ResponseSuccessCommand success = new ResponseSuccessCommand()
            {
                command = beginCommand.command,
                data = data,
            };

            return success;
        }

        public CommandBase EndProcess(CommandBase message, out long interval)
        {
            bool needExec = false;
            lock (chLock)
            {
                if (beginCommand != null)
                {
                    beginCommand.type = "end";
                    DeviceManager.SetParam((int)beginCommand.m_unit_id, beginCommand);
                    beginCommand = null;
                    dataStatusCommand = null;
                    needExec = true;
                }
            }

            // needExec records inside the lock whether a session was ended, so the interval is
            // chosen afterwards: 100 when one was stopped, 0 when there was none.
            if (!needExec)
            {
                interval = 0;
            }
            else
            {
                interval = intervalConst;
            }

            return null;
        }
        #endregion

    }
}
