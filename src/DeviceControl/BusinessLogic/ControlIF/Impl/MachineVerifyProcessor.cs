/*
 * Runs a time-based machine verify session. BeginProcess refuses to start while a session exists,
 * sends the command and records the start time. DoNotify returns the command itself as data once
 * more than five whole seconds have passed, and EndProcess sends the command with type "end" and
 * clears both fields.
 */
using System;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.Device;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class MachineVerifyProcessor : IAsyncWithTimer_StopProcessor
    {
        private const long intervalConst = 1000;

        private MachineVerifyBeginCommand beginCommand;
        /// <summary>
        /// Start time in ticks; 0 means no session is timing, and DoNotify checks it along with
        /// beginCommand.
        /// </summary>
        private long beginTime = 0;

        #region IAsyncWithTimer_StopProcessor
        public CommandBase BeginProcess(CommandBase message, IDbConnection connection, out long interval)
        {

            // Only one verification can run at a time; a second begin gets eID_Internal and
            // interval 0.
            if (beginCommand != null)
            {
                interval = 0;
                return new ResponseErrorCommand() { error_code = "eID_Internal" };
            }

            interval = intervalConst;

            this.beginCommand = (MachineVerifyBeginCommand)message;
            this.beginTime = DateTime.Now.Ticks;
            int error = DeviceManager.SetParam((int)beginCommand.m_unit_id, beginCommand);
            if (error != 0)
            {
                interval = 0;
                beginCommand = null;
                beginTime = 0;
                return new ResponseErrorCommand();
            }
            ResponseSuccessCommand success = new ResponseSuccessCommand();
            return success;

        }

        public CommandBase DoNotify()
        {
            if (beginCommand == null || beginTime == 0)
                return null;

            // Integer division counts whole seconds, so 5.9 s gives 5 and no notification, while
            // 6.0 s gives 6 and notifies. Every later tick notifies again until EndProcess.
            if ((DateTime.Now.Ticks - beginTime) / TimeSpan.TicksPerSecond > 5)
            {
                ResponseSuccessCommand success = new ResponseSuccessCommand();

                success.command = this.beginCommand.command;
                success.data = this.beginCommand;

                return success;
            }
            return null;
        }

        public CommandBase EndProcess(CommandBase message, out long interval)
        {
            interval = intervalConst;
            // Reuses the stored command with type "end" to stop the device before the session
            // state is cleared.
            beginCommand.type = "end";
            DeviceManager.SetParam((int)beginCommand.m_unit_id, beginCommand);
            beginTime = 0;
            beginCommand = null;
            return null;
        }
        #endregion
    }
}
