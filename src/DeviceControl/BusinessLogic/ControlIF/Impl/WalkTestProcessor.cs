/*
 * Runs a walk test on one unit in three steps. BeginProcess sends the begin command to the device.
 * DoNotify is then called repeatedly and returns a result only when the device reports fresh
 * walk-test data. EndProcess sends the end command. The begin command is kept in a field between
 * calls and marks whether a test is active: it is set on a successful begin and cleared on a
 * successful end. BeginProcess must come first, because DoNotify and EndProcess return null while
 * no command is stored.
 */
using DeviceControl.Common;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Dto;
using DeviceControl.DataAccess.Command;
using DeviceControl.Device.Wrapper;

namespace DeviceControl.BusinessLogic.ControlIF.Impl {
    class WalkTestProcessor : IAsyncWithTimer_StopProcessor {
        private const long intervalConst = 200;

        #region "IAsyncProcessor[メンバー]"

        public CommandBase BeginProcess(CommandBase message, IDbConnection connection, out long interval) {
            // The interval is 200 when the call succeeds and 0 when it fails, on both begin and
            // end.
            interval = intervalConst;
            beginCommand = (WalkTestBeginCommand)message;
            if (DeviceControl.Device.DeviceManager.SetParam((int)beginCommand.m_unit_id, beginCommand) != 0) {
                interval = 0;
                beginCommand = null;
                return new ResponseErrorCommand();
            }

            dataStatusCommand = new CommandBase();
            dataStatusCommand.command = "DataStatus";

            return new ResponseSuccessCommand();
        }

        public CommandBase DoNotify() {
            if(beginCommand == null) {
                return null;
            }

            sPMDC_SND_DataStatus dataStatus = (sPMDC_SND_DataStatus)DeviceControl.Device.DeviceManager.GetParam((int)beginCommand.m_unit_id, dataStatusCommand);
            // null means "nothing new this time": the walk-test status is either not updated or
            // reports a non-zero result.
            if(dataStatus.walkTest.result != 0 || !dataStatus.walkTest.isUpdated) {
                return null;
            }

            WalkTestListDto result = (WalkTestListDto)DeviceControl.Device.DeviceManager.GetParam((int)beginCommand.m_unit_id, beginCommand);
            if(result == null) {
                return null;
            }
            // The device data is tagged with the unit id and the object number from the begin
            // command so the receiver can tell which test it belongs to.
            result.m_unit_id = (int)beginCommand.m_unit_id;
            result.mic_no = (int)beginCommand.object_no;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            res.command = beginCommand.command;
            res.data = result;
            return res;
        }

        public CommandBase EndProcess(CommandBase message, out long interval) {
            if (beginCommand == null) {
                interval = 0;
                return null;
            }

            interval = intervalConst;

            // The stored begin command is reused as the end command by changing its type. If
            // sending fails, the type goes back to "begin" and the test stays active, so
            // EndProcess can be called again.
            beginCommand.type = "end";
            if(DeviceControl.Device.DeviceManager.SetParam((int)beginCommand.m_unit_id, beginCommand) != 0) {
                beginCommand.type = "begin";
                interval = 0;
                return new ResponseErrorCommand();
            }

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            res.command = beginCommand.command;
            // Clearing both fields ends the test, so later DoNotify calls return null.
            beginCommand = null;
            dataStatusCommand = null;

            return res;
        }

        #endregion

        #region "private"

        private WalkTestBeginCommand beginCommand;

        private CommandBase dataStatusCommand;
        #endregion
    }
}
