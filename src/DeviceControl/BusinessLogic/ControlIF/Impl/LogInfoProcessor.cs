/*
 * Fetches log entries from one unit synchronously. It sends the request, then polls DataStatus on
 * the calling thread until the log flags show an update with result 0, and finally reads the
 * entries as a list of LogInfoDto.
 */
using System.Collections.Generic;
using DeviceControl.DataAccess;
using DeviceControl.DataAccess.Command;
using DeviceControl.Device;
using DeviceControl.DataAccess.Dto;
using DeviceControl.Device.Wrapper;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class LogInfoProcessor : IProcessor
    {
        public CommandBase DoProcess(CommandBase message, IDbConnection connection)
        {
            LogInfoRequestCommand req = (LogInfoRequestCommand)message;
            ResponseSuccessCommand success = new ResponseSuccessCommand();

            int error = DeviceManager.ReqParam((int)req.m_unit_id, req);

            if (error != 0)
            {
                Common.Log.Debug("****RequestLog**** status : " + error);
                return new ResponseErrorCommand();
            }

            CommandBase dataStatusCommand = new CommandBase() { command = "DataStatus" };
            int i = 0;
            // Up to 300 polls 100 ms apart, so the thread can block for about 30 seconds before
            // giving up.
            for(i = 0; i < 300; i++)
            {
                System.Threading.Thread.Sleep(100);
                sPMDC_SND_DataStatus dataStatus = (sPMDC_SND_DataStatus)DeviceManager.GetParam((int)req.m_unit_id, dataStatusCommand);
                if (dataStatus.log.isUpdated && dataStatus.log.result == 0)
                    break;
            }

            // i reaches 300 only when the loop finished without a break, which means the log never
            // became ready.
            if (i >= 300)
            {
                Common.Log.Debug("****RequestLog TimeOut****");
                return new ResponseErrorCommand();
            }
            List <LogInfoDto> lstData = (List <LogInfoDto>)DeviceManager.GetParam((int)req.m_unit_id, req);
            success.data = lstData;


            return success;
        }

    }
}
