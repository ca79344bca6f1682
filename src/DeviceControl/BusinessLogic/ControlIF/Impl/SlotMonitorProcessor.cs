/*
 * Runs a slot-monitor session for one unit in three ordered steps. BeginProcess starts monitoring
 * on the device and saves the begin command, DoNotify is then called repeatedly to fetch fresh
 * data, and EndProcess stops monitoring on the device. The saved beginCommand is the session
 * state; while it is null, DoNotify and EndProcess return null.
 */
namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    using DeviceControl.DataAccess;
    using DeviceControl.DataAccess.Command;
    using DeviceControl.DataAccess.Dto;
    using DeviceControl.Device;
    using DeviceControl.Device.Wrapper;

    internal class SlotMonitorProcessor : IAsyncWithTimer_StopProcessor
    {
        private const long intervalConst = 200L;
        private SlotMonitorBeginCommand beginCommand;
        private CommandBase dataStatusCommand;

        public CommandBase BeginProcess(CommandBase message, IDbConnection connection, out long interval)
        {
            interval = intervalConst;
            beginCommand = (SlotMonitorBeginCommand)message;
            // A non-zero result from SetParam means the device refused, so the session is cleared
            // and interval 0 is reported with the error.
            if (DeviceManager.SetParam(beginCommand.m_unit_id.Value, beginCommand) != 0)
            {
                interval = 0;
                beginCommand = null;
                return new ResponseErrorCommand();
            }
            else
            {
                dataStatusCommand = new CommandBase();
                dataStatusCommand.command = "DataStatus";
                return new ResponseSuccessCommand();
            }
        }

        public CommandBase DoNotify()
        {
            if (beginCommand == null)
            {
                return null;
            }

            SlotMonitorDto data;
            sPMDC_SND_DataStatus status = (sPMDC_SND_DataStatus)DeviceManager.GetParam(beginCommand.m_unit_id.Value, dataStatusCommand);
            // Data is read only when the DataStatus poll reports a zero result and a fresh update
            // for the slot monitor. Otherwise null means there is nothing to send this round.
            if (status.slotMonitor.result != 0
                || status.slotMonitor.isUpdated == false
                )
            {
                return null;
            }

            data = (SlotMonitorDto)DeviceManager.GetParam(beginCommand.m_unit_id.Value, beginCommand);
            if (data == null)
            {
                return null;
            }

            // Copies the unit, category and object number from the begin command so each
            // notification names the session it belongs to.
            data.m_unit_id = beginCommand.m_unit_id.Value;
            data.object_category = beginCommand.object_category.Value;
            data.object_no = beginCommand.object_no.Value;
            return new ResponseSuccessCommand
            {
                command = beginCommand.command,
                data = data,
            };
        }

        public CommandBase EndProcess(CommandBase message, out long interval)
        {
            if (beginCommand == null)
            {
                interval = 0;
                return null;
            }

            interval = intervalConst;

            beginCommand.type = "end";
            if (DeviceManager.SetParam(beginCommand.m_unit_id.Value, beginCommand) != 0)
            {
                interval = 0;
                // Restoring the type to begin keeps the session alive after a failed stop, so a
                // later EndProcess can retry with the same command.
                beginCommand.type = "begin";
                return new ResponseErrorCommand();
            }

            ResponseSuccessCommand ret = new ResponseSuccessCommand();
            ret.command = beginCommand.command;

            beginCommand = null;
            dataStatusCommand = null;

            return ret;
        }
    }
}
