/*
 * Handles a register request by passing the whole command to DeviceManager.SetParam for its unit.
 * A nonzero result becomes an error response, and zero becomes success.
 */
using DeviceControl.DataAccess.Command;
using DeviceControl.Device;


namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    /// <summary>
    /// ＭＩＣ登録プロセッサ
    /// </summary>
    class MicRegisterProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, DataAccess.IDbConnection connection)
        {
            MicRegisterRequestCommand cmd = (MicRegisterRequestCommand)message;

            if (DeviceManager.SetParam(cmd.m_unit_id.Value, cmd) != 0)
            {
                return new ResponseErrorCommand();
            }
            return new ResponseSuccessCommand();
        }
    }
}
