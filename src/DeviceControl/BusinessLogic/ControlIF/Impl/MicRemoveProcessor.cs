/*
 * Handles a remove request by passing the command to DeviceManager.SetParam for its unit. Any
 * nonzero result returns an error response, and zero returns success.
 */
using DeviceControl.DataAccess.Command;
using DeviceControl.Device;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    /// <summary>
    /// ＭＩＣ登録解除プロセッサ
    /// </summary>
    class MicRemoveProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, DataAccess.IDbConnection connection)
        {
            MicRemoveRequestCommand cmd = (MicRemoveRequestCommand)message;

            if (DeviceManager.SetParam(cmd.m_unit_id.Value, cmd) != 0)
            {
                return new ResponseErrorCommand();
            }
            return new ResponseSuccessCommand();
        }
    }
}
